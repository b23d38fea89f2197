/*
 * Creates Printer objects whose LoaderSettings carry the stored ForceUseLoader flag. Each
 * LaunchPrinter call builds a new Printer, copies the flag, sets AutoStartLoader to false and
 * applies the timeout. The Printer is returned to the caller and nothing is kept here. Unlike
 * PrinterImpersonator, this class sets no credentials.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;

namespace TORMENEX.easyPDF.Printer
{
    #region Printer Loader
    public class PrinterLoader
    {
        // Internal Variables.
        bool forceUseLoader;

        #region Constructors
        public PrinterLoader()
        {
            forceUseLoader = false;
        }
        public PrinterLoader(bool forceUseLoader)
        {
            this.forceUseLoader = forceUseLoader;
        }
        public PrinterLoader(bool forceUseLoader, bool autoStartLoader)
        {
            this.forceUseLoader = forceUseLoader;
        }
        #endregion

        #region Print Functions
        public Printer LaunchPrinter(int timeout)
        {
            Printer printer = new Printer();
            printer.LoaderSettings.ForceUseLoader = forceUseLoader;
            // Set to false for every printer made here, whichever constructor was used.
            printer.LoaderSettings.AutoStartLoader = false;
            printer.LaunchTimeout = timeout;
            return printer;
        }
        /// <summary>
        /// Calls the overload above with a timeout of 60000, the same default PrinterImpersonator
        /// uses.
        /// </summary>
        public Printer LaunchPrinter()
        {
            return LaunchPrinter(60000);
        }
        #endregion
    }
    #endregion
}
