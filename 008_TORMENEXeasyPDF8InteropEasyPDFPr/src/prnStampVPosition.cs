/*
 * Vertical stamp placement numbered 0 to 2 from top to bottom; an unset value means TOP.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("DBA27D5A-D5E2-4180-BDF2-4AA6514FEA79")]
    public enum prnStampVPosition
    {
        
        PRN_STAMP_VPOS_TOP = 0,
        
        PRN_STAMP_VPOS_CENTER = 1,
        
        PRN_STAMP_VPOS_BOTTOM = 2,
    }
}
