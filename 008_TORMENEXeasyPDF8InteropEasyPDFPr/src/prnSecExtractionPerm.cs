/*
 * Extraction permission levels; 0, the default, is FULL. The numeric order is not a ranking, since
 * NONE (1) is below ACCESSIBILITY (2).
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("4E2F14E4-1449-4251-8B23-D19EFFB077F9")]
    public enum prnSecExtractionPerm
    {
        
        PRN_SEC_EXTR_PERM_FULL = 0,
        
        PRN_SEC_EXTR_PERM_NONE = 1,
        
        PRN_SEC_EXTR_PERM_ACCESSIBILITY = 2,
    }
}
