/*
 * Watermark layering with two values; the default 0 is TOP and 1 is BOTTOM.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("EB97DFC3-4AD9-4CEE-8DF5-FF88F3EB8E2C")]
    public enum prnWmarkZOrder
    {
        
        PRN_WMARK_ZORDER_TOP = 0,
        
        PRN_WMARK_ZORDER_BOTTOM = 1,
    }
}
