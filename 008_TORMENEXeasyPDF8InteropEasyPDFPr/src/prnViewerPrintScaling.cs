/*
 * Viewer print scaling with two values; the default 0 is DEFAULT and 1 is NONE.
 */
namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("94112F0B-4E74-4E12-ACA4-5B7A7C355925")]
    public enum prnViewerPrintScaling
    {
        
        PRN_VIEWER_PRINT_SCALING_DEFAULT = 0,
        
        PRN_VIEWER_PRINT_SCALING_NONE = 1,
    }
}
