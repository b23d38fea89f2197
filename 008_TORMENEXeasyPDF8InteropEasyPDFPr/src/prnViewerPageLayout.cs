/*
 * Initial viewer page layout, numbered 0 to 4; the default 0 is DEFAULT. This type lives in a
 * different namespace from the enums above, so callers need a using directive for each.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("2A243CB7-AABB-4309-B4C4-DF363794D561")]
    public enum prnViewerPageLayout
    {
        
        PRN_VIEWER_PAGE_LAYOUT_DEFAULT = 0,
        
        PRN_VIEWER_PAGE_LAYOUT_SINGLE = 1,
        
        PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS = 2,
        
        PRN_VIEWER_PAGE_LAYOUT_FACING = 3,
        
        PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING = 4,
    }
}
