/*
 * Exception that carries a prnResult code next to its message, so callers can branch on ErrorCode
 * instead of parsing text. The code is fixed at construction and ErrorCode is read-only.
 */
using System;
using System.Runtime.Serialization.Formatters.Binary;
using System.ServiceProcess;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Security;

namespace TORMENEX.easyPDF.Printer
{
    #region PrinterException Class
    public class PrinterException : System.Exception
    {
        // Internal Variables.
        prnResult errorCode;

        #region Constructors
        /// <summary>
        /// Keeps the base exception's default message and marks the cause as PRN_R_UNKNOWN.
        /// </summary>
        public PrinterException()
        {
            errorCode = prnResult.PRN_R_UNKNOWN;
        }
        public PrinterException(string message, prnResult a_errorCode)
            : base(message) {
                errorCode = a_errorCode;
        }
        #endregion

        #region Public Properties
        public prnResult ErrorCode
        {
            get
            {
                return errorCode;
            }
        }
        #endregion
    }
    #endregion
}
