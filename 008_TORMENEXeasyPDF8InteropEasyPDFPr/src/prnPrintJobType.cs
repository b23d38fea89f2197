/*
 * Identifies the kind of print job with contiguous values 0 to 21; the default 0 is NONE, so an
 * unset job type names no job.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("578E4811-FBA3-4CA1-B112-1338E1F00EE4")]
    public enum prnPrintJobType
    {
        
        PRN_PRNJOB_NONE = 0,
        
        PRN_PRNJOB_EXCEL = 1,
        
        PRN_PRNJOB_GENERIC = 2,
        
        PRN_PRNJOB_IE = 3,
        
        PRN_PRNJOB_IMAGE = 4,
        
        PRN_PRNJOB_PPT = 5,
        
        PRN_PRNJOB_PUB = 6,
        
        PRN_PRNJOB_VISIO = 7,
        
        PRN_PRNJOB_WORD = 8,
        
        /// <summary>
        /// Extended variants are not adjacent to their base: WORD is 8 but WORD_EX is 10, and EXCEL
        /// is 1 but EXCEL_EX is 15, so one cannot be derived from the other by adding an offset.
        /// </summary>
        PRN_PRNJOB_IE_EXTENDED = 9,
        
        PRN_PRNJOB_WORD_EX = 10,
        
        PRN_PRNJOB_WORD_INDEPENDENT = 11,
        
        PRN_PRNJOB_XPS = 12,
        
        PRN_PRNJOB_OPEN_OFFICE = 13,
        
        PRN_PRNJOB_OUTLOOK = 14,
        
        PRN_PRNJOB_EXCEL_EX = 15,
        
        PRN_PRNJOB_PPT_EX = 16,
        
        PRN_PRNJOB_PUB_EX = 17,
        
        PRN_PRNJOB_VISIO_EX = 18,
        
        PRN_PRNJOB_HTML = 19,
        
        PRN_PRNJOB_CHM = 20,
        
        PRN_PRNJOB_EML = 21,
    }
}
