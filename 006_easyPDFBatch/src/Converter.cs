/*
 * Converts single documents to PDF through the imported printer library and then moves each source
 * file aside. The constructor stores the AppData and saves printer-wide layout and IE settings
 * once. Each ConvertOneDoc call then creates a fresh Printer, picks a Word, Excel, IE or generic
 * print job by file type, applies per-job PDF settings from the same AppData and prints. Failures
 * become message strings rather than exceptions and are reported, like successes, through OnLog.
 * Page-start callbacks from the library are relayed to OnPageProgress, so a subscriber can cancel
 * mid-document.
 */
using System;
using System.IO;
using TORMENEX.easyPDF.Printer;

namespace easyPDF_Batch
{
    //****************************************************************************
    // Converter class
    //****************************************************************************
    public class Converter
    {
        /// <summary>
        /// Settings source used once by the constructor for printer-wide settings, and again by
        /// every PrintOut call for per-job PDF settings.
        /// </summary>
        private AppData appData;

        // delegates
        public delegate void LogDelegate(string filename, string message);
        /// <summary>
        /// Subscribers set BoolObj.value to true to request cancellation. A reference object is
        /// passed so that the handler's answer is visible to the caller after invocation.
        /// </summary>
        public delegate void PagesProgressDelegate(int pageIndex, BoolObj isCanceled);

        // running events
        public event PagesProgressDelegate OnPageProgress;
        public event LogDelegate OnLog;
        
        //**************************************************
        // constructor
        //**************************************************
        public Converter(AppData a_appData)
        {
            appData = a_appData;
            // Runs once per Converter. Any failure inside is swallowed, so construction succeeds
            // even when the printer settings could not be saved.
            SetPrinterSettings(appData);
        }

        //**************************************************
        // conversion routines
        //**************************************************
        public bool ConvertOneDoc(string inputPathname, string outputPathname)
        {
            // PrinterPageStart is passed as the page-start callback so this instance's
            // OnPageProgress subscribers can cancel. PrintOut returns null on success or an error
            // message on failure.
            string errorMsg = Converter.PrintOut(appData, inputPathname, outputPathname, this.PrinterPageStart);
            if (errorMsg != null)
            {
                if (OnLog != null)
                    OnLog(inputPathname, errorMsg);
            }
            else
            {
                if (OnLog != null)
                    OnLog(inputPathname, "Success");
            }
            // Watcher uses this result to choose between the archive folder and the error folder.
            return (errorMsg == null);
        }

        /// <summary>
        /// Deletes any file already at archivePathname, then moves the input there. Both steps
        /// report failures only through OnLog and never throw to the caller.
        /// </summary>
        public void ArchiveOneDoc(string inputPathname, string archivePathname, string archiveFolder)
        {
            // If archive file already exists, delete it
            try
            {
                // Errors in this delete step are ignored. If the file is still there afterwards,
                // the following File.Move throws and is logged as an archiving error.
                if (File.Exists(archivePathname))
                {
                    // Reset attributes in case it was read-only
                    File.SetAttributes(archivePathname, FileAttributes.Archive);
                    File.Delete(archivePathname);
                }
            }
            catch { }
            // Move input file to archive folder
            try
            {
                // A null, empty or missing folder is turned into an exception so it takes the same
                // catch-and-log path as a failed move. In that case the input file stays where it
                // was.
                if (archiveFolder == null || archiveFolder == "" || !Directory.Exists(archiveFolder))
                    throw new DirectoryNotFoundException();
                File.Move(inputPathname, archivePathname);
            }
            catch
            {
                if (OnLog != null)
                    OnLog(inputPathname, "Error archiving file");
            }
        }

        // printer (converter) events
        private prnMonitorResponse PrinterPageStart(int uID, int pageNumber)
        {
            // Without subscribers, conversion always continues. Each page event gets a fresh
            // BoolObj, so a cancel answer applies only to the event in which it was given.
            if (OnPageProgress != null)
            {
                BoolObj isCanceled = new BoolObj();
                OnPageProgress(pageNumber, isCanceled);
                return isCanceled.value ? prnMonitorResponse.PRN_MON_CANCEL_CONVERSION : prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
            }
            return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
        }

        //**************************************************
        // helper functions
        //**************************************************
        public class BoolObj { public bool value; }
        
