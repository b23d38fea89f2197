/*
 * Result codes in which PRN_R_SUCCESS is 0 and every other member is a large negative int, so any
 * value below zero is a failure.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("3954AAB6-40A7-46C8-BB04-86B80A2F1991")]
    public enum prnResult
    {
        
        /// <summary>
        /// The failure values rise by one each: UNKNOWN is -2147155969, INTERNAL is -2147155968,
        /// and so on up to UNSUPPORTED_ICC at -2147155951, nineteen codes in all. They differ from
        /// prnPrinterResult, where LICENSE_EXPIRED is -35 instead of -2147155964, so a cast never
        /// converts between the two.
        /// </summary>
        PRN_R_UNKNOWN = -2147155969,
        
        PRN_R_INTERNAL = -2147155968,
        
        PRN_R_INVALID_PARAM = -2147155967,
        
        PRN_R_SETUP_INVALID = -2147155966,
        
        PRN_R_LICENSE_INVALID = -2147155965,
        
        PRN_R_LICENSE_EXPIRED = -2147155964,
        
        PRN_R_PRINTER_ACCESS_DENIED = -2147155963,
        
        PRN_R_PRINTER_NOT_FOUND = -2147155962,
        
        PRN_R_CANCELED = -2147155961,
        
        PRN_R_USER_CANCELED = -2147155960,
        
        PRN_R_OUT_OF_MEMORY = -2147155959,
        
        PRN_R_CONVERSION_FAILED = -2147155958,
        
        PRN_R_OPEN_INFILE = -2147155957,
        
        PRN_R_CREATE_OUTFILE = -2147155956,
        
        PRN_R_CREATE_TEMPFILE = -2147155955,
        
        PRN_R_REGISTRY_ACCESS_DENIED = -2147155954,
        
        PRN_R_FEATURE_NOT_ENABLED = -2147155953,
        
        PRN_R_FONT_EMBED_FAILED = -2147155952,
        
        PRN_R_UNSUPPORTED_ICC = -2147155951,
        
        PRN_R_SUCCESS = 0,
    }
}
