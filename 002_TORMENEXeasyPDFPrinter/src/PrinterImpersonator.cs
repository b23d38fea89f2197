/*
 * Keeps a user name and one form of password, then gives them to each new Printer it creates. Each
 * LaunchPrinter call builds a new Printer, copies the credentials into its LoaderSettings and sets
 * LaunchTimeout. The caller gets that Printer back, and no printer is stored here.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;

namespace TORMENEX.easyPDF.Printer
{
    #region Printer Impersonator
    public class PrinterImpersonator
    {
        // Internal Variables.
        string userName;
        string password;
        SecureString securePassword;

        #region Constructors
        /// <summary>
        /// Clears securePassword so that LaunchPrinter falls back to the plain password.
        /// </summary>
        public PrinterImpersonator(string userName, string password)
        {
            this.userName = userName;
            this.password = password;
            this.securePassword = null;
        }
        /// <summary>
        /// Passing a null SecureString leads LaunchPrinter to copy the plain password instead,
        /// which this constructor leaves null.
        /// </summary>
        public PrinterImpersonator(string userName, SecureString securePassword)
        {
            this.userName = userName;
            this.securePassword = securePassword;
            this.password = null;
        }
        #endregion

        #region Print Functions
        public Printer LaunchPrinter(int timeout)
        {
            Printer printer = new Printer();
            printer.LoaderSettings.UserName = userName;
            // Only one password reaches the printer: the secure one wins, and the other
            // LoaderSettings field keeps whatever value the new Printer gave it.
            if (securePassword != null)
            {
                printer.LoaderSettings.SecurePassword = securePassword;
            }
            else
            {
                printer.LoaderSettings.Password = password;
            }
            printer.LaunchTimeout = timeout;
            return printer;
        }
        /// <summary>
        /// Calls the overload above with a timeout of 60000.
        /// </summary>
        public Printer LaunchPrinter()
        {
            return LaunchPrinter(60000);
        }
        #endregion
    }
    #endregion
}
