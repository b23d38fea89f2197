/*
 * Result codes in which PRN_PR_SUCCESS is 0 and every other member is negative, so a test for a
 * value below zero separates failure from success.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("257BC836-1258-4D9B-9B8B-2B3CAFB49519")]
    public enum prnPrinterResult
    {
        
        PRN_PR_UNKNOWN = -1,
        
        PRN_PR_CANCELED = -2,
        
        PRN_PR_NO_OWNER = -3,
        
        PRN_PR_NO_FILENAME = -4,
        
        PRN_PR_INVALID_FILENAME = -5,
        
        PRN_PR_OUT_OF_MEMORY = -6,
        
        /// <summary>
        /// The values jump from -6 to -17, from -22 to -33 and from -36 to -49, so an int that
        /// falls in one of those gaps casts to an unnamed member; check it with Enum.IsDefined
        /// before relying on a switch.
        /// </summary>
        PRN_PR_INVALID_COMPONENTS = -17,
        
        PRN_PR_INVALID_LICENSE = -18,
        
        PRN_PR_CREATE_OUTFILE = -19,
        
        PRN_PR_INVALID_PDF_OUTPUT = -20,
        
        PRN_PR_SIG_FAILED = -21,
        
        PRN_PR_NO_SIG_PASSWD = -22,
        
        PRN_PR_INVALID_SIG_PASSWD = -33,
        
        PRN_PR_INVALID_SIG_IDFILE = -34,
        
        PRN_PR_LICENSE_EXPIRED = -35,
        
        PRN_PR_FEATURE_NOT_ENABLED = -36,
        
        PRN_PR_FONT_EMBED_FAILED = -49,
        
        PRN_PR_UNSUPPORTED_ICC = -50,
        
        PRN_PR_SUCCESS = 0,
    }
}
