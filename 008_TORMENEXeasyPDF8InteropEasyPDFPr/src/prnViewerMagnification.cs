/*
 * Initial viewer magnification, numbered 0 to 3; the default 0 is DEFAULT, followed by the
 * fit-page, fit-width and fit-visible modes.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("949F174B-A8DF-4D88-BEB3-DE321249F5A2")]
    public enum prnViewerMagnification
    {
        
        PRN_VIEWER_MAGNIFICATION_DEFAULT = 0,
        
        PRN_VIEWER_MAGNIFICATION_FITPAGE = 1,
        
        PRN_VIEWER_MAGNIFICATION_FITWIDTH = 2,
        
        PRN_VIEWER_MAGNIFICATION_FITVISIBLE = 3,
    }
}
