/*
 * Enumerates the paper sizes the printer component accepts as int values that run without gaps
 * from 1 to 118, and carries a fixed GUID so the type keeps one identity when exposed through COM
 * interop. No member has the value 0, yet 0 is what default(prnPaperSize) and any unset field
 * hold, so a raw int names a size only when it lies between 1 and 118. The member numbers are what
 * callers exchange, so renumbering or reordering members changes what existing integers mean.
 */
namespace TORMENEX.easyPDF.Printer
{
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Changing this GUID gives the enum a different COM identity.
    /// </summary>
    [GuidAttribute("367F0C35-09CE-4739-BEB2-25738FB9EA6D")]
    public enum prnPaperSize
    {
        
        PRN_PAPER_LETTER = 1,
        
        PRN_PAPER_LETTERSMALL = 2,
        
        PRN_PAPER_TABLOID = 3,
        
        PRN_PAPER_LEDGER = 4,
        
        PRN_PAPER_LEGAL = 5,
        
        PRN_PAPER_STATEMENT = 6,
        
        PRN_PAPER_EXECUTIVE = 7,
        
        PRN_PAPER_A3 = 8,
        
        PRN_PAPER_A4 = 9,
        
        PRN_PAPER_A4SMALL = 10,
        
        PRN_PAPER_A5 = 11,
        
        PRN_PAPER_B4 = 12,
        
        PRN_PAPER_B5 = 13,
        
        PRN_PAPER_FOLIO = 14,
        
        PRN_PAPER_QUARTO = 15,
        
        PRN_PAPER_10X14 = 16,
        
        PRN_PAPER_11X17 = 17,
        
        PRN_PAPER_NOTE = 18,
        
        PRN_PAPER_ENV_9 = 19,
        
        PRN_PAPER_ENV_10 = 20,
        
        PRN_PAPER_ENV_11 = 21,
        
        PRN_PAPER_ENV_12 = 22,
        
        PRN_PAPER_ENV_14 = 23,
        
        PRN_PAPER_CSHEET = 24,
        
        PRN_PAPER_DSHEET = 25,
        
        PRN_PAPER_ESHEET = 26,
        
        PRN_PAPER_ENV_DL = 27,
        
        PRN_PAPER_ENV_C5 = 28,
        
        PRN_PAPER_ENV_C3 = 29,
        
        PRN_PAPER_ENV_C4 = 30,
        
        PRN_PAPER_ENV_C6 = 31,
        
        PRN_PAPER_ENV_C65 = 32,
        
        PRN_PAPER_ENV_B4 = 33,
        
        PRN_PAPER_ENV_B5 = 34,
        
        PRN_PAPER_ENV_B6 = 35,
        
        PRN_PAPER_ENV_ITALY = 36,
        
        PRN_PAPER_ENV_MONARCH = 37,
        
        PRN_PAPER_ENV_PERSONAL = 38,
        
        PRN_PAPER_FANFOLD_US = 39,
        
        PRN_PAPER_FANFOLD_STD_GERMAN = 40,
        
        PRN_PAPER_FANFOLD_LGL_GERMAN = 41,
        
        PRN_PAPER_ISO_B4 = 42,
        
        PRN_PAPER_JAPANESE_POSTCARD = 43,
        
        PRN_PAPER_9X11 = 44,
        
        PRN_PAPER_10X11 = 45,
        
        PRN_PAPER_15X11 = 46,
        
        PRN_PAPER_ENV_INVITE = 47,
        
        /// <summary>
        /// Because 48 and 49 are named, every int from 1 to 118 passes Enum.IsDefined; dropping
        /// these two would leave 48 and 49 as unnamed values.
        /// </summary>
        PRN_PAPER_RESERVED_48 = 48,
        
        PRN_PAPER_RESERVED_49 = 49,
        
        PRN_PAPER_LETTER_EXTRA = 50,
        
        PRN_PAPER_LEGAL_EXTRA = 51,
        
        PRN_PAPER_TABLOID_EXTRA = 52,
        
        PRN_PAPER_A4_EXTRA = 53,
        
        /// <summary>
        /// Transverse members sit in their own block with no numeric link to the base size: LETTER
        /// is 1 but LETTER_TRANSVERSE is 54, and A4 is 9 but A4_TRANSVERSE is 55.
        /// </summary>
        PRN_PAPER_LETTER_TRANSVERSE = 54,
        
        PRN_PAPER_A4_TRANSVERSE = 55,
        
        PRN_PAPER_LETTER_EXTRA_TRANSVERSE = 56,
        
        PRN_PAPER_A_PLUS = 57,
        
        PRN_PAPER_B_PLUS = 58,
        
        PRN_PAPER_LETTER_PLUS = 59,
        
