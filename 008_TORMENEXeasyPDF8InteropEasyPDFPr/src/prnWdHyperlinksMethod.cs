/*
 * Hyperlink detection method starting at 1 with no zero member, so default(prnWdHyperlinksMethod)
 * is an unnamed value.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("4002EECD-8824-4D0E-909A-E9A267C21E17")]
    public enum prnWdHyperlinksMethod
    {
        
        PRN_WD_HYPERLINKS_BY_TEXT = 1,
        
        PRN_WD_HYPERLINKS_BY_MARKERS = 2,
    }
}
