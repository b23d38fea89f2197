using System.Security;

namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Loader option for <see cref="TORMENEX.easyPDF.PDFDocument.PDFDocument"/>
    /// </summary>
    public class LoaderSettings
    {
        /// <summary>
        /// Force re-use easyPDF SDK Loader across process.
        /// </summary>
        public bool ForceUseLoader;

        /// <summary>
        /// Automatically re-launch easyPDF SDK Loader if it has stopped.  Not supported in this release.
        /// </summary>
        public bool AutoStartLoader;

        /// <summary>
        /// User name to impersonate inside easyPDF SDK Loader
        /// </summary>
        public string UserName;

        /// <summary>
        /// Secure string Password of user to impersonate inside easyPDF SDK Loader
        /// </summary>
        public SecureString SecurePassword;

        /// <summary>
        /// Password of user to impersonate inside easyPDF SDK Loader.  Only used if SecurePassword is null.
        /// </summary>
        public string Password;
    }

}
