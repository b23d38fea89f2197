/*
 * Selects what is output, with values 0 to 8 and no gaps; the default 0 is SLIDES.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    [GuidAttribute("2B4ED697-1805-4546-B39D-DE6E9FA90798")]
    public enum prnPpOutputType
    {
        
        PRN_PP_OUTTYPE_SLIDES = 0,
        
        PRN_PP_OUTTYPE_BUILDSLIDES = 1,
        
        /// <summary>
        /// The enum value is not the slide count: TWOSLIDEHANDOUTS is 2, but SIXSLIDEHANDOUTS is 5
        /// and NINESLIDEHANDOUTS is 6, so a count needs an explicit mapping.
        /// </summary>
        PRN_PP_OUTTYPE_TWOSLIDEHANDOUTS = 2,
        
        PRN_PP_OUTTYPE_THREESLIDEHANDOUTS = 3,
        
        PRN_PP_OUTTYPE_FOURSLIDEHANDOUTS = 4,
        
        PRN_PP_OUTTYPE_SIXSLIDEHANDOUTS = 5,
        
        PRN_PP_OUTTYPE_NINESLIDEHANDOUTS = 6,
        
        PRN_PP_OUTTYPE_NOTESPAGES = 7,
        
        PRN_PP_OUTTYPE_OUTLINE = 8,
    }
}
