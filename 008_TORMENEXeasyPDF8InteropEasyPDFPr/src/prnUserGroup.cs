/*
 * User group levels numbered 0 to 4; UNKNOWN is 0 and therefore the default, and the numbers then
 * rise from GUESTS to ADMINISTRATORS.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("AED07BB5-C01B-44C9-8189-4DB47F8474E1")]
    public enum prnUserGroup
    {
        
        PRN_GROUP_UNKNOWN = 0,
        
        PRN_GROUP_GUESTS = 1,
        
        PRN_GROUP_USERS = 2,
        
        PRN_GROUP_POWER_USERS = 3,
        
        PRN_GROUP_ADMINISTRATORS = 4,
    }
}
