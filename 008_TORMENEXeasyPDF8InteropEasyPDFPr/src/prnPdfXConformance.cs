/*
 * Lists PDF/X conformance choices, with NONE as the default 0.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("BBF82A33-3A31-46A5-AE7A-B930BDCC01DC")]
    public enum prnPdfXConformance
    {
        
        PRN_PDFX_CONFORM_NONE = 0,
        
        PRN_PDFX_CONFORM_1A = 1,
        
        /// <summary>
        /// No member has the value 2, so casting 2 to this enum yields an unnamed value.
        /// </summary>
        PRN_PDFX_CONFORM_3 = 3,
    }
}