        /// <summary>
        /// Maps a library exception to user text. License expiry gets a fixed message; a failed
        /// conversion with a known job gets the job's own result message; anything else falls back
        /// to the exception's Message. printJob is null when the exception came before a job object
        /// was obtained.
        /// </summary>
        private static string GetErrorMessage(PrinterException ex, PrintJob printJob)
        {
            // ErrorCode and the enum value are both converted to Int32 before comparing.
            if (Convert.ToInt32(ex.ErrorCode) == Convert.ToInt32(prnResult.PRN_R_LICENSE_EXPIRED))
                return "Your license has expired. Visit http://www.vendor.example/sdk/faqs/requesting-trial-extension.htm to request a trial extension.";
            else if (Convert.ToInt32(ex.ErrorCode) == Convert.ToInt32(prnResult.PRN_R_CONVERSION_FAILED) && printJob != null)
            {
                prnConversionResult result = printJob.ConversionResult;
                // Printer and printer-install failures carry their detail in
                // PrinterResultMessage; every other result uses ConversionResultMessage.
                return result == prnConversionResult.PRN_CR_CONVERSION_PRINT || result == prnConversionResult.PRN_CR_SET_PRINTER ? printJob.PrinterResultMessage : printJob.ConversionResultMessage;
            }
            return ex.Message;
        }

        /// <summary>
        /// Creates a temporary Printer only to write layout and IE settings with Save(). The
        /// Printer object itself is discarded when the method returns.
        /// </summary>
        private static void SetPrinterSettings(AppData appData)
        {
            try
            {
                Printer printer = new Printer();
                printer.PrinterSetting.LayoutPaperSize = appData.Printer.PaperSizeCode;
                printer.PrinterSetting.LayoutPaperOrientation = appData.Printer.PaperPortrait ? prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT : prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE;
                // Resolution, scaling and color type are fixed. Only paper size, orientation and
                // the two HTML options come from AppData.
                printer.PrinterSetting.LayoutGraphicResolution = 600;
                printer.PrinterSetting.LayoutScaling = 100;
                printer.PrinterSetting.LayoutPrintColorType = prnPrintColorType.PRN_PRINT_COLOR_COLOR;
                printer.PrinterSetting.Save();

                IESetting ieSetting = printer.IEPrintJob.IESetting;
                ieSetting.PrintBGColor = appData.Printer.HtmlBackground;
                ieSetting.ShrinkToFit = appData.Printer.HtmlFit;
                // Script debugging and per-error dialogs are switched off, so HTML errors do not
                // open dialogs during an unattended batch.
                ieSetting.DisableScriptDebugger = true;
                ieSetting.DisplayErrorDialogOnEveryError = false;
                ieSetting.Save();
            }
            catch { }
        }

