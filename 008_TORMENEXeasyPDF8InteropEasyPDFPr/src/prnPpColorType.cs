/*
 * Chooses color, grayscale or black-and-white output, numbered 0 to 2; the default 0 is color.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("1BE3C520-71CE-4AA8-B054-BF5A0D94A000")]
    public enum prnPpColorType
    {
        
        PRN_PP_PRINT_COLOR = 0,
        
        PRN_PP_PRINT_GRAYSCALE = 1,
        
        PRN_PP_PRINT_BLACK_AND_WHITE = 2,
    }
}
