/*
 * Horizontal watermark placement numbered 0 to 2 from left to right; the default 0 is LEFT.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("7E1BA961-7569-4A80-90E5-A5BFC3209AFA")]
    public enum prnWmarkHPosition
    {
        
        PRN_WMARK_HPOS_LEFT = 0,
        
        PRN_WMARK_HPOS_CENTER = 1,
        
        PRN_WMARK_HPOS_RIGHT = 2,
    }
}
