/*
 * Panel shown when the viewer opens, numbered 0 to 4; the default 0 is NONE, so an unset value
 * shows no panel.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("B09188BB-2E34-483F-9CB9-BD16FD451C01")]
    public enum prnViewerPanel
    {
        
        PRN_VIEWER_PANEL_NONE = 0,
        
        PRN_VIEWER_PANEL_BOOKMARK = 1,
        
        PRN_VIEWER_PANEL_PAGES = 2,
        
        PRN_VIEWER_PANEL_LAYERS = 3,
        
        PRN_VIEWER_PANEL_ATTACHMENTS = 4,
    }
}
