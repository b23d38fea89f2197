/*
 * Lists PDF/A conformance choices numbered 0 to 4 without gaps; a default-initialized field holds
 * 0, which is NONE.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("E9DEA431-2183-4259-AB2C-4AA83D47F3AE")]
    public enum prnPdfAConformance
    {
        
        PRN_PDFA_CONFORM_NONE = 0,
        
        PRN_PDFA_CONFORM_1B = 1,
        
        PRN_PDFA_CONFORM_1B_TC1 = 2,
        
        PRN_PDFA_CONFORM_2B = 3,
        
        PRN_PDFA_CONFORM_3B = 4,
    }
}
