/*
 * Stamp layering with two values; the default 0 is TOP and 1 is BOTTOM.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("834D7464-7C4F-43B6-BDF8-EE645014135C")]
    public enum prnStampZOrder
    {
        
        PRN_STAMP_ZORDER_TOP = 0,
        
        PRN_STAMP_ZORDER_BOTTOM = 1,
    }
}
