using System;

namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Exception thrown by class <see cref="TORMENEX.easyPDF.PDFDocument.PDFDocument"/>
    /// </summary>
    public class PDFDocumentException : Exception
    {
        /// <summary>
        /// Stays DOC_R_UNKNOWN when the parameterless constructor is used, so ErrorCode always
        /// holds a defined value.
        /// </summary>
        docResult errorCode;

        /// <summary>
        /// Exception constructor
        /// </summary>
        public PDFDocumentException()
        {
            errorCode = docResult.DOC_R_UNKNOWN;
        }
        /// <summary>
        /// Exception constructor
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="a_errorCode">Specific error code</param>
        public PDFDocumentException(string message, docResult a_errorCode) : base(message)
        {
            // Carries the helper's result code (or a client-side code such as DOC_R_INTERNAL) so
            // callers can branch without parsing the message.
            errorCode = a_errorCode;
        }
        /// <summary>
        /// Obtain error code of this PDFDocumentException
        /// </summary>
        public docResult ErrorCode {
            get { return errorCode; }
        }
    }

}
