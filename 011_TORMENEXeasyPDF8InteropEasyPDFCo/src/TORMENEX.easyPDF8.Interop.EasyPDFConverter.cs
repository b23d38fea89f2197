/*
 * Declares the managed side of a COM PDF conversion library: a file-to-image converter, a
 * converter with a hidden initialize call, a dispatch-only event interface, and the enums whose
 * integer values cross the COM boundary. Each creatable class is reached through an interface
 * sharing its interface's GUID and marked with CoClass, so C# code can write new PDF2Image() or
 * new PDFConverter() and get the concrete COM object. Events come back through
 * _IPDFConverterMonitorEvents, which the sink helper implements by forwarding each call to a
 * delegate field.
 */
#pragma warning disable CS0108 // Member hides inherited member; missing new keyword
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
namespace TORMENEX.easyPDF8.Interop.EasyPDFConverter
{
	/// <summary>
	/// Each event method calls its delegate when one is set and otherwise returns 0, the value of
	/// CNV_MON_CONTINUE_CONVERSION, so an unset handler never reports a cancel.
	/// </summary>
	[TypeLibType(TypeLibTypeFlags.FHidden)]
	[ClassInterface(ClassInterfaceType.None)]
	public sealed class _IPDFConverterMonitorEvents_SinkHelper : _IPDFConverterMonitorEvents
	{
		public _IPDFConverterMonitorEvents_OnInitEventHandler m_OnInitDelegate;

		public _IPDFConverterMonitorEvents_OnPageStartEventHandler m_OnPageStartDelegate;

		public _IPDFConverterMonitorEvents_OnEndEventHandler m_OnEndDelegate;

		/// <summary>
		/// Set to 0 by the constructor; nothing in this class reads or changes it.
		/// </summary>
		public int m_dwCookie;

