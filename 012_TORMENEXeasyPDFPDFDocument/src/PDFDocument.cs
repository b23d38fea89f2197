using System;

namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Base class for all PDF Document objects and methods
    /// </summary>
    public sealed class PDFDocument : IDisposable
    {
        FormFields m_FormFields;
        IPC m_ipc;

        /// <summary>
        /// Additional settings of easyPDF SDK Loader.
        /// </summary>
        public LoaderSettings LoaderSettings;
        /// <summary>
        /// Timeout in milliseconds for easyPDF SDK to be ready for action.
        /// Throws timeout exceptions if it does not start in time.
        /// </summary>
        public int LaunchTimeout;

        /// <summary>
        /// Constructor of PDFDocument
        /// </summary>
        public PDFDocument()
        {
            this.LoaderSettings = new LoaderSettings();
            // 60000 ms is the default; change it before the first remote call, because the helper
            // launches only once.
            this.LaunchTimeout = 60000;
        }

        /// <summary>
        /// Destructor of PDFDocument
        /// </summary>
        public void Dispose()
        {
            if (m_ipc != null)
            {
                // Only the pipe is closed and no quit message is sent; a later call on this object
                // would launch a new helper, which would not have the earlier document open.
                m_ipc.Dispose();
                m_ipc = null;
            }
        }

        /// <summary>
        /// Sets an end user's new license number while using this product for the very first time
        /// </summary>
        /// <param name="value">License string obtained from TORMENEX EasyPDF's sales representative</param>
        public string LicenseKey
        {
            set
            {
                // Interface 0 is the document itself; write-only, because the helper echoes
                // nothing back.
                c.SetProperty(0, 1);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Initializes the API with the initialization string info.
        /// </summary>
        /// <param name="Init">Initialization string</param>
        public void Initialize(string Init)
        {
            c.CallMethod(0, 2);
            c.Send(Init);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Returns the major version number of the library
        /// </summary>
        public int LibraryVersionMajor
        {
            get
            {
                c.GetProperty(0, 3);
                c.ExecuteRemote();

                int result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Returns the minor version number of the library
        /// </summary>
        public int LibraryVersionMinor
        {
            get
            {
                c.GetProperty(0, 4);
                c.ExecuteRemote();

                int result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Opens a file for read access
        /// </summary>
        /// <param name="FileName">File name to open</param>
        public void Open(string FileName)
        {
            c.CallMethod(0, 5);
            c.Send(FileName);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Closes the opened document opened by Open method
        /// </summary>
        /// <param name="Save">whether to save document before closing.</param>
        public void Close(bool Save)
        {
            c.CallMethod(0, 6);
            // Sent as one byte; after the close, field ids taken earlier should not be reused.
            c.Send(Save);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Saves the opened document to the specified file while keep the current opened instance of the file.
        /// </summary>
        /// <param name="FileName">File name to save the current opened document as.</param>
        public void SaveAs(string FileName)
        {
            c.CallMethod(0, 7);
            c.Send(FileName);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Gets file name of the opened document
        /// </summary>
        public string FileName
        {
            get
            {
                c.GetProperty(0, 8);
                c.ExecuteRemote();

                string result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets dirty (modified) flag of the opened document
        /// </summary>
        public bool Modified
        {
            get
            {
                c.GetProperty(0, 9);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets FormFields collections of the opened document
        /// </summary>
        public FormFields FormFields {
            get
            {
                if (m_FormFields == null)
                {
                    // Cached after the first access; reading this property forces the helper to
                    // launch if it has not yet.
                    m_FormFields = new FormFields(c);
                }
                return m_FormFields;
            }
        }


        /// <summary>
        /// IPC object of current PDFDocument for intenal use only
        /// </summary>
        IPC c
        {
            get
            {
                if (m_ipc == null) {
                    // Lazy launch: the first remote call spawns the helper and can block for up to
                    // LaunchTimeout, and LoaderSettings changes made after this point have no
                    // effect.
                    m_ipc = new IPC(LaunchTimeout, this.LoaderSettings);
                }
                return m_ipc;
            }
        }

    }
}
