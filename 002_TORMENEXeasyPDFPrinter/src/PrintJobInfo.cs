/*
 * Describes one print job: the process and job ids, paper size, process name and PDF UI settings.
 * Every one of these can be read publicly but set only from inside the assembly through the
 * internal fields. OutputFileName is the only member that outside callers may write.
 * PrintJobInfoPDFSetting holds three writable flags that control whether alerts, the file dialog
 * and the properties dialog are shown.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;

namespace TORMENEX.easyPDF.Printer
{
    public class PrintJobInfoPDFSetting
    {
        // PDF Settings.
        public bool UiAlerts;
        public bool UiFileDialog;
        public bool UiPropertiesDialog;
    }
    public class PrintJobInfo
    {
        // Internal Variables.
        internal int processID;
        internal int jobID;

        internal double paperWidth;
        internal double paperHeight;
        internal string processName;
        /// <summary>
        /// Returned as is by PDFSetting, so it stays null until assembly code assigns an instance.
        /// </summary>
        internal PrintJobInfoPDFSetting pdfSetting;

        // Public Variables.
        public string OutputFileName;

        #region Public Properties
        public int ProcessID
        {
            get
            {
                return processID;
            }
        }
        public int JobID
        {
            get
            {
                return jobID;
            }
        }
        public double PaperWidth
        {
            get
            {
                return paperWidth;
            }
        }
        public double PaperHeight
        {
            get
            {
                return paperHeight;
            }
        }
        public string ProcessName
        {
            get
            {
                return processName;
            }
        }
        public PrintJobInfoPDFSetting PDFSetting
        {
            get
            {
                return pdfSetting;
            }
        }
        #endregion
    }
}
