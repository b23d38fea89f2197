using System.Security;

namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Class to instantiate <see cref="TORMENEX.easyPDF.PDFDocument.PDFDocument"/> class with user impersonation.
    /// Impersonation allows easyPDF SDK to access network resources.
    /// </summary>
    public class PDFDocumentImpersonator
    {
        private string userName;
        private string password;
        private SecureString securePassword;

        /// <summary>
        /// Constructor of PDFDocumentImpersonator
        /// </summary>
        /// <param name="userName">User name of user to impersonate with</param>
        /// <param name="password">Password of user</param>
        public PDFDocumentImpersonator(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
            this.securePassword = null;
        }

        /// <summary>
        /// Constructor of PDFDocumentImpersonator
        /// </summary>
        /// <param name="userName">User name of user to impersonate with</param>
        /// <param name="securePassword">SecureString password of user</param>
        public PDFDocumentImpersonator(string userName, SecureString securePassword)
        {
            this.userName = userName;
            this.securePassword = securePassword;
            this.password = null;
        }

        /// <summary>
        /// Launch a new instance of easyPDF SDK while impersonate as a given user
        /// </summary>
        /// <param name="timeout">timeout (in milliseconds) to wait for easyPDF SDK to be ready.  Throws timeout exception if it does not start in time.</param>
        /// <returns>A PDFDocument object</returns>
        public PDFDocument LaunchPDFDocument(int timeout)
        {
            PDFDocument doc = new PDFDocument();

            // The user name and one password form are set, and ForceUseLoader is enabled so IPC
            // launches through the loader and these credentials are used for the launch.
            doc.LoaderSettings.ForceUseLoader = true;
            doc.LoaderSettings.UserName = userName;
            // A non-null SecureString takes priority, matching IPC, which reads Password only when
            // SecurePassword is null.
            if (securePassword != null)
            {
                doc.LoaderSettings.SecurePassword = securePassword;
            }
            else
            {
                doc.LoaderSettings.Password = password;
            }

            // Nothing starts here; the helper launches on the first remote call, and this timeout
            // bounds that lazy launch.
            doc.LaunchTimeout = timeout;

            return doc;
        }

        /// <summary>
        /// Launch a new instance of easyPDF SDK while impersonate as a given user with 60 seconds launch delay
        /// </summary>
        /// <returns>A PDFDocument object</returns>
        public PDFDocument LaunchPDFDocument()
        {
            // 60000 ms equals 60 seconds, the same as the PDFDocument constructor's default.
            return LaunchPDFDocument(60000);
        }
    }

}
