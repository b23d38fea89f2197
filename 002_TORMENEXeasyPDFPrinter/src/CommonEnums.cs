namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// possible types of bookmarks
	/// </summary>
	public enum prnBookmarks
	{
		/// <summary>
		/// no bookmarks
		/// </summary>
		PRN_BOOKMARKS_NONE = 0,
		/// <summary>
		/// derive bookmarks from header/title text contained in the file being converted
		/// </summary>
		PRN_BOOKMARKS_FROM_HEADINGS = 1,
		/// <summary>
		/// use the bookmarks contained in the file being converted
		/// </summary>
		PRN_BOOKMARKS_FROM_BOOKMARKS = 2,
	};

	/// <summary>
	/// orientation of the document content
	/// </summary>
	public enum prnContentOrientation
	{
		/// <summary>
		/// content is oriented horizontally
		/// </summary>
		PRN_CONTENT_ORIENT_HORIZONTAL = 0,
		/// <summary>
		/// content is oriented vertically
		/// </summary>
		PRN_CONTENT_ORIENT_VERTICAL = 1,
	};

	/// <summary>
	/// set of possible conversion results
	/// </summary>
	public enum prnConversionResult
	{
		/// <summary>
		/// unknown conversion result.
		/// </summary>
		PRN_CR_UNKNOWN = -1,
		/// <summary>
		/// unknown conversion result during init.
		/// </summary>
		PRN_CR_UNKNOWN_INIT = -2,
		/// <summary>
		/// unknown conversion result during printing.
		/// </summary>
		PRN_CR_UNKNOWN_PRINT = -3,
		/// <summary>
		/// unexpected error during conversion.
		/// </summary>
		PRN_CR_CONVERSION = -4,
		/// <summary>
		/// could not initialize conversion engine.
		/// </summary>
		PRN_CR_CONVERSION_INIT = -5,
		/// <summary>
		/// initialized but failed on printing to engine.
		/// </summary>
		PRN_CR_CONVERSION_PRINT = -6,
		/// <summary>
		/// conversion timed-out when starting the conversion engine.
		/// </summary>
		PRN_CR_INITIALIZATION_TIMEOUT = -17,
		/// <summary>
		/// conversion timed-out when converting a page.
		/// </summary>
		PRN_CR_PAGE_CONVERSION_TIMEOUT = -18,
		/// <summary>
		/// conversion timed-out when converting a document.
		/// </summary>
		PRN_CR_FILE_CONVERSION_TIMEOUT = -19,
		/// <summary>
		/// conversion was canceled manually.
		/// </summary>
		PRN_CR_CANCELED = -20,
		/// <summary>
		/// conversion was canceled during init.
		/// </summary>
		PRN_CR_CANCELED_INIT = -21,
		/// <summary>
		/// conversion was canceled during printing.
		/// </summary>
		PRN_CR_CANCELED_PRINT = -22,
		/// <summary>
		/// lost contact with the conversion application.
		/// </summary>
		PRN_CR_PROCESS_GONE = -33,
		/// <summary>
		/// lost contact with the conversion application during init.
		/// </summary>
		PRN_CR_PROCESS_GONE_INIT = -34,
		/// <summary>
		/// lost contact with the conversion application during printing.
		/// </summary>
		PRN_CR_PROCESS_GONE_PRINT = -35,
		/// <summary>
		/// could not open the document in the conversion application.
		/// </summary>
		PRN_CR_OPEN_APP = -36,
		/// <summary>
		/// could not load the document.
		/// </summary>
		PRN_CR_OPEN_DOC = -37,
		/// <summary>
		/// could not find printer installed in conversion application.
		/// </summary>
		PRN_CR_SET_PRINTER = -38,
		/// <summary>
		/// could not set temporary conversion behavior.
		/// </summary>
		PRN_CR_SET_TEMP_DATA = -49,
		/// <summary>
		/// could not set conversion application's settings.
		/// </summary>
		PRN_CR_SET_APP_SETTING = -50,
		/// <summary>
		/// could not set conversion document's settings.
		/// </summary>
		PRN_CR_SET_DOC_SETTING = -51,
		/// <summary>
		/// unexpected error executing macros at various conversion steps.
		/// </summary>
		PRN_CR_EXEC_MACRO = -52,
		/// <summary>
		/// document is password protected.
		/// </summary>
		PRN_CR_PASSWORD_PROTECTED = -53,
		/// <summary>
		/// system may not have enough resources to convert job.
		/// </summary>
		PRN_CR_OUT_OF_MEMORY = -54,
		/// <summary>
		/// could not find the application to open the file.
		/// </summary>
		PRN_CR_NO_FILE_ASSOCIATION = -65,
		/// <summary>
		/// unknown addin communication result.
		/// </summary>
		PRN_CR_ADDIN_UNKNOWN = -66,
		/// <summary>
		/// could not load addin for a job.
		/// </summary>
		PRN_CR_ADDIN_NOT_FOUND = -67,
		/// <summary>
		/// unexpected error while connecting the addin to the service.
		/// </summary>
		PRN_CR_ADDIN_CONNECT = -68,
		/// <summary>
		/// parameter/module not recognized while connecting the addin to the service.
		/// </summary>
		PRN_CR_ADDIN_EXEC = -69,
		/// <summary>
		/// addin timed-out while waiting for result.
		/// </summary>
		PRN_CR_ADDIN_TIMEOUT = -70,
		/// <summary>
		/// no jobs in the queue.
		/// </summary>
		PRN_CR_QUQUE_WAIT_TIMEOUT = -81,
		/// <summary>
		/// the current user does not exist in the addin memory context.
		/// </summary>
		PRN_CR_USER_MISMATCH = -82,
		/// <summary>
		/// operating environment missing xmlLiteReader.
		/// </summary>
		PRN_CR_XMLLITE_MISSING = -83,
		/// <summary>
		/// conversion job successful.
		/// </summary>
		PRN_CR_SUCCESS = 0,
	};

	/// <summary>
	/// Type of folder default for destination output path.
	/// </summary>
	public enum prnFolderDefault
	{
		/// <summary>
		/// the desktop folder.
		/// </summary>
		PRN_FOLDER_DEFAULT_DESKTOP = 0,
		/// <summary>
		/// the personal folder (my documents).
		/// </summary>
		PRN_FOLDER_DEFAULT_MYDOCUMENTS = 1,
		/// <summary>
		/// a user specified folder.
		/// </summary>
		PRN_FOLDER_DEFAULT_SPECIFY = 2,
	};

	/// <summary>
	/// set of possible font embedding option, i.e., whether to embed full or subset fonts in the output file
	/// </summary>
	public enum prnFontEmbedding
	{
		/// <summary>
		/// embed complete set of font outline descriptions
		/// </summary>
		PRN_FONT_EMBED_FULLSET = 2,
		/// <summary>
		/// attempt to derive a subset and only embed portion required for the data contained in the document
		/// </summary>
		PRN_FONT_EMBED_SUBSET = 1,
		/// <summary>
		/// do not embed added fonts
		/// </summary>
		PRN_FONT_EMBED_NONE = 0,
	};

	/// <summary>
	/// set of ways to perform font substitution
	/// </summary>
	public enum prnFontSubstitution
	{
		/// <summary>
		/// do not perform local font substitution
		/// </summary>
		PRN_FONT_SUBST_NONE = 0,
		/// <summary>
		/// map fonts defined in the source file to alternate fonts found on the system
		/// </summary>
		PRN_FONT_SUBST_TABLE = 1,
		/// <summary>
		/// use the native substitution functionality of the PDF generator
		/// </summary>
		PRN_FONT_SUBST_PDF = 2,
	};

	/// <summary>
	/// content source type.
	/// </summary>
	public enum prnHtmlContentSource
	{
		/// <summary>
		/// source of the html to convert to is undefined.
		/// </summary>
		PRN_HTML_CONTENT_SOURCE_NONE = 0,
		/// <summary>
		/// source of the html to convert to is a path to a file on divice or network.
		/// </summary>
		PRN_HTML_CONTENT_SOURCE_PATH = 1,
		/// <summary>
		/// source of the html to convert to is a url.
		/// </summary>
		PRN_HTML_CONTENT_SOURCE_URL = 2,
		/// <summary>
		/// source of the html to convert to is raw html data.
		/// </summary>
		PRN_HTML_CONTENT_SOURCE_RAW = 3,
	};

	/// <summary>
	/// html rendering engine.
	/// </summary>
	public enum prnHtmlRenderingEngine
	{
		/// <summary>
		/// WebKit rendering engine.
		/// </summary>
		PRN_HTML_ENGINE_WEBKIT = 0,
		/// <summary>
		/// Blink rendering engine.
		/// </summary>
		PRN_HTML_ENGINE_BLINK = 1,
	};

	/// <summary>
	/// available schemes to use when compressing raster image data
	/// </summary>
	public enum prnImageCompression
	{
		/// <summary>
		/// use JPEG (lossy) compression, high quality
		/// </summary>
		PRN_IMAGE_COMPRESS_JPEG = 0,
		/// <summary>
		/// use ZIP (lossless) compression
		/// </summary>
		PRN_IMAGE_COMPRESS_ZIP = 1,
		/// <summary>
		/// use JPEG2K (wavelet) compression
		/// </summary>
		PRN_IMAGE_COMPRESS_JPEG2K = 2,
	};

	/// <summary>
	/// monitor job responses.
	/// </summary>
	public enum prnMonitorResponse
	{
		/// <summary>
		/// continue conversion.
		/// </summary>
		PRN_MON_CONTINUE_CONVERSION = 0,
		/// <summary>
		/// cancel conversion and go to handle ErrCode conditions.
		/// </summary>
		PRN_MON_CANCEL_CONVERSION = -1,
		/// <summary>
		/// dispose conversion and continue next jobs.
		/// </summary>
		PRN_MON_DISPOSE_CONVERSION = -2,
	};

	/// <summary>
	/// paper size.
	/// </summary>
	public enum prnMsoPaperSize
	{
		/// <summary>
		/// 254x355 mm (10x14 in).
		/// </summary>
		PRN_MSO_PAPER_10X14 = 0,
		/// <summary>
		/// 279x432 mm (11x17 in).
		/// </summary>
		PRN_MSO_PAPER_11X17 = 1,
		/// <summary>
		/// 216x279 mm (8.5x11 in).
		/// </summary>
		PRN_MSO_PAPER_LETTER = 2,
		/// <summary>
		/// 216x279 mm (8.5x11 in).
		/// </summary>
		PRN_MSO_PAPER_LETTERSMALL = 3,
		/// <summary>
		/// 216x356 mm (8.5x14 in).
		/// </summary>
		PRN_MSO_PAPER_LEGAL = 4,
		/// <summary>
		/// 191x254 mm (7.5x10 in).
		/// </summary>
		PRN_MSO_PAPER_EXECUTIVE = 5,
		/// <summary>
		/// 297x420 mm (11.7x16.5 in).
		/// </summary>
		PRN_MSO_PAPER_A3 = 6,
		/// <summary>
		/// 210x297 mm (8.3x11.7 in).
		/// </summary>
		PRN_MSO_PAPER_A4 = 7,
		/// <summary>
		/// 210x297 mm (8.3x11.7 in).
		/// </summary>
		PRN_MSO_PAPER_A4SMALL = 8,
		/// <summary>
		/// 148x210 mm (5.8x8.3 in).
		/// </summary>
		PRN_MSO_PAPER_A5 = 9,
		/// <summary>
		/// 250x353 mm (9.8x13.9 in).
		/// </summary>
		PRN_MSO_PAPER_B4 = 10,
		/// <summary>
		/// 176x250 mm (6.9x9.9 in).
		/// </summary>
		PRN_MSO_PAPER_B5 = 11,
		/// <summary>
		/// 432x559 mm (17x22 in).
		/// </summary>
		PRN_MSO_PAPER_CSHEET = 12,
		/// <summary>
		/// 559x864 mm (22x34 in).
		/// </summary>
		PRN_MSO_PAPER_DSHEET = 13,
		/// <summary>
		/// 864x1118 mm (34x44 in).
		/// </summary>
		PRN_MSO_PAPER_ESHEET = 14,
		/// <summary>
		/// 216x340 mm (8.5x13.4 in).
		/// </summary>
		PRN_MSO_PAPER_FANFOLDLEGALGERMAN = 15,
		/// <summary>
		/// 216x304.8 mm (8.5x12 in).
		/// </summary>
		PRN_MSO_PAPER_FANFOLDSTDGERMAN = 16,
		/// <summary>
		/// 279.4x377.825 mm (11x14.875 in).
		/// </summary>
		PRN_MSO_PAPER_FANFOLDUS = 17,
		/// <summary>
		/// 216x330.2 mm (8.5x13 in).
		/// </summary>
		PRN_MSO_PAPER_FOLIO = 18,
		/// <summary>
		/// 279.4x431.8 mm (11x17 in).
		/// </summary>
		PRN_MSO_PAPER_LEDGER = 19,
		/// <summary>
		/// 216x279 mm (8.5x11 in).
		/// </summary>
		PRN_MSO_PAPER_NOTE = 20,
		/// <summary>
		/// 228.6x279.4 mm (9x11 in).
		/// </summary>
		PRN_MSO_PAPER_QUARTO = 21,
		/// <summary>
		/// 140x216 mm (5.5x8.5 in).
		/// </summary>
		PRN_MSO_PAPER_STATEMENT = 22,
		/// <summary>
		/// 279.4x431.8 mm (11x17 in).
		/// </summary>
		PRN_MSO_PAPER_TABLOID = 23,
		/// <summary>
		/// 98.425x225.425 mm (3.875x8.875 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPE9 = 24,
		/// <summary>
		/// 104.775x241.3 mm (4.125x9.5 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPE10 = 25,
		/// <summary>
		/// 114.3x263.525 mm (4.5x10.375 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPE11 = 26,
		/// <summary>
		/// 120.65x279.4 mm (4.75x11 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPE12 = 27,
		/// <summary>
		/// 127x288.925 mm (5x11.375 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPE14 = 28,
		/// <summary>
		/// 250x353 mm (9.8x13.9 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEB4 = 29,
		/// <summary>
		/// 176x250 mm (6.9x9.8 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEB5 = 30,
		/// <summary>
		/// 176x125 mm (6.9x4.9 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEB6 = 31,
		/// <summary>
		/// 324x458 mm (12.8x18 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEC3 = 32,
		/// <summary>
		/// 229x324 mm (9x12.8 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEC4 = 33,
		/// <summary>
		/// 162x229 mm (6.4x9 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEC5 = 34,
		/// <summary>
		/// 114x162 mm (4.5x6.4 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEC6 = 35,
		/// <summary>
		/// 114x229 mm (4.5x9 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEC65 = 36,
		/// <summary>
		/// 110x220 mm (4.3x8.6 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEDL = 37,
		/// <summary>
		/// 110x230 mm (4.3x9 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEITALY = 38,
		/// <summary>
		/// 98.425x190.5 mm (3.9x7.5 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEMONARCH = 39,
		/// <summary>
		/// 92.075x165.1 mm (3.625x6.5 in).
		/// </summary>
		PRN_MSO_PAPER_ENVELOPEPERSONAL = 40,
		/// <summary>
		/// user specified parameters.
		/// </summary>
		PRN_MSO_PAPER_CUSTOM = 41,
	};

	/// <summary>
	/// conversion engine option prefetence.
	/// </summary>
	public enum prnOfficePreference
	{
		/// <summary>
		/// always try to generate PDF using the native API (Excel and PowerPoint only).
		/// </summary>
		PRN_MSOFFICE_NATIVE_PDF = 2,
		/// <summary>
		/// always use the default printer to generate PDF.
		/// </summary>
		PRN_MSOFFICE_DIRECT_PRINT = 0,
		/// <summary>
		/// display the extended print interface(if available).
		/// </summary>
		PRN_MSOFFICE_EXTENDED_PRINT = 1,
		/// <summary>
		/// always try to generate PDF using the native API(Writer and Calc only).
		/// </summary>
		PRN_OPENOFFICE_NATIVE_PDF = 3,
	};

	/// <summary>
	/// orientation of the paper.
	/// </summary>
	public enum prnPaperOrientation
	{
		/// <summary>
		/// paper is portrait formatted (8.5"x11").
		/// </summary>
		PRN_PAPER_ORIENT_PORTRAIT = 0,
		/// <summary>
		/// paper is landscape formatted (11"x8.5").
		/// </summary>
		PRN_PAPER_ORIENT_LANDSCAPE = 1,
	};
}
