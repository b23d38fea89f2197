/*
 * Horizontal stamp placement numbered 0 to 2 from left to right; an unset value means LEFT.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("317A7605-6E92-4340-BFB7-0F28EE907470")]
    public enum prnStampHPosition
    {
        
        PRN_STAMP_HPOS_LEFT = 0,
        
        PRN_STAMP_HPOS_CENTER = 1,
        
        PRN_STAMP_HPOS_RIGHT = 2,
    }
}