        /// <summary>
        /// Copies per-job output options from AppData into the given job's PDFSetting. It is called
        /// once for every conversion, whichever job type was chosen.
        /// </summary>
        private static void SetPDFSettings(PDFSetting settings, AppData appData)
        {
            settings.FontEmbedding = prnFontEmbedding.PRN_FONT_EMBED_FULLSET;
            settings.FontEmbedAsType0 = true;
            settings.ImageCompression = prnImageCompression.PRN_IMAGE_COMPRESS_JPEG;
            // Downsizing is enabled only below 600. For example, ImageResolution 300 enables
            // downsizing to 300, while 600 or higher turns downsizing off; the resolution value is
            // still written either way.
            settings.ImageDownsizing = appData.Printer.ImageResolution < 600;
            settings.ImageDownsizeResolution = appData.Printer.ImageResolution;
            settings.ImageQuality = appData.Printer.ImageQuality;
            settings.MetaData = true;
            settings.MetaDataCreator = "easyPDF Batch 8";
            settings.MetaDataTitle = appData.Printer.Title;
            settings.MetaDataAuthor = appData.Printer.Author;
            settings.MetaDataSubject = appData.Printer.Subject;
            settings.MetaDataKeywords = appData.Printer.Keywords;
            // Encryption is enabled when either password has characters. The permission fields
            // below are assigned only in that case.
            bool security = (appData.Printer.OpenPassword.Length > 0 || appData.Printer.OwnerPassword.Length > 0);
            settings.Security = security;
            if (security)
            {
                settings.SecurityEncryption = prnSecEncryption.PRN_SEC_ENCRYPT_128BITS;
                settings.SecurityUserPassword = appData.Printer.OpenPassword;
                settings.SecurityOwnerPassword = appData.Printer.OwnerPassword;
                // Each permission maps from a small integer, where higher means more rights.
                // PermPrint 2 gives full printing, 1 gives low-resolution printing, and any other
                // value gives none. PermExtract follows the same pattern with accessibility as its
                // middle level.
                if (appData.Printer.PermPrint == 2)
                    settings.SecurityPrinting = prnSecPrintingPerm.PRN_SEC_PRINT_PERM_FULL;
                else if (appData.Printer.PermPrint == 1)
                    settings.SecurityPrinting = prnSecPrintingPerm.PRN_SEC_PRINT_PERM_LOWRES;
                else
                    settings.SecurityPrinting = prnSecPrintingPerm.PRN_SEC_PRINT_PERM_NONE;
                if (appData.Printer.PermExtract == 2)
                    settings.SecurityExtraction = prnSecExtractionPerm.PRN_SEC_EXTR_PERM_FULL;
                else if (appData.Printer.PermExtract == 1)
                    settings.SecurityExtraction = prnSecExtractionPerm.PRN_SEC_EXTR_PERM_ACCESSIBILITY;
                else
                    settings.SecurityExtraction = prnSecExtractionPerm.PRN_SEC_EXTR_PERM_NONE;
                // PermModify sets two permissions together. 4 allows full annotation and
                // modification; 3 allows full annotation only; 2 allows form filling only; 1
                // allows page assembly only; any other value allows neither.
                if (appData.Printer.PermModify == 4) {
                    settings.SecurityAnnotation = prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FULL;
                    settings.SecurityModification = prnSecModificationPerm.PRN_SEC_MODIFY_PERM_FULL;
                } else if (appData.Printer.PermModify == 3) {
                    settings.SecurityAnnotation = prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FULL;
                    settings.SecurityModification = prnSecModificationPerm.PRN_SEC_MODIFY_PERM_NONE;
                } else if (appData.Printer.PermModify == 2) {
                    settings.SecurityAnnotation = prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FORM;
                    settings.SecurityModification = prnSecModificationPerm.PRN_SEC_MODIFY_PERM_NONE;
                } else if (appData.Printer.PermModify == 1) {
                    settings.SecurityAnnotation = prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_NONE;
                    settings.SecurityModification = prnSecModificationPerm.PRN_SEC_MODIFY_PERM_ASSEMBLY;
                } else {
                    settings.SecurityAnnotation = prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_NONE;
                    settings.SecurityModification = prnSecModificationPerm.PRN_SEC_MODIFY_PERM_NONE;
                }
            }
            // Signing is always disabled.
            settings.Signature = false;
            // Only PdfA == 1 selects a conformance level; any other value, including 2, turns
            // PDF/A off.
            if (appData.Printer.PdfA == 1)
                settings.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_2B;
            else
                settings.StandardPdfAConformance = prnPdfAConformance.PRN_PDFA_CONFORM_NONE;
            if (appData.Printer.PdfX == 2)
                settings.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
            else if (appData.Printer.PdfX == 1)
                settings.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_1A;
            else
                settings.StandardPdfXConformance = prnPdfXConformance.PRN_PDFX_CONFORM_NONE;
            // A CMYK profile is set for any PDF/X level, or for PDF/A when IsCMYK is true;
            // otherwise the profile is cleared. Example: PdfA 1, IsCMYK true and Profile 1 select
            // CoatedFOGRA39.icc.
            if (appData.Printer.PdfX > 0 || (appData.Printer.PdfA > 0 && appData.Printer.IsCMYK)) {
                string profile = "";
                switch(appData.Printer.Profile) {
                    case 0: profile = "CoatedFOGRA27.icc"; break;
                    case 1: profile = "CoatedFOGRA39.icc"; break;
                    case 2: profile = "JapanColor2001Coated.icc"; break;
                    case 3: profile = "JapanColor2001Uncoated.icc"; break;
                    case 4: profile = "JapanColor2002Newspaper.icc"; break;
                    case 5: profile = "JapanWebCoated.icc"; break;
                    case 6: profile = "UncoatedFOGRA29.icc"; break;
                    case 7: profile = "USSheetfedCoated.icc"; break;
                    case 8: profile = "USSheetfedUncoated.icc"; break;
                    case 9: profile = "USWebCoatedSWOP.icc"; break;
                    case 10: profile = "USWebUncoated.icc"; break;
                    case 11: profile = "WebCoatedFOGRA28.icc"; break;
                }
                // A Profile value outside 0 to 11 matches no case, so the string keeps its initial
                // value.
                settings.StandardCmykProfile = profile;
            } else
                settings.StandardCmykProfile = "";
        }

