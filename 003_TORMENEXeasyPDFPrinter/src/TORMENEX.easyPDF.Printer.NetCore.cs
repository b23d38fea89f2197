/*
 * Exposes per-application print job settings as .NET properties, each turned into one request on
 * an IPC object. Every getter queues GetProperty with the object id and a fixed property number,
 * runs ExecuteRemote, then reads the reply with Receive. Every setter queues SetProperty, sends
 * the value, then runs ExecuteRemote. Nothing is cached locally, so each read or write is its own
 * ExecuteRemote call. Enum values cross as int, and the two setting classes are reached from the
 * IE job classes through lazily created objects with fixed ids, which also offer a Save call.
 */
namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// PowerPoint specific methods and settings
	///</summary>
	public class PowerPointPrintJobEx : PrintJob
	{
		/// <summary>
		/// Internal, so only code in this assembly creates the job. The IPC instance and id go to
		/// the PrintJob base, and every accessor below uses the inherited c and id.
		/// </summary>
		internal PowerPointPrintJobEx(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		/// <summary>
		/// Property number 50 selects this setting within this class, and the getter and setter
		/// must use the same number. The enum crosses as an int both ways, and the cast back does
		/// no range check, so an int that matches no named member is returned as that raw enum
		/// value without error.
		/// </summary>
		public prnPpColorType PrintColorType
		{
			// Order matters: the request is queued and then executed, and Receive reads the result
			// only after ExecuteRemote has run.
			get
			{
				c.GetProperty(id, 50);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return (prnPpColorType)_value;
			}
			// In setters the value is added after SetProperty and before ExecuteRemote executes
			// the request, which is the reverse of the getter's Receive-after-execute order.
			set
			{
				c.SetProperty(id, 50);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Plain int in both directions; the code applies no bounds, so zero or negative values go
		/// into the request unchanged.
		/// </summary>
		public int QueueWaitTimeout
		{
			get
			{
				c.GetProperty(id, 51);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// The compiler picks the bool overloads of Send and Receive from the declared types of
		/// value and _value, so changing a property's type also changes which overload carries it.
		/// </summary>
		public bool FrameSlides
		{
			get
			{
				c.GetProperty(id, 53);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 53);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public prnPpHandoutOrder HandoutOrder
		{
			get
			{
				c.GetProperty(id, 54);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return (prnPpHandoutOrder)_value;
			}
			set
			{
				c.SetProperty(id, 54);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		public prnPpOutputType OutputType
		{
			get
			{
				c.GetProperty(id, 55);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return (prnPpOutputType)_value;
			}
			set
			{
				c.SetProperty(id, 55);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// The same setting name has different numbers in other classes (54 in VisioPrintJobEx, 50
		/// in PublisherPrintJobEx), so numbers cannot be copied between classes by name.
		/// </summary>
		public bool NativeOfficePDF
		{
			get
			{
				c.GetProperty(id, 56);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 56);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool IncludeDocProps
		{
			get
			{
				c.GetProperty(id, 57);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 57);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool NativeOfficeDocStructureTags
		{
			get
			{
				c.GetProperty(id, 58);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 58);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool BitmapNonEmbeddableFonts
		{
			get
			{
				c.GetProperty(id, 59);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 59);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool NativeOfficeStandardPDFA
		{
			get
			{
				c.GetProperty(id, 60);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 60);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool OptimizeForScreen
		{
			get
			{
				c.GetProperty(id, 61);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 61);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool ConvertHyperlinks
		{
			get
			{
				c.GetProperty(id, 62);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 62);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// A raw int with no unit or limit applied here; its number 63 is separate from
		/// QueueWaitTimeout's 51, so the two timeouts are set independently.
		/// </summary>
		public int PowerPointTimeout
		{
			get
			{
				c.GetProperty(id, 63);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 63);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// EnableMacros is 64 here but 55 in VisioPrintJob, 61 in VisioPrintJobEx, 52 in
		/// PublisherPrintJob and 57 in PublisherPrintJobEx; each class keeps its own numbering.
		/// </summary>
		public bool EnableMacros
		{
			get
			{
				c.GetProperty(id, 64);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 64);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool EnableConversionRequestQueueing
		{
			get
			{
				c.GetProperty(id, 65);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 65);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Each read issues a fresh ExecuteRemote, so two reads make two requests and return
		/// whatever each reply holds.
		/// </summary>
		public bool DisplayAlerts
		{
			get
			{
				c.GetProperty(id, 66);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 66);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
	}

	/// <summary>
	/// Visio specific methods and settings
	///</summary>
	public class VisioPrintJob : PrintJob
	{
		/// <summary>
		/// Built like the other job classes: an internal constructor whose arguments go straight to
		/// PrintJob.
		/// </summary>
		internal VisioPrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		/// <summary>
		/// Write-only: there is no getter, so the current orientation cannot be read back through
		/// this class. The enum is sent as its int value.
		/// </summary>
		public prnPaperOrientation PaperOrientation
		{
			set
			{
				c.SetProperty(id, 51);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// prnVisPaperSize is sent as an int under number 52 and is also write-only.
		/// </summary>
		public prnVisPaperSize PaperSize
		{
			set
			{
				c.SetProperty(id, 52);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Sent unchanged with no validation, so 0 or a negative scale goes out as is.
		/// </summary>
		public int PrintScale
		{
			set
			{
				c.SetProperty(id, 53);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// From here the class has read-write bool settings at 54 to 56.
		/// </summary>
		public bool InteractiveUserSession
		{
			get
			{
				c.GetProperty(id, 54);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 54);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool EnableMacros
		{
			get
			{
				c.GetProperty(id, 55);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 55);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool OpenDocumentCopy
		{
			get
			{
				c.GetProperty(id, 56);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 56);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
	}

	/// <summary>
	/// Visio specific methods and settings
	///</summary>
	public class VisioPrintJobEx : PrintJob
	{
		/// <summary>
		/// Repeats VisioPrintJob's three write-only settings with the same numbers 51 to 53, then
		/// numbers the rest differently, so OpenDocumentCopy is 62 here but 56 in VisioPrintJob.
		/// </summary>
		internal VisioPrintJobEx(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		public prnPaperOrientation PaperOrientation
		{
			set
			{
				c.SetProperty(id, 51);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		public prnVisPaperSize PaperSize
		{
			set
			{
				c.SetProperty(id, 52);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		public int PrintScale
		{
			set
			{
				c.SetProperty(id, 53);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Number 54 means NativeOfficePDF here but InteractiveUserSession in VisioPrintJob, so
		/// moving a caller between the two classes changes what each number addresses.
		/// </summary>
		public bool NativeOfficePDF
		{
			get
			{
				c.GetProperty(id, 54);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 54);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool NativeOfficeStandardPDFA
		{
			get
			{
				c.GetProperty(id, 55);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 55);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool NativeOfficeDocStructureTags
		{
			get
			{
				c.GetProperty(id, 56);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 56);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool IncludeDocProps
		{
			get
			{
				c.GetProperty(id, 57);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 57);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool OptimizeForScreen
		{
			get
			{
				c.GetProperty(id, 58);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 58);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool ConvertHyperlinks
		{
			get
			{
				c.GetProperty(id, 59);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 59);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Int timeout at 60, passed through with no unit conversion or limit.
		/// </summary>
		public int VisioTimeout
		{
			get
			{
				c.GetProperty(id, 60);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 60);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool EnableMacros
		{
			get
			{
				c.GetProperty(id, 61);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 61);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool OpenDocumentCopy
		{
			get
			{
				c.GetProperty(id, 62);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 62);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
	}


	/// <summary>
	/// OpenOffice specific methods and settings
	///</summary>
	public class OpenOfficePrintJob : PrintJob
	{
		/// <summary>
		/// Numbering starts at 50 here, with six read-write bool settings at 50 to 55.
		/// </summary>
		internal OpenOfficePrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		public bool ConvertBookmarks
		{
			get
			{
				c.GetProperty(id, 50);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 50);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool ProduceDocStructureTags
		{
			get
			{
				c.GetProperty(id, 51);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool ConvertFormFields
		{
			get
			{
				c.GetProperty(id, 52);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 52);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool ConvertNotes
		{
			get
			{
				c.GetProperty(id, 53);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 53);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool SkipEmptyPages
		{
			get
			{
				c.GetProperty(id, 54);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 54);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Last setting of the class; like the others it makes one request per read or write.
		/// </summary>
		public bool ProcessPooling
		{
			get
			{
				c.GetProperty(id, 55);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 55);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
	}


	/// <summary>
	/// Internet Explorer specific methods and settings
	///</summary>
	public class IEPrintJob : PrintJob
	{
		/// <summary>
		/// Holds the IESetting wrapper; it stays null until the IESetting property is first read.
		/// </summary>
		private IESetting m_IESetting;

		internal IEPrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		/// <summary>
		/// Created on first access, and the same instance is returned afterwards. It gets this
		/// job's c but the fixed id 17 instead of the job's id, so its requests go to id 17 no
		/// matter which job created it.
		/// </summary>
		public IESetting IESetting
		{
			get
			{
				m_IESetting = m_IESetting ?? new IESetting(c, 17);
				return m_IESetting;
			}
		}

		/// <summary>
		/// Int at 51, sent and read without unit conversion.
		/// </summary>
		public int WaitTimeAfterPageIsLoaded
		{
			get
			{
				c.GetProperty(id, 51);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Header, Footer, the four margins and PaperOrientation (52 to 58) are write-only on this
		/// job. IESetting has readable Header, Footer and margins under its own numbers 2 to 7.
		/// </summary>
		public string Header
		{
			set
			{
				c.SetProperty(id, 52);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public string Footer
		{
			set
			{
				c.SetProperty(id, 53);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Margins are sent as double with no range check, so negative or zero values pass through.
		/// </summary>
		public double MarginLeft
		{
			set
			{
				c.SetProperty(id, 54);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginTop
		{
			set
			{
				c.SetProperty(id, 55);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginRight
		{
			set
			{
				c.SetProperty(id, 56);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginBottom
		{
			set
			{
				c.SetProperty(id, 57);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// The enum is cast to int before sending; write-only like the other layout settings here.
		/// </summary>
		public prnPaperOrientation PaperOrientation
		{
			set
			{
				c.SetProperty(id, 58);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}


		/// <summary>
		/// First read-write setting after the write-only group; numbers 59 to 61 are bool settings.
		/// </summary>
		public bool ResumeOnError
		{
			get
			{
				c.GetProperty(id, 59);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 59);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool IE8Emulation
		{
			get
			{
				c.GetProperty(id, 60);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 60);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// ConvertHyperlinks is 61 here, 62 in PowerPointPrintJobEx and 59 in VisioPrintJobEx.
		/// </summary>
		public bool ConvertHyperlinks
		{
			get
			{
				c.GetProperty(id, 61);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 61);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
	}
	


	/// <summary>
	/// Internet Explorer settings
	///</summary>
	public class IESetting
	{
		/// <summary>
		/// Set by the constructor: c is the IPC passed in and id is the number chosen by the
		/// creator, 17 when created through IEPrintJob.IESetting.
		/// </summary>
		internal IPC c;
		internal int id;

		/// <summary>
		/// Internal. In this code the instance comes from IEPrintJob.IESetting, which passes the
		/// fixed id.
		/// </summary>
		internal IESetting(IPC a_c, int a_id)
		{
			c = a_c;
			id = a_id;
		}

		/// <summary>
		/// Method number 1 with no arguments: CallMethod queues it and ExecuteRemote runs it. Each
		/// setter below has already run its own ExecuteRemote, so Save is a separate request after
		/// those writes, not a batch of them.
		/// </summary>
		public void Save()
		{
			c.CallMethod(id, 1);
			c.ExecuteRemote();
		}


		/// <summary>
		/// Unlike IEPrintJob.Header, this one can be read back. Strings use the string overloads of
		/// Send and Receive.
		/// </summary>
		public string Header
		{
			get
			{
				c.GetProperty(id, 2);
				c.ExecuteRemote();
				string _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 2);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public string Footer
		{
			get
			{
				c.GetProperty(id, 3);
				c.ExecuteRemote();
				string _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 3);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Margins 4 to 7 are read-write doubles with no range check in this code.
		/// </summary>
		public double MarginLeft
		{
			get
			{
				c.GetProperty(id, 4);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 4);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginTop
		{
			get
			{
				c.GetProperty(id, 5);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 5);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginRight
		{
			get
			{
				c.GetProperty(id, 6);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 6);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginBottom
		{
			get
			{
				c.GetProperty(id, 7);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 7);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Bool at 8. Numbers 8 to 11 are the bool settings of this class.
		/// </summary>
		public bool PrintBGColor
		{
			get
			{
				c.GetProperty(id, 8);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 8);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Numbers 9 and 10 are reused by IEExtendedSetting for settings with the same names.
		/// </summary>
		public bool DisableScriptDebugger
		{
			get
			{
				c.GetProperty(id, 9);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 9);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool DisplayErrorDialogOnEveryError
		{
			get
			{
				c.GetProperty(id, 10);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 10);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Last property; its number 11 is the highest used by IESetting.
		/// </summary>
		public bool ShrinkToFit
		{
			get
			{
				c.GetProperty(id, 11);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 11);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

	}

	/// <summary>
	/// Extended Internet Explorer specific methods and settings
	///</summary>
	public class IEExtendedPrintJob : PrintJob
	{
		/// <summary>
		/// Holds the extended settings wrapper; it stays null until IEExtendedSetting is first
		/// read.
		/// </summary>
		private IEExtendedSetting m_IEExtendedSetting;

		internal IEExtendedPrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		/// <summary>
		/// Created lazily like IEPrintJob.IESetting, but with the fixed id 19, so its requests go
		/// to id 19 regardless of this job's id.
		/// </summary>
		public IEExtendedSetting IEExtendedSetting
		{
			get
			{
				m_IEExtendedSetting = m_IEExtendedSetting ?? new IEExtendedSetting(c, 19);
				return m_IEExtendedSetting;
			}
		}

		/// <summary>
		/// Shared settings keep IEPrintJob's numbers (51 for the wait time, 54 to 57 for margins,
		/// 59 for ResumeOnError), but here the margins also have getters.
		/// </summary>
		public int WaitTimeAfterPageIsLoaded
		{
			get
			{
				c.GetProperty(id, 51);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Read-write double at 54; the getter's Receive uses the double overload because _value is
		/// a double.
		/// </summary>
		public double MarginLeft
		{
			get
			{
				c.GetProperty(id, 54);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 54);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginTop
		{
			get
			{
				c.GetProperty(id, 55);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 55);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginRight
		{
			get
			{
				c.GetProperty(id, 56);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 56);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginBottom
		{
			get
			{
				c.GetProperty(id, 57);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 57);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool ResumeOnError
		{
			get
			{
				c.GetProperty(id, 59);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 59);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Number 60 is AutoAdjustPaperSize here but IE8Emulation in IEPrintJob.
		/// </summary>
		public bool AutoAdjustPaperSize
		{
			get
			{
				c.GetProperty(id, 60);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 60);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// The enum is sent and received as an int; an unnamed int comes back as a raw
		/// prnContentOrientation value.
		/// </summary>
		public prnContentOrientation ContentOrientation
		{
			get
			{
				c.GetProperty(id, 61);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return (prnContentOrientation)_value;
			}
			set
			{
				c.SetProperty(id, 61);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		public bool ApplyBGColorToPaper
		{
			get
			{
				c.GetProperty(id, 62);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 62);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// PageWidth and PageHeight are write-only doubles. The code does not check that they are
		/// positive.
		/// </summary>
		public double PageWidth
		{
			set
			{
				c.SetProperty(id, 63);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double PageHeight
		{
			set
			{
				c.SetProperty(id, 64);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Read-write double at 65, passed through without conversion.
		/// </summary>
		public double Resolution
		{
			get
			{
				c.GetProperty(id, 65);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 65);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool HorizontalStitching
		{
			get
			{
				c.GetProperty(id, 66);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 66);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Bool at 67, the highest number in this class.
		/// </summary>
		public bool Use64bitIE
		{
			get
			{
				c.GetProperty(id, 67);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 67);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

	}

	/// <summary>
	/// Extended Internet Explorer settings
	///</summary>
	public class IEExtendedSetting
	{
		/// <summary>
		/// Set by the constructor; id is 19 when created through
		/// IEExtendedPrintJob.IEExtendedSetting.
		/// </summary>
		internal IPC c;
		internal int id;

		internal IEExtendedSetting(IPC a_c, int a_id)
		{
			c = a_c;
			id = a_id;
		}

		/// <summary>
		/// Method 1 with no arguments, issued as its own request after any earlier setter calls.
		/// </summary>
		public void Save()
		{
			c.CallMethod(id, 1);
			c.ExecuteRemote();
		}

		/// <summary>
		/// Only numbers 9 and 10 are exposed here, the same numbers IESetting uses for these two
		/// settings.
		/// </summary>
		public bool DisableScriptDebugger
		{
			get
			{
				c.GetProperty(id, 9);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 9);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool DisplayErrorDialogOnEveryError
		{
			get
			{
				c.GetProperty(id, 10);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 10);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

	}

	/// <summary>
	/// HTML format specific methods and settings
	///</summary>
	public class HTMLPrintJob : PrintJob
	{
		/// <summary>
		/// Numbering for HTML settings starts at 50 with write-only page size.
		/// </summary>
		internal HTMLPrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		/// <summary>
		/// PageWidth (50) and PageHeight (51) are write-only doubles, sent without a range check.
		/// </summary>
		public double PageWidth
		{
			set
			{
				c.SetProperty(id, 50);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double PageHeight
		{
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// The margins here are read-write at 52 to 55, unlike the write-only margins of
		/// IEPrintJob.
		/// </summary>
		public double MarginLeft
		{
			get
			{
				c.GetProperty(id, 52);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 52);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginTop
		{
			get
			{
				c.GetProperty(id, 53);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 53);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginRight
		{
			get
			{
				c.GetProperty(id, 54);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 54);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public double MarginBottom
		{
			get
			{
				c.GetProperty(id, 55);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 55);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Int at 56; the same setting name is 51 in the IE job classes.
		/// </summary>
		public int WaitTimeAfterPageIsLoaded
		{
			get
			{
				c.GetProperty(id, 56);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 56);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool PrintBGColor
		{
			get
			{
				c.GetProperty(id, 57);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 57);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool PrintView
		{
			get
			{
				c.GetProperty(id, 58);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 58);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// HTTPUsername and HTTPPassword are write-only, so these values can be set but not read
		/// back through this class.
		/// </summary>
		public string HTTPUsername
		{
			set
			{
				c.SetProperty(id, 59);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public string HTTPPassword
		{
			set
			{
				c.SetProperty(id, 60);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool SmartShrinking
		{
			get
			{
				c.GetProperty(id, 61);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 61);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Double at 62. The code applies no range, so zero or negative values are sent unchanged.
		/// </summary>
		public double Zoom
		{
			get
			{
				c.GetProperty(id, 62);
				c.ExecuteRemote();
				double _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 62);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Read-write string at 63, using the string overloads of Send and Receive.
		/// </summary>
		public string Proxy
		{
			get
			{
				c.GetProperty(id, 63);
				c.ExecuteRemote();
				string _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 63);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Read-write string at 64, passed through as given.
		/// </summary>
		public string Encoding
		{
			get
			{
				c.GetProperty(id, 64);
				c.ExecuteRemote();
				string _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 64);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool AutoAdjustPaperSize
		{
			get
			{
				c.GetProperty(id, 65);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 65);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
		
		/// <summary>
		/// Enum carried as an int; the cast back does not check that the received int names a
		/// member.
		/// </summary>
		public prnHtmlRenderingEngine RenderingEngine
		{
			get
			{
				c.GetProperty(id, 66);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return (prnHtmlRenderingEngine)_value;
			}
			set
			{
				c.SetProperty(id, 66);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}
		
		/// <summary>
		/// Bool settings 67 to 69 follow the same one-request-per-access pattern.
		/// </summary>
		public bool IgnoreHTTPSErrors
		{
			get
			{
				c.GetProperty(id, 67);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 67);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
		
		public bool DisableSameOriginPolicy
		{
			get
			{
				c.GetProperty(id, 68);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 68);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool BypassCSP
		{
			get
			{
				c.GetProperty(id, 69);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 69);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
	
		/// <summary>
		/// Method 70 takes two arguments, sent after CallMethod in this order: Source as its int
		/// value, then the Value string. ExecuteRemote runs only after both are added.
		/// </summary>
		public void SetCustomStyle(prnHtmlContentSource Source, string Value)
		{
			c.CallMethod(id, 70);
			c.Send((int)Source);
			c.Send(Value);
			c.ExecuteRemote();
		}
		
		/// <summary>
		/// Method 71 sends Name and then Value in one request, so each header takes its own call.
		/// </summary>
		public void AddCustomHttpHeader(string Name, string Value)
		{
			c.CallMethod(id, 71);
			c.Send(Name);
			c.Send(Value);
			c.ExecuteRemote();
		}
	}

	/// <summary>
	/// Generic format specific methods and settings
	///</summary>
	public class GenericPrintJob : PrintJob
	{
		/// <summary>
		/// Has only two settings, both strings at 50 and 51.
		/// </summary>
		internal GenericPrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		/// <summary>
		/// Read-write string at 50, sent and received without changes.
		/// </summary>
		public string HostApplication
		{
			get
			{
				c.GetProperty(id, 50);
				c.ExecuteRemote();
				string _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 50);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Read-write string at 51, separate from HostApplication.
		/// </summary>
		public string HostArguments
		{
			get
			{
				c.GetProperty(id, 51);
				c.ExecuteRemote();
				string _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
	}

	/// <summary>
	/// Publisher specific methods and settings
	///</summary>
	public class PublisherPrintJob : PrintJob
	{
		/// <summary>
		/// Publisher settings start at 50 with one enum and two bools.
		/// </summary>
		internal PublisherPrintJob(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		/// <summary>
		/// Enum carried as int; an unnamed received int comes back as a raw prnPbPrintGraphics
		/// value.
		/// </summary>
		public prnPbPrintGraphics PrintGraphics
		{
			get
			{
				c.GetProperty(id, 50);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return (prnPbPrintGraphics)_value;
			}
			set
			{
				c.SetProperty(id, 50);
				c.Send((int)value);
				c.ExecuteRemote();
			}
		}

		public bool InteractiveUserSession
		{
			get
			{
				c.GetProperty(id, 51);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool EnableMacros
		{
			get
			{
				c.GetProperty(id, 52);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 52);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

	}

	/// <summary>
	/// Publisher specific methods and settings
	///</summary>
	public class PublisherPrintJobEx : PrintJob
	{
		/// <summary>
		/// Numbering starts again at 50 and differs from PublisherPrintJob, so shared names like
		/// EnableMacros use different numbers.
		/// </summary>
		internal PublisherPrintJobEx(IPC a_c, int a_id) : base(a_c, a_id)
		{
		}

		public bool NativeOfficePDF
		{
			get
			{
				c.GetProperty(id, 50);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 50);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool IncludeDocProps
		{
			get
			{
				c.GetProperty(id, 51);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 51);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool NativeOfficeDocStructureTags
		{
			get
			{
				c.GetProperty(id, 52);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 52);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool BitmapNonEmbeddableFonts
		{
			get
			{
				c.GetProperty(id, 53);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 53);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool NativeOfficeStandardPDFA
		{
			get
			{
				c.GetProperty(id, 54);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 54);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		public bool ConvertHyperlinks
		{
			get
			{
				c.GetProperty(id, 55);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 55);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Int timeout at 56, with no unit or limit applied here.
		/// </summary>
		public int PublisherTimeout
		{
			get
			{
				c.GetProperty(id, 56);
				c.ExecuteRemote();
				int _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 56);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

		/// <summary>
		/// Number 57 here, but 52 in PublisherPrintJob.
		/// </summary>
		public bool EnableMacros
		{
			get
			{
				c.GetProperty(id, 57);
				c.ExecuteRemote();
				bool _value;
				c.Receive(out _value);
				return _value;
			}
			set
			{
				c.SetProperty(id, 57);
				c.Send(value);
				c.ExecuteRemote();
			}
		}

	}

};
