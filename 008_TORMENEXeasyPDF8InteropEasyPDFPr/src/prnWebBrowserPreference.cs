/*
 * Web page print preference numbered 0 to 2; the default 0 is IE_DIRECT_PRINT.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("0C83CF4E-3A76-4094-95E1-9C5384C1FCC5")]
    public enum prnWebBrowserPreference
    {
        
        PRN_IE_DIRECT_PRINT = 0,
        
        PRN_IE_EXTENDED_PRINT = 1,
        
        PRN_HTML_PRINT = 2,
    }
}
