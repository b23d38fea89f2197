/*
 * Two-value color choice: 0, the default, is color, and 1 is grayscale.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("2DC9987A-D92D-47A7-A46E-0A664CD9E7F4")]
    public enum prnPrintColorType
    {
        
        PRN_PRINT_COLOR_COLOR = 0,
        
        PRN_PRINT_COLOR_GRAYSCALE = 1,
    }
}
