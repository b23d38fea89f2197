/*
 * Paper sizes for a separate job type, numbered from 0 rather than 1. They do not match
 * prnPaperSize: A4 is 3 here but 9 there, and LETTER is 0 here but 1 there, so convert through a
 * mapping and never by a cast.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("9B58DCC0-0EF5-438B-A1AC-A2DA36FF9DF6")]
    public enum prnVisPaperSize
    {
        
        PRN_VIS_PAPER_LETTER = 0,
        
        PRN_VIS_PAPER_LEGAL = 1,
        
        PRN_VIS_PAPER_A3 = 2,
        
        PRN_VIS_PAPER_A4 = 3,
        
        PRN_VIS_PAPER_A5 = 4,
        
        PRN_VIS_PAPER_B4 = 5,
        
        PRN_VIS_PAPER_B5 = 6,
        
        PRN_VIS_PAPER_FOLIO = 7,
        
        PRN_VIS_PAPER_NOTE = 8,
        
        PRN_VIS_PAPER_C = 9,
        
        PRN_VIS_PAPER_D = 10,
        
        PRN_VIS_PAPER_E = 11,
    }
}
