/*
 * Owns the connection to the conversion process and hands out wrapper objects that all talk over
 * it. The connection is built from LaunchTimeout and LoaderSettings on the first use of the
 * private c property. Both must therefore be set before any remote member or wrapper is first
 * touched, because later changes are not seen by an existing connection. Each wrapper property
 * creates its object once with the shared connection and a fixed object id, then caches it. The
 * printer's own members are sent under id 0 with their own member numbers. Dispose releases the
 * connection and the printer monitor.
 */
using System;
namespace TORMENEX.easyPDF.Printer
{
  /// <summary>
  /// Disposable because it holds the IPC connection. The wrappers it hands out share that
  /// connection instead of owning their own.
  /// </summary>
  public sealed class Printer : IDisposable
  {
      /// <summary>
      /// These are caches: each field is set on the first read of its property and returned on
      /// every later read.
      /// </summary>
      private PrinterSetting m_PrinterSetting;
        private PrintJob m_PrintJob;
        private ExcelPrintJob m_ExcelPrintJob;
        private GenericPrintJob m_GenericPrintJob;
        private IEPrintJob m_IEPrintJob;
        private PowerPointPrintJob m_PowerPointPrintJob;
        private VisioPrintJob m_VisioPrintJob;
        private WordPrintJob m_WordPrintJob;
        private PrintJobMonitor m_PrintJobMonitor;
        private PrinterMonitor m_PrinterMonitor;
        private PublisherPrintJob m_PublisherPrintJob;
        private ImagePrintJob m_ImagePrintJob;
        private IEExtendedPrintJob m_IEExtendedPrintJob;
        private WordPrintJobEx m_WordPrintJobEx;
        private OpenOfficePrintJob m_OpenOfficePrintJob;
        private OutlookPrintJob m_OutlookPrintJob;
        private ExcelPrintJobEx m_ExcelPrintJobEx;
        private PowerPointPrintJobEx m_PowerPointPrintJobEx;
        private PublisherPrintJobEx m_PublisherPrintJobEx;
        private VisioPrintJobEx m_VisioPrintJobEx;
        private HTMLPrintJob m_HTMLPrintJob;
      /// <summary>
      /// Read only at the moment the connection is first created, so changing it afterwards has no
      /// effect on the current connection.
      /// </summary>
      public LoaderSettings LoaderSettings;
    /// <summary>
    /// Passed to the IPC constructor together with LoaderSettings. The constructor sets it to
    /// 60000.
    /// </summary>
    public int LaunchTimeout;
    private IPC m_ipc;
        /// <summary>
        /// Set to 0 in the constructor and never reassigned. The printer's own members are
        /// addressed as id 0, separate from the wrapper ids 1 to 26 used below.
        /// </summary>
        private int id;
        public Printer()
        {
            LoaderSettings = new LoaderSettings();
            LaunchTimeout = 60000;
            id = 0;
        }
        
        /// <summary>
        /// Disposes the connection first and then the printer monitor. Setting each field to null
        /// makes a second Dispose call skip both. None of the other cached wrappers are disposed.
        /// </summary>
        public void  Dispose()
        {
            if (m_ipc != null)
            {
                m_ipc.Dispose();
                m_ipc = null;
            }
            
            if (m_PrinterMonitor != null)
            {
                m_PrinterMonitor.Dispose();
                m_PrinterMonitor = null;
            }
        }
        public PrinterSetting PrinterSetting
        {
            get
            {
                // Object id 3. Reading this property creates the connection if it does not exist
                // yet, because c is evaluated to pass it to the constructor.
                if (m_PrinterSetting == null)
                    m_PrinterSetting = new PrinterSetting(c, 3);
                return m_PrinterSetting;
            }
        }
        public PrintJob PrintJob
        {
            get
            {
                // Object id 1. PrintJob derives its PDFSetting id from this value (65536 * 1 + 2).
                if (m_PrintJob == null)
                    m_PrintJob = new PrintJob(c, 1);
                return m_PrintJob;
            }
        }
        public ExcelPrintJob ExcelPrintJob
        {
            get
            {
                if (m_ExcelPrintJob == null)
                    m_ExcelPrintJob = new ExcelPrintJob(c, 9);
                return m_ExcelPrintJob;
            }
        }
        public GenericPrintJob GenericPrintJob
        {
            get
            {
                if (m_GenericPrintJob == null)
                    m_GenericPrintJob = new GenericPrintJob(c, 21);
                return m_GenericPrintJob;
            }
        }
        public IEPrintJob IEPrintJob
        {
            get
            {
                if (m_IEPrintJob == null)
                    m_IEPrintJob = new IEPrintJob(c, 16);
                return m_IEPrintJob;
            }
        }
        public PowerPointPrintJob PowerPointPrintJob
        {
            get
            {
                if (m_PowerPointPrintJob == null)
                    m_PowerPointPrintJob = new PowerPointPrintJob(c, 11);
                return m_PowerPointPrintJob;
            }
        }
        public VisioPrintJob VisioPrintJob
        {
            get
            {
                if (m_VisioPrintJob == null)
                    m_VisioPrintJob = new VisioPrintJob(c, 13);
                return m_VisioPrintJob;
            }
        }