        PRN_PAPER_A4_PLUS = 60,
        
        PRN_PAPER_A5_TRANSVERSE = 61,
        
        PRN_PAPER_B5_TRANSVERSE = 62,
        
        PRN_PAPER_A3_EXTRA = 63,
        
        PRN_PAPER_A5_EXTRA = 64,
        
        PRN_PAPER_B5_EXTRA = 65,
        
        PRN_PAPER_A2 = 66,
        
        PRN_PAPER_A3_TRANSVERSE = 67,
        
        PRN_PAPER_A3_EXTRA_TRANSVERSE = 68,
        
        PRN_PAPER_DBL_JAPANESE_POSTCARD = 69,
        
        PRN_PAPER_A6 = 70,
        
        PRN_PAPER_JENV_KAKU2 = 71,
        
        PRN_PAPER_JENV_KAKU3 = 72,
        
        PRN_PAPER_JENV_CHOU3 = 73,
        
        PRN_PAPER_JENV_CHOU4 = 74,
        
        /// <summary>
        /// Rotated sizes have no fixed offset from their base: LETTER 1 becomes 75 (+74), A4 9
        /// becomes 77 (+68) and A5 11 becomes 78 (+67), so switching orientation needs an explicit
        /// lookup rather than arithmetic.
        /// </summary>
        PRN_PAPER_LETTER_ROTATED = 75,
        
        PRN_PAPER_A3_ROTATED = 76,
        
        PRN_PAPER_A4_ROTATED = 77,
        
        PRN_PAPER_A5_ROTATED = 78,
        
        PRN_PAPER_B4_JIS_ROTATED = 79,
        
        PRN_PAPER_B5_JIS_ROTATED = 80,
        
        PRN_PAPER_JAPANESE_POSTCARD_ROTATED = 81,
        
        PRN_PAPER_DBL_JAPANESE_POSTCARD_ROTATED = 82,
        
        PRN_PAPER_A6_ROTATED = 83,
        
        PRN_PAPER_JENV_KAKU2_ROTATED = 84,
        
        PRN_PAPER_JENV_KAKU3_ROTATED = 85,
        
        PRN_PAPER_JENV_CHOU3_ROTATED = 86,
        
        PRN_PAPER_JENV_CHOU4_ROTATED = 87,
        
        /// <summary>
        /// B6_JIS (88) is directly followed by its rotated form (89), just as JENV_YOU4 (91) is
        /// followed by its own (92).
        /// </summary>
        PRN_PAPER_B6_JIS = 88,
        
        PRN_PAPER_B6_JIS_ROTATED = 89,
        
        PRN_PAPER_12X11 = 90,
        
        PRN_PAPER_JENV_YOU4 = 91,
        
        PRN_PAPER_JENV_YOU4_ROTATED = 92,
        
        PRN_PAPER_P16K = 93,
        
        PRN_PAPER_P32K = 94,
        
        PRN_PAPER_P32KBIG = 95,
        
        PRN_PAPER_PENV_1 = 96,
        
        PRN_PAPER_PENV_2 = 97,
        
        PRN_PAPER_PENV_3 = 98,
        
        PRN_PAPER_PENV_4 = 99,
        
        PRN_PAPER_PENV_5 = 100,
        
        PRN_PAPER_PENV_6 = 101,
        
        PRN_PAPER_PENV_7 = 102,
        
        PRN_PAPER_PENV_8 = 103,
        
        PRN_PAPER_PENV_9 = 104,
        
        PRN_PAPER_PENV_10 = 105,
        
        /// <summary>
        /// In this block each rotated member is exactly 13 above its base: P16K 93 gives 106, P32K
        /// 94 gives 107, PENV_1 96 gives 109 and PENV_10 105 gives 118, the highest value.
        /// </summary>
        PRN_PAPER_P16K_ROTATED = 106,
        
        PRN_PAPER_P32K_ROTATED = 107,
        
        PRN_PAPER_P32KBIG_ROTATED = 108,
        
        PRN_PAPER_PENV_1_ROTATED = 109,
        
        PRN_PAPER_PENV_2_ROTATED = 110,
        
        PRN_PAPER_PENV_3_ROTATED = 111,
        
        PRN_PAPER_PENV_4_ROTATED = 112,
        
        PRN_PAPER_PENV_5_ROTATED = 113,
        
        PRN_PAPER_PENV_6_ROTATED = 114,
        
        PRN_PAPER_PENV_7_ROTATED = 115,
        
        PRN_PAPER_PENV_8_ROTATED = 116,
        
        PRN_PAPER_PENV_9_ROTATED = 117,
        
        PRN_PAPER_PENV_10_ROTATED = 118,
    }
}
