/*
 * Two handout ordering choices; the default value 0 is HORIZONTAL_FIRST and 1 is VERTICAL_FIRST.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("4A70D718-0437-48CA-A156-1D2ABED39D6F")]
    public enum prnPpHandoutOrder
    {
        
        PRN_PP_HANDOUT_HORIZONTAL_FIRST = 0,
        
        PRN_PP_HANDOUT_VERTICAL_FIRST = 1,
    }
}