		public int OnInit()
		{
			if (m_OnInitDelegate != null)
			{
				return m_OnInitDelegate();
			}
			return 0;
		}
		public int OnPageStart(int a, int b, string c)
		{
			if (m_OnPageStartDelegate != null)
			{
				return m_OnPageStartDelegate(a, b, c);
			}
			return 0;
		}
		public int OnEnd(int a)
		{
			if (m_OnEndDelegate != null)
			{
				return m_OnEndDelegate(a);
			}
			return 0;
		}
		/// <summary>
		/// Internal, so only code in this assembly can create sinks; the handler fields stay null
		/// until assigned.
		/// </summary>
		internal _IPDFConverterMonitorEvents_SinkHelper()
		{
			m_dwCookie = 0;
			m_OnInitDelegate = null;
			m_OnPageStartDelegate = null;
			m_OnEndDelegate = null;
		}
	}
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("B8BEC048-7328-4419-AF43-6CA44C361319")]
	public interface IPDF2Image
	{
		/// <summary>
		/// Password, From and To travel as VARIANTs, and because they are marked Optional a C#
		/// caller may leave them out, in which case Type.Missing is passed in their place.
		/// </summary>
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		void Convert([MarshalAs(UnmanagedType.BStr)][In] string InputFileName, [MarshalAs(UnmanagedType.BStr)][In] string OutputFileName, [MarshalAs(UnmanagedType.Struct)][Optional][In] object Password, [MarshalAs(UnmanagedType.Struct)][Optional][In] object From, [MarshalAs(UnmanagedType.Struct)][Optional][In] object To);
	}
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)]
	[Guid("43F04DF2-53E5-4A84-AB6A-B12F7C549051")]
	public interface IPDFConverter
	{
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		void Initialize([MarshalAs(UnmanagedType.Struct)][In] object Init);
	}
	/// <summary>
	/// Shares IPDF2Image's GUID; the CoClass attribute is what lets new PDF2Image() instantiate
	/// PDF2ImageClass.
	/// </summary>
	[CoClass(typeof(PDF2ImageClass))]
	[Guid("B8BEC048-7328-4419-AF43-6CA44C361319")]
	[ComImport]
	public interface PDF2Image : IPDF2Image
	{
	}
	[ComImport]
	[ClassInterface(ClassInterfaceType.None)]
	[Guid("4EAE3A9C-05D2-47DB-AFF1-E6EC649F52B5")]
	public class PDF2ImageClass : IPDF2Image, PDF2Image
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		public virtual extern void Convert([MarshalAs(UnmanagedType.BStr)][In] string InputFileName, [MarshalAs(UnmanagedType.BStr)][In] string OutputFileName, [MarshalAs(UnmanagedType.Struct)][Optional][In] object Password, [MarshalAs(UnmanagedType.Struct)][Optional][In] object From, [MarshalAs(UnmanagedType.Struct)][Optional][In] object To);
	}
	[Guid("43F04DF2-53E5-4A84-AB6A-B12F7C549051")]
	[ComImport]
	[CoClass(typeof(PDFConverterClass))]
	public interface PDFConverter : IPDFConverter
	{
	}
	/// <summary>
	/// FCanCreate marks this coclass as creatable.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FCanCreate)]
	[Guid("D52617EC-751F-490E-B180-6FB99B42D2BB")]
	[ClassInterface(ClassInterfaceType.None)]
	public class PDFConverterClass : IPDFConverter, PDFConverter
	{
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(2)]
		[TypeLibFunc(TypeLibFuncFlags.FHidden)]
		public virtual extern void Initialize([MarshalAs(UnmanagedType.Struct)][In] object Init);
	}
	/// <summary>
	/// Dispatch-only, so the caller invokes these methods by DispId 1 to 3, not by vtable order.
	/// </summary>
	[ComImport]
	[TypeLibType(TypeLibTypeFlags.FDispatchable)]
	[Guid("3B988C69-112F-4816-A3E0-1B73B8A984B7")]
	[InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
	public interface _IPDFConverterMonitorEvents
	{
		/// <summary>
		/// PreserveSig hands the int back unchanged instead of turning a failure code into an
		/// exception.
		/// </summary>
		[PreserveSig]
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(1)]
		int OnInit();
		[MethodImpl(MethodImplOptions.InternalCall)]
		[PreserveSig]
		[DispId(2)]
		int OnPageStart([In] int PageNumber, [In] int PageCount, [MarshalAs(UnmanagedType.BStr)][In] string FileName);
		[MethodImpl(MethodImplOptions.InternalCall)]
		[DispId(3)]
		[PreserveSig]
		int OnEnd([In] int Result);
	}
	/// <summary>
	/// These three delegate signatures mirror the event methods one for one, so a handler can be
	/// stored in the matching sink field.
	/// </summary>
	[ComVisible(false)]
	public delegate int _IPDFConverterMonitorEvents_OnEndEventHandler([In] int Result);
	[ComVisible(false)]
	public delegate int _IPDFConverterMonitorEvents_OnInitEventHandler();
	[ComVisible(false)]
	public delegate int _IPDFConverterMonitorEvents_OnPageStartEventHandler([In] int PageNumber, [In] int PageCount, [MarshalAs(UnmanagedType.BStr)][In] string FileName);
	/// <summary>
	/// Members have no explicit values, so they number from 0 in order (CNV_IMAGE_CLR_24BIT is 3);
	/// reordering them changes what is sent over COM.
	/// </summary>
	[Guid("88181DCD-9458-4D61-9638-3975208AE469")]
	public enum cnvImageColor
	{
		CNV_IMAGE_CLR_BW,
		CNV_IMAGE_CLR_GRAY,
		CNV_IMAGE_CLR_8BIT,
		CNV_IMAGE_CLR_24BIT
	}
	[Guid("DF818BD3-612E-4C08-89BB-CC4AC1188FAA")]
	public enum cnvImageFormat
	{
		CNV_IMAGE_FMT_BMP,
		CNV_IMAGE_FMT_JPEG,
		CNV_IMAGE_FMT_PNG,
		CNV_IMAGE_FMT_GIF,
		CNV_IMAGE_FMT_TIFF,
		CNV_IMAGE_FMT_EMF
	}
	/// <summary>
	/// CNV_MON_CANCEL_CONVERSION is -1, the only nonzero value here.
	/// </summary>
	[Guid("3AFA8440-0F71-4E2D-B4C4-EF3619D0C3DC")]
	public enum cnvMonitorResponse
	{
		CNV_MON_CONTINUE_CONVERSION = 0,
		CNV_MON_CANCEL_CONVERSION = -1
	}
	[Guid("7A9FCF71-EA97-451D-930A-3ABCB0BE9384")]
	public enum cnvResult
	{
		/// <summary>
		/// The unchecked casts are needed because these HRESULT-style values exceed int.MaxValue;
		/// 0x80050001 becomes -2147155967. CNV_R_UNKNOWN lies just below the 0x80050000 block that
		/// the other failure codes count up from.
		/// </summary>
		CNV_R_UNKNOWN = unchecked((int)0x8004FFFFu),
		CNV_R_INTERNAL = unchecked((int)0x80050000u),
		CNV_R_INVALID_PARAM = unchecked((int)0x80050001u),
		CNV_R_INVALID_PDF = unchecked((int)0x80050002u),
		CNV_R_UNSUPPORTED_PDF_VERISON = unchecked((int)0x80050003u),
		CNV_R_INFILE_OPEN_FAILED = unchecked((int)0x80050004u),
		CNV_R_OUTFILE_OPEN_FAILED = unchecked((int)0x80050005u),
		CNV_R_PDF_ENCRYPTED = unchecked((int)0x80050006u),
		CNV_R_INVALID_PASSWORD = unchecked((int)0x80050007u),
		CNV_R_OWNER_PASSWORD_REQUIRED = unchecked((int)0x80050008u),
		CNV_R_SETUP_INVALID = unchecked((int)0x80050009u),
		CNV_R_USER_CANCELED = unchecked((int)0x8005000Au),
		CNV_R_LICENSE_INVALID = unchecked((int)0x8005000Bu),
		CNV_R_LICENSE_EXPIRED = unchecked((int)0x8005000Cu),
		CNV_R_INIT_CONVERSION_TIMEOUT = unchecked((int)0x8005000Du),
		CNV_R_PAGE_CONVERSION_TIMEOUT = unchecked((int)0x8005000Eu),
		CNV_R_FILE_CONVERSION_TIMEOUT = unchecked((int)0x8005000Fu),
		CNV_R_PROCESS_GONE = unchecked((int)0x80050010u),
		CNV_R_OUT_OF_MEMORY = unchecked((int)0x80050011u),
		CNV_R_FEATURE_NOT_ENABLED = unchecked((int)0x80050012u),
		CNV_R_SUCCESS = 0
	}
	/// <summary>
	/// Implicit numbering again: CNV_TIFF_COMPRESSION_NONE is 0 and
	/// CNV_TIFF_COMPRESSION_CLASSF204X196_G4 is 10.
	/// </summary>
	[Guid("68172CB6-7C66-47E4-9F5A-9D00729645B8")]
	public enum cnvTiffCompression
	{
		CNV_TIFF_COMPRESSION_NONE,
		CNV_TIFF_COMPRESSION_CCITTRLE,
		CNV_TIFF_COMPRESSION_CCITTFAX3,
		CNV_TIFF_COMPRESSION_CCITTFAX4,
		CNV_TIFF_COMPRESSION_LZW,
		CNV_TIFF_COMPRESSION_JPEG,
		CNV_TIFF_COMPRESSION_PACKBITS,
		CNV_TIFF_COMPRESSION_CLASSF204X98_G3,
		CNV_TIFF_COMPRESSION_CLASSF204X196_G3,
		CNV_TIFF_COMPRESSION_CLASSF204X98_G4,
		CNV_TIFF_COMPRESSION_CLASSF204X196_G4
	}
}
#pragma warning restore CS0108 // Member hides inherited member; missing new keyword
