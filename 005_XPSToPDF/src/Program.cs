using System;
using System.IO;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows.Xps;
using System.Diagnostics;

namespace XPSToPDF
{
    class Program
    {
        /// <summary>
        /// Invalid argument. publicly-defined constant
        /// </summary>
        static readonly int E_INVALIDARG = unchecked((int)0x80070057);

        /// <summary>
        /// Prints a Xps Document to a specified printer
        /// </summary>
        /// <param name="args">string[]{“/i”, “input.xps”, “/p”, “printerLocation”}</param>
        /// <returns>0 = OK. -1 = Error. -2 = The string is not recognized as a valid PrintQueue</returns>
        [STAThread]
        static int Main(string[] args)
        {
            string sPrintLocation = "";
            string sInputfile = "";
            //check command line arguments
            if (args.Length != 4)
                return -1;
            // Arguments are read as flag/value pairs, so with exactly four entries args[i + 1]
            // never goes out of range; an unknown flag is skipped and leaves its field empty.
            for (int i = 0; i < args.Length; i = i + 2)
            {
                if (args[i].Equals("/i"))
                {
                    sInputfile = args[i + 1];
                }
                else if (args[i].Equals("/p"))
                {
                    sPrintLocation = args[i + 1];
                }
            }
            int iResult = 0;
            //do all the work
            try
            {
                iResult = printXPS(sInputfile, sPrintLocation);
            }
            catch (System.Exception)
            {
                iResult = -1;
            }
            //send back errorlevel
            return iResult;
        }

        /// <summary>
        /// Gets the named print queue from the LocalPrintServer, checks that it is valid by reading its
        /// UserPrintTicket, then adds a print job for the XPS file with the AddJob method.
        /// </summary>
        /// <param name="inputFile">XPS Source file</param>
        /// <param name="printerName">the Printer we want to use</param>
        /// <returns>0 = OK. -2 = The string is not recognized as a valid PrintQueue</returns>
        static int printXPS(string inputFile, string printerName)
        {
            FileInfo fInfoInput = new FileInfo(inputFile);
            LocalPrintServer localPrintServer = new LocalPrintServer();
            // Creating a PrintQueue
            PrintQueue myPrintQueue = localPrintServer.GetPrintQueue(printerName);
            try
            {
                // Reading UserPrintTicket is only a probe: it throws PrintQueueException when the
                // queue cannot be used, and the ticket itself is never read again.
                PrintTicket printTicket = myPrintQueue.UserPrintTicket;
            }
            catch (PrintQueueException pqe)
            {
                int hResult = Marshal.GetHRForException(pqe);
                Trace.WriteLine("Printer: " + pqe.PrinterName);
                Trace.WriteLine("HResult: " + hResult + " (0x" + hResult.ToString("x") + ")");
                Trace.WriteLine(pqe.GetType().FullName + ": " + pqe.Message);
                // E_INVALIDARG (0x80070057) is the HRESULT used to report a name that is not a
                // valid queue, so it maps to exit code -2; any other failure is rethrown and Main
                // turns it into -1.
                if (hResult == E_INVALIDARG)
                {
                    return -2;
                }
                throw;
            }
            // The job is named after the file name without its directory, and the final false
            // submits the file without the fast-copy path.
            myPrintQueue.AddJob(fInfoInput.Name, inputFile, false);
            return 0;
        }
    }
}
