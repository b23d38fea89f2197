using System;

namespace TORMENEX.easyPDF.PDFProcessor
{
    /// <summary>
    /// Exception thrown by class <see cref="TORMENEX.easyPDF.PDFProcessor.PDFProcessor"/> and its handles
    /// </summary>
    public class PDFProcessorException : Exception
    {
        prcResult errorCode;

        /// <summary>
        /// Exception constructor
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="a_errorCode">Specific error code</param>
        public PDFProcessorException(string message, prcResult a_errorCode) : base(message)
        {
            errorCode = a_errorCode;
        }
        /// <summary>
        /// Obtain error code of this PDFProcessorException
        /// </summary>
        public prcResult ErrorCode {
            get { return errorCode; }
        }
    }
}
