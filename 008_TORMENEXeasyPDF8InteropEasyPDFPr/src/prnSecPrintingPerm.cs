/*
 * Printing permission levels; 0, the default, is FULL. Comparing values gives no ranking, since
 * NONE (1) is below LOWRES (2).
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("D2F41883-D251-42E3-BF39-FF3804F6B281")]
    public enum prnSecPrintingPerm
    {
        
        PRN_SEC_PRINT_PERM_FULL = 0,
        
        PRN_SEC_PRINT_PERM_NONE = 1,
        
        PRN_SEC_PRINT_PERM_LOWRES = 2,
    }
}
