namespace TORMENEX.easyPDF.PDFDocument
{
/// <summary>
/// Zero means the field kind was not recognised, so a default-initialised value reads as unknown
/// rather than as a real kind.
/// </summary>
public enum docFormFieldType: int
{
	DOC_FRMTYPE_UNKNOWN = 0,	// Unknown common field
	DOC_FRMTYPE_TEXT = 1,		// Text field
	DOC_FRMTYPE_CHECK = 2,		// Checkbox field
	DOC_FRMTYPE_RADIO = 3,		// Radio button field
	DOC_FRMTYPE_COMBO = 4,		// Combo box field
	DOC_FRMTYPE_LIST = 5		// List box field
} // enum docFormFieldType

/// <summary>
/// Values are HRESULT-style codes: the high bit is set, so every failure code is negative as an int
/// and unchecked is needed to fit it. DOC_R_UNKNOWN sits just below the range, and the others count
/// up from 0x80050000 in steps of one.
/// </summary>
public enum docResult: int
{
//	docResult
//	docResult\DOC_R_UNKNOWN
	DOC_R_UNKNOWN = unchecked((int)0x8004FFFF),
//	docResult\DOC_R_INTERNAL
	DOC_R_INTERNAL = unchecked((int)0x80050000),
//	docResult\DOC_R_INVALID_PARAM
	DOC_R_INVALID_PARAM = unchecked((int)0x80050001),
//	docResult\DOC_R_INVALID_PDF
	DOC_R_INVALID_PDF = unchecked((int)0x80050002),
//	docResult\DOC_R_UNSUPPORTED_PDF_VERISON
	DOC_R_UNSUPPORTED_PDF_VERISON = unchecked((int)0x80050003),
//	docResult\DOC_R_INFILE_OPEN_FAILED
	DOC_R_INFILE_OPEN_FAILED = unchecked((int)0x80050004),
//	docResult\DOC_R_OUTFILE_OPEN_FAILED
	DOC_R_OUTFILE_OPEN_FAILED = unchecked((int)0x80050005),
//	docResult\DOC_R_PDF_ENCRYPTED
	DOC_R_PDF_ENCRYPTED = unchecked((int)0x80050006),
//	docResult\DOC_R_INVALID_PASSWORD
	DOC_R_INVALID_PASSWORD = unchecked((int)0x80050007),
//	docResult\DOC_R_OWNER_PASSWORD_REQUIRED
	DOC_R_OWNER_PASSWORD_REQUIRED = unchecked((int)0x80050008),
//	docResult\DOC_R_SETUP_INVALID
	DOC_R_SETUP_INVALID = unchecked((int)0x80050009),
//	docResult\DOC_R_USER_CANCELED
	DOC_R_USER_CANCELED = unchecked((int)0x8005000A),
//	docResult\DOC_R_LICENSE_INVALID
	DOC_R_LICENSE_INVALID = unchecked((int)0x8005000B),
//	docResult\DOC_R_LICENSE_EXPIRED
	DOC_R_LICENSE_EXPIRED = unchecked((int)0x8005000C),
//	docResult\DOC_R_FEATURE_NOT_ENABLED
	DOC_R_FEATURE_NOT_ENABLED = unchecked((int)0x8005000D),
//	docResult\DOC_R_XMLLITE_MISSING
	DOC_R_XMLLITE_MISSING = unchecked((int)0x8005000E)
} // enum docResult
}