        public WordPrintJob WordPrintJob
        {
            get
            {
                if (m_WordPrintJob == null)
                    m_WordPrintJob = new WordPrintJob(c, 6);
                return m_WordPrintJob;
            }
        }
        public PrintJobMonitor PrintJobMonitor
        {
            get
            {
                if (m_PrintJobMonitor == null)
                    m_PrintJobMonitor = new PrintJobMonitor(c, 26);
                return m_PrintJobMonitor;
            }
        }
        public PrinterMonitor PrinterMonitor
        {
            get
            {
                // Object id 25. This is the only wrapper that Dispose also disposes.
                if (m_PrinterMonitor == null)
                    m_PrinterMonitor = new PrinterMonitor(c, 25);
                return m_PrinterMonitor;
            }
        }
        public PublisherPrintJob PublisherPrintJob
        {
            get
            {
                if (m_PublisherPrintJob == null)
                    m_PublisherPrintJob = new PublisherPrintJob(c, 22);
                return m_PublisherPrintJob;
            }
        }
         public ImagePrintJob ImagePrintJob
        {
            get
            {
                if (m_ImagePrintJob == null)
                    m_ImagePrintJob = new ImagePrintJob(c, 24);
                return m_ImagePrintJob;
            }
        }

        /// <summary>
        /// This is member 21 of the printer itself (id 0), not a call on GenericPrintJob, even
        /// though that wrapper also uses the number 21. Object ids and member numbers are separate
        /// values sent side by side.
        /// </summary>
        public string GetFileExtensionOf(string FileName)
        {
          c.CallMethod(id, 21);
          c.Send(FileName);

          c.ExecuteRemote();
          // extracting result if any

          string result;
          c.Receive(out result);
          return result;
        }

        /// <summary>
        /// The reply is an int cast to prnPrintJobType without a range check, so an unknown code
        /// becomes an unnamed enum value.
        /// </summary>
        public prnPrintJobType GetPrintJobTypeOf(string FileName)
        {
          c.CallMethod(id, 22);
          c.Send(FileName);

          c.ExecuteRemote();
          // extracting result if any

          int result;
          c.Receive(out result);
          return (prnPrintJobType)result;
        }

