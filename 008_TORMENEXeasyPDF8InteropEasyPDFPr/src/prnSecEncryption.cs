/*
 * Two encryption strengths: 0, the default, means 40 bits and 1 means 128 bits, not the bit count
 * itself.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("B71C1DA9-8A98-4450-8B28-55C35D901349")]
    public enum prnSecEncryption
    {
        
        PRN_SEC_ENCRYPT_40BITS = 0,
        
        PRN_SEC_ENCRYPT_128BITS = 1,
    }
}
