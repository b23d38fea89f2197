/*
 * Vertical watermark placement numbered 0 to 2 from top to bottom; the default 0 is TOP.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("83725523-3C64-4813-86A0-74FA0DE1E305")]
    public enum prnWmarkVPosition
    {
        
        PRN_WMARK_VPOS_TOP = 0,
        
        PRN_WMARK_VPOS_CENTER = 1,
        
        PRN_WMARK_VPOS_BOTTOM = 2,
    }
}