        /// <summary>
        /// Member 23 works in both directions: the getter receives a string, and the setter sends
        /// one and reads nothing back.
        /// </summary>
        public string DefaultPrinter
        {
          get
          {
            c.GetProperty(id, 23);

            c.ExecuteRemote();
            string v;
            c.Receive(out v);
            return v;
          }
          set
          {
            c.SetProperty(id, 23);
            c.Send(value);

            c.ExecuteRemote();
          }
        }
        public IEExtendedPrintJob IEExtendedPrintJob
        {
            get
            {
                if (m_IEExtendedPrintJob == null)
                    m_IEExtendedPrintJob = new IEExtendedPrintJob(c, 18);
                return m_IEExtendedPrintJob;
            }
        }
        public WordPrintJobEx WordPrintJobEx
        {
            get
            {
                if (m_WordPrintJobEx == null)
                    m_WordPrintJobEx = new WordPrintJobEx(c, 7);
                return m_WordPrintJobEx;
            }
        }
        public OpenOfficePrintJob OpenOfficePrintJob
        {
            get
            {
                if (m_OpenOfficePrintJob == null)
                    m_OpenOfficePrintJob = new OpenOfficePrintJob(c, 15);
                return m_OpenOfficePrintJob;
            }
        }
        public OutlookPrintJob OutlookPrintJob
        {
            get
            {
                if (m_OutlookPrintJob == null)
                    m_OutlookPrintJob = new OutlookPrintJob(c, 5);
                return m_OutlookPrintJob;
            }
        }
        public ExcelPrintJobEx ExcelPrintJobEx
        {
            get
            {
                if (m_ExcelPrintJobEx == null)
                    m_ExcelPrintJobEx = new ExcelPrintJobEx(c, 10);
                return m_ExcelPrintJobEx;
            }
        }
        public PowerPointPrintJobEx PowerPointPrintJobEx
        {
            get
            {
                if (m_PowerPointPrintJobEx == null)
                    m_PowerPointPrintJobEx = new PowerPointPrintJobEx(c, 12);
                return m_PowerPointPrintJobEx;
            }
        }
        public PublisherPrintJobEx PublisherPrintJobEx
        {
            get
            {
                if (m_PublisherPrintJobEx == null)
                    m_PublisherPrintJobEx = new PublisherPrintJobEx(c, 23);
                return m_PublisherPrintJobEx;
            }
        }
        public VisioPrintJobEx VisioPrintJobEx
        {
            get
            {
                if (m_VisioPrintJobEx == null)
                    m_VisioPrintJobEx = new VisioPrintJobEx(c, 14);
                return m_VisioPrintJobEx;
            }
        }
        public HTMLPrintJob HTMLPrintJob
        {
            get
            {
                if (m_HTMLPrintJob == null)
                    m_HTMLPrintJob = new HTMLPrintJob(c, 20);
                return m_HTMLPrintJob;
            }
        }

        // creates the connection to the conversion process on first use
        private IPC c
        {
            get
            {
                // Only this getter creates the IPC, using the LaunchTimeout and LoaderSettings
                // values current at that moment. Every wrapper gets the result of this getter.
                if (m_ipc == null)
                    m_ipc = new IPC(LaunchTimeout, LoaderSettings);
                return m_ipc;
            }
        }

        /// <summary>
        /// Member 1 on id 0 sends the string and receives no reply. It does not clash with
        /// PrintJob's member 1, because the ids differ.
        /// </summary>
        public void  Initialize(string Init)
        {
            c.CallMethod(id, 1);
            c.Send(Init);

            c.ExecuteRemote();
        }
        /// <summary>
        /// Write-only: the key is sent and nothing is received.
        /// </summary>
        public string LicenseKey { set {

            c.SetProperty(id, 2);
            c.Send(value);

            c.ExecuteRemote();
        } }
        /// <summary>
        /// Each read is a full remote round trip, so reading the major and minor numbers costs two
        /// requests.
        /// </summary>
        public int LibraryVersionMajor { get
            {
                c.GetProperty(id, 3);
                
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return v;
        } }
        public int LibraryVersionMinor { get
            {
                c.GetProperty(id, 4);
                
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return v;
        } }
        /// <summary>
        /// The received int is cast to prnUserGroup without a range check, the same way as the
        /// other enum getters.
        /// </summary>
        public prnUserGroup UserGroup { get
            {
                c.GetProperty(id, 5);
                
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return (prnUserGroup)v;
        } }
        public string UserName { get
            {
                c.GetProperty(id, 6);
                
                c.ExecuteRemote();
                string v;
                c.Receive(out v);
                return v;
        } }
        public string ExeName { get
            {
                c.GetProperty(id, 7);
                
                c.ExecuteRemote();
                string v;
                c.Receive(out v);
                return v;
        } }
        public string TempPath { get
            {
                c.GetProperty(id, 8);
                
                c.ExecuteRemote();
                string v;
                c.Receive(out v);
                return v;
        } }
    }
}
