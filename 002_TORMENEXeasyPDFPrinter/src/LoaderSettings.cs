/*
 * Plain holder for how a printer's loader is used and which account it runs under. Every field
 * starts as false or null. PrinterImpersonator and PrinterLoader fill it in through a Printer's
 * LoaderSettings.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;

namespace TORMENEX.easyPDF.Printer
{
    public class LoaderSettings
    {
        public bool ForceUseLoader;
        public bool AutoStartLoader;
        /// <summary>
        /// PrinterImpersonator fills only one of SecurePassword or Password, choosing
        /// SecurePassword whenever it is non-null.
        /// </summary>
        public string UserName;
        public SecureString SecurePassword;
        public string Password;

        public LoaderSettings()
        {
            ForceUseLoader = false;
            AutoStartLoader = false;
            UserName = null;
            SecurePassword = null;
            Password = null;
        }
    }
}
