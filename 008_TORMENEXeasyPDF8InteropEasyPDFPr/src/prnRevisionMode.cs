/*
 * Three revision display modes numbered 0 to 2; the default value 0 is DEFAULT_REVISION.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("EEF10DAC-41F0-4BAE-A2A4-51DD0ED29EE4")]
    public enum prnRevisionMode
    {
        
        PRN_DEFAULT_REVISION = 0,
        
        PRN_INLINE_REVISION = 1,
        
        PRN_BALLOON_REVISION = 2,
    }
}
