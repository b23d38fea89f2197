/*
 * Modification permission levels; 0, the default, is FULL. The numeric order is not a ranking,
 * since NONE (1) is below ASSEMBLY (2).
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("D48F2F56-835E-4673-AFB4-6CA822B36EF6")]
    public enum prnSecModificationPerm
    {
        
        PRN_SEC_MODIFY_PERM_FULL = 0,
        
        PRN_SEC_MODIFY_PERM_NONE = 1,
        
        PRN_SEC_MODIFY_PERM_ASSEMBLY = 2,
    }
}
