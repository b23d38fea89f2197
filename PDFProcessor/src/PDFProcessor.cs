using System;

namespace TORMENEX.easyPDF.PDFProcessor
{
    /// <summary>
    /// Entry point of the processor: opens a PDF for processing through the engine's processor helper.
    /// </summary>
    public sealed class PDFProcessor
    {
        IPC m_ipc;

        /// <summary>
        /// Timeout in milliseconds for easyPDF SDK to be ready for action.
        /// </summary>
        public int LaunchTimeout;

        /// <summary>
        /// Start the helper through the easyPDF SDK Loader instead of launching it directly.
        /// </summary>
        public bool ForceUseLoader;

        /// <summary>
        /// Constructor of PDFProcessor
        /// </summary>
        public PDFProcessor()
        {
            this.LaunchTimeout = 60000;
        }

        /// <summary>
        /// Sets an end user's license number
        /// </summary>
        public string LicenseKey
        {
            set
            {
                c.SetProperty(0, 1);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Tells whether a PDF file is encrypted
        /// </summary>
        public bool IsEncrypted(string fileName)
        {
            c.CallMethod(0, 2);
            c.Send(fileName);
            c.ExecuteRemote();

            bool result;
            c.Receive(out result);
            return result;
        }

        /// <summary>
        /// Opens a PDF for processing; the handle's Close methods write the output file.
        /// </summary>
        public PDFProcessorHandle OpenFile(string inputFileName, string outputFileName, string password)
        {
            c.CallMethod(0, 3);
            c.Send(inputFileName);
            c.Send(outputFileName);
            c.Send(password);
            c.ExecuteRemote();
            return new PDFProcessorHandle(this);
        }

        /// <summary>
        /// Ends the helper session; the next call launches a new helper.
        /// </summary>
        internal void Release()
        {
            if (m_ipc != null)
            {
                m_ipc.Dispose();
                m_ipc = null;
            }
        }

        internal IPC c
        {
            get
            {
                if (m_ipc == null)
                    m_ipc = new IPC(LaunchTimeout, ForceUseLoader);
                return m_ipc;
            }
        }
    }
}
