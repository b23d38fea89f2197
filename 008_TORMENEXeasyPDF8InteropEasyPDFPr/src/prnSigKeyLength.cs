/*
 * The value is an index, not a length: 0, the default, selects 1024 and 1 selects 2048.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("6C9B7C30-3DA1-4E86-B459-E197776CEBF2")]
    public enum prnSigKeyLength
    {
        
        PRN_SIG_KEYLEN_1024 = 0,
        
        PRN_SIG_KEYLEN_2048 = 1,
    }
}
