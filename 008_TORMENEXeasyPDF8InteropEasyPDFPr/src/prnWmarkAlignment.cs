/*
 * Watermark text alignment numbered 0 to 2 from left to right; an unset value means LEFT.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("07C9BDDC-334E-43AB-AC7F-AA29348E340B")]
    public enum prnWmarkAlignment
    {
        
        PRN_WMARK_ALIGN_LEFT = 0,
        
        PRN_WMARK_ALIGN_CENTER = 1,
        
        PRN_WMARK_ALIGN_RIGHT = 2,
    }
}