        /// <summary>
        /// Runs one conversion on a fresh Printer. It returns null on success, or a message built
        /// from whatever exception the job raised.
        /// </summary>
        private static string PrintOut(AppData appData, string inputFilename, string outputFilename, PrintJobMonitor.OnPageStartEventHandler pageStartCallback)
        {
            // Tracks the job currently running so GetErrorMessage can read its result. It is reset
            // to null after each successful PrintOut.
            PrintJob printJob = null;
            try 
            {
                Printer printer = new Printer();
                // The callback is attached to this new Printer only, so it is registered again for
                // every conversion.
                printer.PrintJobMonitor.OnPageStart += pageStartCallback;
                // The library decides the job type from the input file. Any type other than Word,
                // Excel or IE goes to the generic PrintJob.
                prnPrintJobType jobType = printer.GetPrintJobTypeOf(inputFilename);
                if (jobType == prnPrintJobType.PRN_PRNJOB_WORD)
                {
                    WordPrintJob wordPrintJob = printer.WordPrintJob;
                    // Assigned before settings are applied, so a PrinterException raised while
                    // configuring or printing can still report this job's result message.
                    printJob = wordPrintJob;
                    SetPDFSettings(wordPrintJob.PDFSetting, appData);
                    wordPrintJob.PrintRevisions = appData.Printer.WordMarkups;
                    wordPrintJob.ConvertHyperlinks = true;
                    wordPrintJob.HighQualityModeForGraphics = true;
                    // FileTimeout is used for both the initialization timeout and the whole-file
                    // timeout, while PageTimeout limits each page.
                    wordPrintJob.InitializationTimeout = appData.Printer.FileTimeout;
                    wordPrintJob.PageConversionTimeout = appData.Printer.PageTimeout;
                    wordPrintJob.FileConversionTimeout = appData.Printer.FileTimeout;
                    wordPrintJob.PrintOut(inputFilename, outputFilename);
                    printJob = null;
                }
                else if (jobType == prnPrintJobType.PRN_PRNJOB_EXCEL)
                {
                    ExcelPrintJob excelPrintJob = printer.ExcelPrintJob;
                    printJob = excelPrintJob;
                    SetPDFSettings(excelPrintJob.PDFSetting, appData);
                    excelPrintJob.PrintAllSheets = appData.Printer.ExcelAllSheets;
                    // Fit-to-width and zoom are exclusive. With ExcelFit set, only FitToPagesWide
                    // is applied and ExcelZoom is ignored.
                    if (appData.Printer.ExcelFit)
                        excelPrintJob.FitToPagesWide = appData.Printer.ExcelFitPagesWide;
                    else
                        excelPrintJob.Zoom = appData.Printer.ExcelZoom;
                    excelPrintJob.HighQualityModeForGraphics = true;
                    excelPrintJob.InitializationTimeout = appData.Printer.FileTimeout;
                    excelPrintJob.PageConversionTimeout = appData.Printer.PageTimeout;
                    excelPrintJob.FileConversionTimeout = appData.Printer.FileTimeout;
                    excelPrintJob.PrintOut(inputFilename, outputFilename);
                    printJob = null;
                }
                else if (jobType == prnPrintJobType.PRN_PRNJOB_IE)
                {
                    IEPrintJob ieJob = printer.IEPrintJob;
                    printJob = ieJob;
                    SetPDFSettings(ieJob.PDFSetting, appData);
                    ieJob.ConvertHyperlinks = true;
                    ieJob.InitializationTimeout = appData.Printer.FileTimeout;
                    ieJob.PageConversionTimeout = appData.Printer.PageTimeout;
                    ieJob.FileConversionTimeout = appData.Printer.FileTimeout;
                    ieJob.PrintOut(inputFilename, outputFilename);
                    printJob = null;
                }
                else
                {
                    printJob = printer.PrintJob;
                    SetPDFSettings(printJob.PDFSetting, appData);
                    printJob.InitializationTimeout = appData.Printer.FileTimeout;
                    printJob.PageConversionTimeout = appData.Printer.PageTimeout;
                    printJob.FileConversionTimeout = appData.Printer.FileTimeout;
                    printJob.PrintOut(inputFilename, outputFilename);
                    printJob = null;
                }
             }
            catch (PrinterException ex)
            {
                return GetErrorMessage(ex, printJob);
            }
            catch
            {
                // Exceptions that are not PrinterException lose their detail and become this fixed
                // message.
                return "Unknown error";
            }
            return null;
        }
    }

}
