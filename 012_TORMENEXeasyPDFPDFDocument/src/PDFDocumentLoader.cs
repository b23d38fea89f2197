namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Class for PDFDocument objects to re-use easyPDF SDK running environment across processes.
    /// Such as launching new instances without having to wait for easyPDF SDK to be ready.
    /// Running in Loader mode makes it slightly slower in most functionalities compared to running without Loader.
    /// especially when bursting many documents.
    /// 
    /// AutoStartLoader option is not supported currently
    /// </summary>
    public class PDFDocumentLoader
    {
        private bool forceUseLoader;

        /// <summary>
        /// Constructor of PDFDocumentImpersonator
        /// </summary>
        public PDFDocumentLoader()
        {
            forceUseLoader = false;
        }

        /// <summary>
        /// Constructor of PDFDocumentImpersonator
        /// </summary>
        /// <param name="forceUseLoader">Force use/start easyPDF Loader if set to true. Otherwise, check if easyPDF Loader is running already first.</param>
        public PDFDocumentLoader(bool forceUseLoader)
        {
            this.forceUseLoader = forceUseLoader;
        }

        /// <summary>
        /// Constructor of PDFDocumentImpersonator
        /// </summary>
        /// <param name="forceUseLoader">Force use easyPDF Loader if set to true. Otherwise, check if easyPDF Loader is running already first.</param>
        /// <param name="autoStartLoader">Auto start easyPDF Loader if easyPDF Loader has stopped</param>
        public PDFDocumentLoader(bool forceUseLoader, bool autoStartLoader)
        {
            // autoStartLoader is accepted only for signature compatibility and is dropped;
            // LaunchPDFDocument always writes false.
            this.forceUseLoader = forceUseLoader;
            //autoStartLoader is not supported
        }

        /// <summary>
        /// Launch a new instance of easyPDF SDK with easyPDF SDK Loader
        /// </summary>
        /// <param name="timeout">timeout (in milliseconds) to wait for easyPDF SDK to be ready.  Throws timeout exception if it does not start in time.</param>
        /// <returns>A PDFDocument object</returns>
        public PDFDocument LaunchPDFDocument(int timeout)
        {
            PDFDocument doc = new PDFDocument();

            // IPC goes through the loader pipe only when this is true and no full credentials are
            // set; if it is false, the helper is started directly.
            doc.LoaderSettings.ForceUseLoader = forceUseLoader;
            doc.LoaderSettings.AutoStartLoader = false;

            // Creation is lazy: no connection happens until the first property or method call on
            // the returned document.
            doc.LaunchTimeout = timeout;

            return doc;
        }

        /// <summary>
        /// Launch a new instance of easyPDF SDK with easyPDF SDK Loader with 60 seconds launch delay
        /// </summary>
        /// <returns>A PDFDocument object</returns>
        public PDFDocument LaunchPDFDocument()
        {
            // Same 60000 ms default that PDFDocument uses.
            return LaunchPDFDocument(60000);
        }
    }

}
