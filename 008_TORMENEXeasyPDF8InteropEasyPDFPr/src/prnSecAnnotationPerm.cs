/*
 * Annotation permission levels; 0, the default, is FULL. The numbers do not rank access, since
 * NONE (1) is below FORM (2).
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("C6B228B8-F008-4953-B036-B19505ECBA44")]
    public enum prnSecAnnotationPerm
    {
        
        PRN_SEC_ANNOT_PERM_FULL = 0,
        
        PRN_SEC_ANNOT_PERM_NONE = 1,
        
        PRN_SEC_ANNOT_PERM_FORM = 2,
    }
}
