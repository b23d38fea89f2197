/*
 * Selects one of three graphics print modes numbered 0 to 2; an unset value is 0, which is LOWRES.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("240092B3-3075-4E69-B76A-151923894DB0")]
    public enum prnPbPrintGraphics
    {
        
        PRN_PB_PRINT_GRAPHICS_LOWRES = 0,
        
        PRN_PB_PRINT_GRAPHICS_HIGHRES = 1,
        
        PRN_PB_PRINT_GRAPHICS_NONE = 2,
    }
}
