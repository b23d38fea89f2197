/*
 * Drives a settings explorer for the PDF printer library. The user picks an input document type
 * and a job variant, and the pair becomes a class key. That key decides which settings pages
 * appear in a checkable list. The checked pages feed three consumers that walk the same key and
 * the same page order: ValidateProgram checks them, DoRunProgram copies them into a live Printer
 * and converts a file, and GenerateMainCode emits matching source for C#, VB.NET, Java, PHP or
 * Python. The static page registry is shared state, so pages keep their values across selection
 * changes, and the save, build and interpreter paths all reuse the generated text.
 */
using System;
using System.IO;
using System.Diagnostics;
using System.Windows;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Controls;
using System.Collections.Generic;
using TORMENEX.easyPDF.Printer;
using Microsoft.CSharp;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Linq;
using System.Windows.Data;

namespace PrinterExplorer
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Maps every settings page name to one page instance, created once for the type and shared
        /// by every window, so values typed into a page survive switching between job types. Keys
        /// are the names used in the group arrays and in printJobClassesStr, after any "/variant"
        /// suffix is cut off. A null value marks a name with no page: UpdatePJType gives it no list
        /// entry and UpdateClass shows nothing for it. Looking up a name that is not a key throws
        /// KeyNotFoundException.
        /// </summary>
        private static Dictionary<string, Page> formsRegistry = new Dictionary<string, Page>() {
               { "PrinterSettings", new PrnPrnSettings() },
               { "PDFSettings.Font", new PrnPdfFont() },
               { "PDFSettings.Image", new PrnPdfImage() },
               { "PDFSettings.Image (OO)", new PrnPdfImageOoo() },
               { "PDFSettings.Metadata", new PrnPdfMetadata() },
               { "PDFSettings.Viewer", new PrnPdfViewer() },
               { "PDFSettings.Viewer (OO)", new PrnPdfViewerOoo() },
               { "PDFSettings.Encrypt", new PrnPdfEncrypt() },
               { "PDFSettings.Signature", new PrnPdfSignature() },
               { "PDFSettings.Standard", new PrnPdfStandards() },
               { "PDFSettings.Stamps", new PrnPdfStamps() },
               { "PDFSettings.Watermarks", new PrnPdfWatermarks() },
               { "PrintJob", new PrnPrintJob() },
               { "IEPrintJob", new PrnIEPJ() },
               { "IESettings", new PrnIEGlobal() },
               { "IEExtendedPrintJob", new PrnIEExPJ() },
               { "IEExtendedSettings", new PrnIEExGlobal() },
               { "HTMLPrintJob", new PrnHtmlPJ() },
               { "WordPrintJob", new PrnWordPJ() },
               { "WordPrintJobEx", new PrnWordXpsPJ() },
               { "ExcelPrintJob", new PrnExcelPJ() },
               { "ExcelPrintJobEx", new PrnExcelXpsPJ() },
               { "PowerPointPrintJob", new PrnPowerPointPJ() },
               { "PowerPointPrintJobEx", new PrnPowerPointXpsPJ() },
               { "PublisherPrintJob", new PrnPublisherPJ() },
               { "PublisherPrintJobEx", new PrnPublisherXpsPJ() },
               { "OutlookPrintJob", new PrnOutlookPJ() },
               { "VisioPrintJob", new PrnVisioPJ() },
               { "VisioPrintJobEx", new PrnVisioXpsPJ() },
               { "ImagePrintJob", null },
               { "CHMPrintJob", null },
               { "XPSPrintJob", null },
               { "OpenOfficePrintJob", new PrnOpenOfficePJ() },
               { "GenericPrintJob", new PrnGenericPJ() },
               { "Unchecked", new FormUnchecked() },
               { "LicenseKey", new PageLicenseKey() },
        };
        
        /// <summary>
        /// True when the helper executable is missing from the program folder. It puts the
        /// LicenseKey page at the top of every page list and makes the run and code paths pass the
        /// entered key to the printer.
        /// </summary>
        private bool oem;
        /// <summary>
        /// Labels of the input document type combo. Their order fixes each type's tens digit in the
        /// class key: position 3 ("MS Excel") owns keys 30 to 39. The FID_ constants follow the
        /// same multiples of ten.
        /// </summary>
        private string[] inputDocumentTypesStr = { "Automatic", "HTML/XML", "MS Word/RTF/TXT", "MS Excel", "MS PowerPoint", "MS Publisher", "MS Outlook", "MS Visio", "JPEG/PNG/TIFF/BMP/EMF", "Open Office (odt, swx, wpd, ...)", "Other" };
        /// <summary>
        /// One row of job variant labels per input document type, indexed like
        /// inputDocumentTypesStr. Position p in the row for document type d yields class key d * 10
        /// + p, so the label order here must match the CID_ constants. For example, row 3 (MS
        /// Excel) position 2 ("Excel Native PDF") gives 32, which is CID_ExcelPrintJobEx_Native.
        /// </summary>
        private string[][] printJobTypesStr = {
              new String[] { "Automatic (PrintJob)" },
              new String[] { "Internet Explorer Printed (IEPrintJob)", "Internet Explorer Captured (IEExtendedPrintJob)", "WebKit (HTMLPrintJob)" },
              new String[] { "Word Printed (WordPrintJob)", "Word via XPS (WordPrintJobEx)", "Word Native PDF (WordPrintJobEx)", "Open Office (OpenOfficePrintJob)" },
              new String[] { "Excel Printed (ExcelPrintJob)", "Excel via XPS (ExcelPrintJobEx)", "Excel Native PDF (ExcelPrintJobEx)", "Open Office (OpenOfficePrintJob)" },
              new String[] { "PowerPoint Printed (PowerPointPrintJob)", "PowerPoint via XPS (PowerPointPrintJobEx)", "PowerPoint Native PDF (PowerPointPrintJobEx)", "Open Office (OpenOfficePrintJob)" },
              new String[] { "Publisher Printed (PublisherPrintJob)", "Publisher via XPS (PublisherPrintJobEx)", "Publisher Native PDF (PublisherPrintJobEx)" },
              new String[] { "Outlook Printed (OutlookPrintJob)" },
              new String[] { "Visio Printed (VisioPrintJob)", "Visio via XPS (VisioPrintJobEx)", "Visio Native PDF (VisioPrintJobEx)" },
              new String[] { "TORMENEX Native (ImagePrintJob)" },
              new String[] { "Open Office (OpenOfficePrintJob)" },
              new String[] { "Generic Printed (GenericPrintJob)" }
        };
        /// <summary>
        /// Remembers the chosen variant position for each of the 11 document types, so returning to
        /// a type restores its last variant. The length must match the number of rows in
        /// printJobTypesStr, or UpdatePJType indexes past the end.
        /// </summary>
        private int[] printJobTypesSelected = new int[11]; // default all to 0

        /// <summary>
        /// Run dialog kept for the window's lifetime. Its OnRunProgram event is wired to
        /// DoRunProgram, and Window_Closed quits it.
        /// </summary>
        private WindowRun windowRun;
        /// <summary>
        /// Public and possibly never created, which is why Window_Closed quits it only when it is
        /// not null.
        /// </summary>
        public WindowCreateDigitalID windowCreateDigitalID = null;
        /// <summary>
        /// Page that shows the generated source in the code frame; DoRefreshCode pushes new text
        /// into it.
        /// </summary>
        private PageCodeView pageCodeView;
        private PageWelcome pageWelcome;
        /// <summary>
        /// Ticks once per second while the code view is open, so the shown source follows edits in
        /// the pages. buttonViewCode_Click starts it and CloseCodeView stops it.
        /// </summary>
        private DispatcherTimer timer1;
        /// <summary>
        /// Created once, so the path chosen for one build is offered again the next time.
        /// </summary>
        private SaveFileDialog saveExeFileDialog;
        /// <summary>
        /// Set by the key combination checked in buttonRun_Click. Once it is true, runs in PHP or
        /// Python go through the interpreter instead of the in-process printer, and nothing in this
        /// class resets it.
        /// </summary>
        private bool debugMode;
        /// <summary>
        /// Install folder of the library, read in the constructor. It is used to find the PHP and
        /// Python wrappers and the helper executable, and as the copy source for the wrappers.
        /// </summary>
        private string programPath;
        /// <summary>
        /// Unique folder under the user's temp path for interpreter runs. DoRunInterpreter creates
        /// it before each run and deletes it with all its content afterwards.
        /// </summary>
        private string tempRunPath;

        /// <summary>
        /// Position of the open page in the selector list, or -1 when no page is open.
        /// PreviewMouseDown compares clicks against it to detect a click on the already selected
        /// item.
        /// </summary>
        private int currentClassIndex = -1;
        /// <summary>
        /// Class key (document type position * 10 + variant position) of the current choice.
        /// Validation, running, code generation and the input file filters all read it.
        /// </summary>
        private int currentClassID = -1;
        /// <summary>
        /// Set while UpdateInputDocType refills the variant combo. UpdatePJType returns at once
        /// while it is true, so the selection events raised by Clear and by setting SelectedIndex
        /// don't rebuild the page list from a half-filled combo.
        /// </summary>
        private bool updatingPJType = false;
        /// <summary>
        /// Set while UpdatePJType builds the new item list. UpdateClass returns at once while it is
        /// true, so no page is opened from the intermediate state of a rebuild.
        /// </summary>
        private bool updatingClass = false;
        /// <summary>
        /// Registry key of the page last shown, without its variant suffix, or "Unchecked" for the
        /// placeholder. UpdatePJType matches it to reselect the same page after a rebuild.
        /// </summary>
        private String currentFormName;
        private Page currentForm;
        /// <summary>
        /// Names of the pages for the current class key, with any "/variant" suffix kept. Their
        /// indexes line up with listBoxSelector_Items only because every name that reaches the list
        /// has a non-null registry entry; adding a null-form name to a group would shift the two
        /// lists apart.
        /// </summary>
        private List<String> currentFormNames;
        /// <summary>
        /// Backing items of the selector list. Each holds a page name and its checked flag, and
        /// that flag decides whether the page takes part in validation, runs and generated code.
        /// </summary>
        private List<CheckBoxListItem> listBoxSelector_Items;

        /// <summary>
        /// Document type keys in steps of ten, matching positions in inputDocumentTypesStr times
        /// ten.
        /// </summary>
        private const int FID_Auto = 0;
        private const int FID_HTML = 10;
        private const int FID_Word = 20;
        private const int FID_Excel = 30;
        private const int FID_PPT = 40;
        private const int FID_Publisher = 50;
        private const int FID_Outlook = 60;
        private const int FID_Visio = 70;
        private const int FID_Image = 80;
        private const int FID_OpenOffice = 90;
        private const int FID_Other = 100;

        /// <summary>
        /// Class keys are document type position * 10 + variant position. These values must agree
        /// with the row order in printJobTypesStr, with the keys of printJobClassesStr and
        /// printJobComments, and with every switch in this class; a key with no matching case
        /// reaches the "Internal error" defaults.
        /// </summary>
        private const int CID_PrintJob = 0;
        private const int CID_IEPrintJob = 10;
        private const int CID_IEExtendedPrintJob = 11;
        private const int CID_HTMLPrintJob = 12;
        private const int CID_WordPrintJob = 20;
        private const int CID_WordPrintJobEx_XPS = 21;
        private const int CID_WordPrintJobEx_Native = 22;
        private const int CID_Word_OpenOfficePrintJob = 23;
        private const int CID_ExcelPrintJob = 30;
        private const int CID_ExcelPrintJobEx_XPS = 31;
        private const int CID_ExcelPrintJobEx_Native = 32;
        private const int CID_Excel_OpenOfficePrintJob = 33;
        private const int CID_PowerPointPrintJob = 40;
        private const int CID_PowerPointPrintJobEx_XPS = 41;
        private const int CID_PowerPointPrintJobEx_Native = 42;
        private const int CID_PowerPoint_OpenOfficePrintJob = 43;
        private const int CID_PublisherPrintJob = 50;
        private const int CID_PublisherPrintJobEx_XPS = 51;
        private const int CID_PublisherPrintJobEx_Native = 52;
        private const int CID_OutlookPrintJob = 60;
        private const int CID_VisioPrintJob = 70;
        private const int CID_VisioPrintJobEx_XPS = 71;
        private const int CID_VisioPrintJobEx_Native = 72;
        private const int CID_ImagePrintJob = 80;
        private const int CID_OpenOfficePrintJob = 90;
        private const int CID_GenericPrintJob = 100;

        /// <summary>
        /// Source of the page list for each class key. Bracketed tags expand into the group arrays
        /// below, and other entries are page names in which the text after "/" is a variant passed
        /// to the page: "WordPrintJobEx/Native" shows the WordPrintJobEx page in native mode. Every
        /// key reachable through printJobTypesStr must exist here and in printJobComments, or
        /// UpdatePJType throws KeyNotFoundException.
        /// </summary>
        private Dictionary<int, String[]> printJobClassesStr = new Dictionary<int, String[]>() {
            { CID_PrintJob, new String[] { "[basic]" } },

            { CID_IEPrintJob, new String[] { "[basic]", "IEPrintJob", "IESettings" } },
            { CID_IEExtendedPrintJob, new String[] { "[basic]", "IEExtendedPrintJob", "IEExtendedSettings" } },
            { CID_HTMLPrintJob, new String[] { "[webkit]", "HTMLPrintJob" } },

            { CID_WordPrintJob, new String[] { "[basic]", "WordPrintJob" } },
            { CID_WordPrintJobEx_XPS, new String[] { "[basic]", "WordPrintJobEx/XPS" } },
            { CID_WordPrintJobEx_Native, new String[] { "[nativeOffice]", "WordPrintJobEx/Native" } },
            { CID_Word_OpenOfficePrintJob, new String[] { "[ooo]", "OpenOfficePrintJob" } },

            { CID_ExcelPrintJob, new String[] { "[basic]", "ExcelPrintJob" } },
            { CID_ExcelPrintJobEx_XPS, new String[] { "[basic]", "ExcelPrintJobEx/XPS" } },
            { CID_ExcelPrintJobEx_Native, new String[] { "[nativeOffice]", "ExcelPrintJobEx/Native" } },
            { CID_Excel_OpenOfficePrintJob, new String[] { "[ooo]", "OpenOfficePrintJob" } },

            { CID_PowerPointPrintJob, new String[] { "[basic]", "PowerPointPrintJob" } },
            { CID_PowerPointPrintJobEx_XPS, new String[] { "[basic]", "PowerPointPrintJobEx/XPS" } },
            { CID_PowerPointPrintJobEx_Native, new String[] { "[nativeOffice]", "PowerPointPrintJobEx/Native" } },
            { CID_PowerPoint_OpenOfficePrintJob, new String[] { "[ooo]", "OpenOfficePrintJob" } },
            
            { CID_PublisherPrintJob, new String[] { "[basic]", "PublisherPrintJob" } },
            { CID_PublisherPrintJobEx_XPS, new String[] { "[basic]", "PublisherPrintJobEx/XPS" } },
            { CID_PublisherPrintJobEx_Native, new String[] { "[nativeOffice]", "PublisherPrintJobEx/Native" } },

            { CID_OutlookPrintJob, new String[] { "[basic]", "OutlookPrintJob" } },

            { CID_VisioPrintJob, new String[] { "[basic]", "VisioPrintJob" } },
            { CID_VisioPrintJobEx_XPS, new String[] { "[basic]", "VisioPrintJobEx/XPS" } },
            { CID_VisioPrintJobEx_Native, new String[] { "[nativeOffice]", "VisioPrintJobEx/Native" } },

            { CID_ImagePrintJob, new String[] { "[basic]" } },
            { CID_OpenOfficePrintJob, new String[] { "[ooo]", "OpenOfficePrintJob" } },
            { CID_GenericPrintJob, new String[] { "[basic]", "GenericPrintJob" } },
        };

        /// <summary>
        /// Description shown for each class key. It is looked up with the same key as
        /// printJobClassesStr, so both tables must have the same keys.
        /// </summary>
        private Dictionary<int, String> printJobComments = new Dictionary<int, string>() {
            { CID_PrintJob, "The Automatic PrintJob object is the basic option for easyPDF SDK, which can accommodate any file the machine can work with at the cost of losing access to settings for use with specific file types." },

            { CID_IEPrintJob, "The IEPrintJob object prints HTML documents and websites into PDF with the help of Internet Explorer." },
            { CID_IEExtendedPrintJob, "The deprecated IEExtendedPrintJob object captures HTML documents and websites with the help of Internet Explorer without relying on printing. It does not always produce a correct output anymore." },
            { CID_HTMLPrintJob, "The HTMLPrintJob object captures HTML documents and websites with the help of WebKit, an open-source web browser." },

            { CID_WordPrintJob, "WordPrintJob relies on Microsoft Word's printing capabilities in order to convert a document into PDF." },
            { CID_WordPrintJobEx_XPS, "WordPrintJobEx takes advantage of Microsoft Word's native capabilities to help create PDF files with a high degree of accuracy. This option requires Word 2007 or later." },
            { CID_WordPrintJobEx_Native, "WordPrintJobEx takes advantage of Microsoft Word's native capabilities to help create PDF files with a high degree of accuracy. This option requires Word 2007 or later." },

            { CID_ExcelPrintJob, "ExcelPrintJob relies on Microsoft Excel's printing capabilities in order to convert a spreadsheet into PDF." },
            { CID_ExcelPrintJobEx_XPS, "ExcelPrintJobEx takes advantage of Microsoft Excel's native capabilities to help create PDF files with a high degree of accuracy. This option requires Excel 2007 or later." },
            { CID_ExcelPrintJobEx_Native, "ExcelPrintJobEx takes advantage of Microsoft Excel's native capabilities to help create PDF files with a high degree of accuracy. This option requires Excel 2007 or later." },

            { CID_PowerPointPrintJob, "PowerPointPrintJob relies on Microsoft PowerPoint's printing capabilities in order to convert a presentation into PDF." },
            { CID_PowerPointPrintJobEx_XPS, "PowerPointPrintJobEx takes advantage of Microsoft PowerPoint's native capabilities to help create PDF files with a high degree of accuracy. This option requires PowerPoint 2007 or later." },
            { CID_PowerPointPrintJobEx_Native, "PowerPointPrintJobEx takes advantage of Microsoft PowerPoint's native capabilities to help create PDF files with a high degree of accuracy. This option requires PowerPoint 2007 or later." },
            
            { CID_PublisherPrintJob, "PublisherPrintJob relies on Microsoft Publisher's printing capabilities in order to convert a publication into PDF." },
            { CID_PublisherPrintJobEx_XPS, "PublisherPrintJobEx takes advantage of Microsoft Publisher's native capabilities to help create PDF files with a high degree of accuracy. This option requires Publisher 2007 or later." },
            { CID_PublisherPrintJobEx_Native, "PublisherPrintJobEx takes advantage of Microsoft Publisher's native capabilities to help create PDF files with a high degree of accuracy. This option requires Publisher 2007 or later." },

            { CID_OutlookPrintJob, "OutlookPrintJob relies on Microsoft Outlook's printing capabilities in order to convert an email message into PDF." },
            
            { CID_VisioPrintJob, "VisioPrintJob relies on Microsoft Visio's printing capabilities in order to convert a chart or diagram into PDF." },
            { CID_VisioPrintJobEx_XPS, "VisioPrintJobEx takes advantage of Microsoft Visio's native capabilities to help create PDF files with a high degree of accuracy. This option requires Visio 2007 or later." },
            { CID_VisioPrintJobEx_Native, "VisioPrintJobEx takes advantage of Microsoft Visio's native capabilities to help create PDF files with a high degree of accuracy. This option requires Visio 2007 or later." },
            
            { CID_ImagePrintJob, "The ImagePrintJob object natively converts JPEG, PNG, GIF, TIFF and EMF images into PDF." },

            { CID_Word_OpenOfficePrintJob, "The OpenOfficePrintJob object relies on Open Office in order to convert documents, spreadsheets and presentations into PDF." },
            { CID_Excel_OpenOfficePrintJob, "The OpenOfficePrintJob object relies on Open Office in order to convert documents, spreadsheets and presentations into PDF." },
            { CID_PowerPoint_OpenOfficePrintJob, "The OpenOfficePrintJob object relies on Open Office in order to convert documents, spreadsheets and presentations into PDF." },
            { CID_OpenOfficePrintJob, "The OpenOfficePrintJob object relies on Open Office in order to convert documents, spreadsheets and presentations into PDF." },

            { CID_GenericPrintJob, "The GenericPrintJob object uses a virtual printer driver in order to print most document types into PDF. A 3rd party host application is required to perform the printing." },
        };

        /// <summary>
        /// Page groups named by the tags in printJobClassesStr; their order is the order in which
        /// the pages appear in the selector. Each group also has its own block in ValidateProgram,
        /// DoRunProgram and GenerateMainCode. A page added to a group needs matching lines in those
        /// blocks, or it is listed but has no effect.
        /// </summary>
        string[] basicForms = { "PrinterSettings", "PDFSettings.Font", "PDFSettings.Image", "PDFSettings.Metadata", "PDFSettings.Stamps", "PDFSettings.Watermarks", "PDFSettings.Viewer", "PDFSettings.Encrypt", "PDFSettings.Signature", "PDFSettings.Standard", "PrintJob" };
        /// <summary>
        /// This group uses the (OO) image and viewer pages and leaves out the printer, font and
        /// standards pages. Because of that, the PDF/A and PDF/X rule in ValidateProgram never
        /// fires for these jobs.
        /// </summary>
        string[] oooForms = { "PDFSettings.Image (OO)", "PDFSettings.Metadata", "PDFSettings.Stamps", "PDFSettings.Watermarks", "PDFSettings.Viewer (OO)", "PDFSettings.Encrypt", "PDFSettings.Signature", "PrintJob" };
        /// <summary>
        /// The webkit group has no printer, font, image, viewer or standards page.
        /// </summary>
        string[] webkitForms = { "PDFSettings.Metadata", "PDFSettings.Stamps", "PDFSettings.Watermarks", "PDFSettings.Encrypt", "PDFSettings.Signature", "PrintJob" };
        /// <summary>
        /// Native-office jobs offer only the general job page from the groups; the variant page is
        /// added separately.
        /// </summary>
        string[] nativeOfficeForms = { "PrintJob" };

        /// <summary>
        /// Turns a paper name into a PaperSize in the unit the name is usually given in: "A4"
        /// yields 210 x 297 millimetres and "Letter" yields 8.5 x 11 inches. "Tabloid" and
        /// "Tabloid/Ledger" give the same size. The match is exact and case-sensitive, and any
        /// other name throws.
        /// </summary>
        public static PaperSize GetPaperSize(String name)
        {
            switch (name)
            {
                case "A3": return new PaperSize(297, 420, QuantityUnits.Millimeter);
                case "A4": return new PaperSize(210, 297, QuantityUnits.Millimeter);
                case "A5": return new PaperSize(148, 210, QuantityUnits.Millimeter);
                case "B4": return new PaperSize(250, 353, QuantityUnits.Millimeter);
                case "B5": return new PaperSize(176, 250, QuantityUnits.Millimeter);
                case "Letter": return new PaperSize(8.5, 11, QuantityUnits.Inch);
                case "Legal": return new PaperSize(8.5, 14, QuantityUnits.Inch);
                case "Tabloid": return new PaperSize(11, 17, QuantityUnits.Inch);
                case "Tabloid/Ledger": return new PaperSize(11, 17, QuantityUnits.Inch);
                case "Statement": return new PaperSize(5.5, 8.5, QuantityUnits.Inch);

                default:
                    throw new Exception("Unknown paper size");
            }
        }

        /// <summary>
        /// Returns the shared page for a name. Names with a null entry, such as "ImagePrintJob",
        /// return null, and names that are not keys throw KeyNotFoundException.
        /// </summary>
        public static Page GetForm(String name)
        {
            return formsRegistry[name];
        }

        /// <summary>
        /// Sets up state in order: find the install folder, decide OEM mode, build the dialogs, the
        /// language list and the timer, then fill every shared page from a fresh Printer's current
        /// settings. Because the pages are filled here, the first page the user opens already shows
        /// the stored values.
        /// </summary>
        public MainWindow()
        {
            this.InitializeComponent();

            // The 64-bit path value is tried first, then the plain one, then a fixed default.
            // A missing value gives the supplied string.Empty and a missing key gives null, which
            // becomes string.Empty too, so Length is used for the check.
            programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath64", string.Empty) ?? string.Empty;
            if (programPath.Length == 0)
                programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath", string.Empty) ?? string.Empty;
            if (programPath.Length == 0)
                programPath = @"c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\";

            // figure out if this is a self-contained setup OEM installer or a normal generic installer
            this.oem = !System.IO.File.Exists(System.IO.Path.Combine(programPath, "MachineID-Console.exe"));

            // other initialization
            this.tempRunPath = System.IO.Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            // Tooltip timing is overridden for all DependencyObject types in the process: tips
            // appear after 20 ms and stay open for up to Int32.MaxValue ms. OverrideMetadata may
            // be applied only once per type, so constructing a second MainWindow in the same
            // process would throw here.
            ToolTipService.InitialShowDelayProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(20));
            ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));
            // The welcome page fills the properties frame until a page is selected, and
            // UpdatePJType navigates back to it whenever it rebuilds the list.
            pageWelcome = new PageWelcome();
            frameProperties.Navigate(pageWelcome);
            this.pageCodeView = new PageCodeView();
            // PHP and Python are offered only when their wrapper script is installed, because
            // DoSaveProject and DoRunInterpreter copy that script from the program folder.
            if (System.IO.File.Exists(System.IO.Path.Combine(programPath, "easyPDFPrinter.php")))
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "PHP";
                comboBoxLangauge.Items.Add(item);
            }
            if (System.IO.File.Exists(System.IO.Path.Combine(programPath, "easyPDFPrinter.py")))
            {
                ComboBoxItem item = new ComboBoxItem();
                item.Content = "Python";
                comboBoxLangauge.Items.Add(item);
            }
            // Setting Text selects the combo item with that content.
            comboBoxLangauge.Text = "C#";
            // One run dialog is created and reused for every run; its callback reaches
            // DoRunProgram with the chosen input and output names.
            this.windowRun = new WindowRun();
            this.windowRun.OnRunProgram += new WindowRun.OnRunProgramHandler(DoRunProgram);
            this.saveExeFileDialog = new SaveFileDialog();
            this.saveExeFileDialog.DefaultExt = "exe";
            this.saveExeFileDialog.Filter = "Executable Files|*.exe";
            // The one-second interval sets how often RefreshCode regenerates the shown source.
            this.timer1 = new DispatcherTimer();
            this.timer1.Tick += new EventHandler(timer1_Tick);
            this.timer1.Interval = new TimeSpan(0, 0, 1);

            // load settings into forms
            using (var printer = new TORMENEX.easyPDF.Printer.Printer())
            {
                ((PrnPrnSettings)formsRegistry["PrinterSettings"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfFont)formsRegistry["PDFSettings.Font"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfImage)formsRegistry["PDFSettings.Image"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfImageOoo)formsRegistry["PDFSettings.Image (OO)"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfViewer)formsRegistry["PDFSettings.Viewer"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfViewerOoo)formsRegistry["PDFSettings.Viewer (OO)"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfStandards)formsRegistry["PDFSettings.Standard"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).SettingsToForm(printer.PrinterSetting);
                ((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).SettingsToForm(printer.PrinterSetting);
                ((PrnIEGlobal)formsRegistry["IESettings"]).SettingsToForm(printer.IEPrintJob.IESetting);
                ((PrnIEExGlobal)formsRegistry["IEExtendedSettings"]).SettingsToForm(printer.IEExtendedPrintJob.IEExtendedSetting);
            }
        }

        /// <summary>
        /// Fills the document type combo and selects its first entry. Setting SelectedIndex can
        /// raise SelectionChanged, which also calls UpdateInputDocType; the explicit call
        /// afterwards makes sure the variant combo and page list are built in any case.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (String s in inputDocumentTypesStr)
                comboBoxInputDocType.Items.Add(s);
            comboBoxInputDocType.SelectedIndex = 0;
            UpdateInputDocType();
        }

        /// <summary>
        /// Quits the run dialog and, if one was created, the digital ID window when the main window
        /// closes.
        /// </summary>
        private void Window_Closed(object sender, EventArgs e)
        {
            windowRun.Quit();
            if (windowCreateDigitalID != null)
                windowCreateDigitalID.Quit();
        }

        /// <summary>
        /// Refills the variant combo for the selected document type and restores the variant last
        /// chosen for it. Clearing and refilling the combo raises SelectionChanged while the state
        /// is incomplete, so updatingPJType blocks UpdatePJType until the restore is done. The
        /// finally resets the flag even if filling throws, and the single UpdatePJType call
        /// afterwards rebuilds the page list once.
        /// </summary>
        private void UpdateInputDocType()
        {
            updatingPJType = true;
            try
            {
                int index = comboBoxInputDocType.SelectedIndex;
                comboBoxPJType.Items.Clear();
                foreach (String s in printJobTypesStr[index])
                    comboBoxPJType.Items.Add(s);
                comboBoxPJType.SelectedIndex = printJobTypesSelected[index];
            }
            finally
            {
                updatingPJType = false;
            }
            UpdatePJType();
        }

        /// <summary>
        /// Turns the two combo selections into a class key and rebuilds the page list for it.
        /// Example: document type 2 (MS Word) with variant 1 gives key 21, whose entries "[basic]"
        /// and "WordPrintJobEx/XPS" expand to the basic group followed by that page name. In OEM
        /// mode the license page is placed first.
        /// </summary>
        private void UpdatePJType()
        {
            if (updatingPJType)
                return;

            // The page shown before the rebuild; it is reselected below if the new list still
            // contains it.
            String prevFormName = currentFormName;
            int currentInputDoc = comboBoxInputDocType.SelectedIndex;
            int currentPJType = comboBoxPJType.SelectedIndex;
            // Stored before the lookup, so returning to this document type later restores the same
            // variant.
            printJobTypesSelected[currentInputDoc] = currentPJType;
            // Variant rows hold fewer than ten labels, so each document type owns a separate block
            // of ten keys.
            int currentIndex = currentInputDoc * 10 + currentPJType;
            currentClassID = currentIndex;
            // A key with no entry throws KeyNotFoundException here, and the combo handler drops
            // that exception.
            String[] classNames = printJobClassesStr[currentIndex];
            currentFormNames = new List<String>();

            if (oem)
                currentFormNames.Add("LicenseKey");

            // Tags expand into their group arrays; plain names are added as they are, suffix
            // included.
            foreach (String s in classNames)
            {
                if (s == "[basic]")
                    currentFormNames.AddRange(basicForms);
                else if (s == "[webkit]")
                    currentFormNames.AddRange(webkitForms);
                else if (s == "[ooo]")
                    currentFormNames.AddRange(oooForms);
                else if (s == "[nativeOffice]")
                    currentFormNames.AddRange(nativeOfficeForms);
                else
                    currentFormNames.Add(s);
            }

            // Detaching the list first lets the new items be built without the control reacting.
            // The selection falls to -1, which UpdateClass ignores.
            listBoxSelector.ItemsSource = null;
            updatingClass = true;
            int newSelection = -1;
            try
            {
                listBoxSelector_Items = new List<CheckBoxListItem>();
                foreach (String s in currentFormNames)
                {
                    // Only the part before "/" is the registry key, so "ExcelPrintJobEx/Native" is
                    // listed and matched as "ExcelPrintJobEx".
                    int slash = s.IndexOf('/');
                    String fname = slash < 0 ? s : s.Substring(0, slash);

                    // Count before the add is the position this name will take, which is where the
                    // previous page is found in the new list.
                    if (prevFormName == fname)
                        newSelection = listBoxSelector_Items.Count;

                    // Names whose registry entry is null get no list item.
                    if (formsRegistry[fname] != null)
                        listBoxSelector_Items_Add(fname);
                }
            }
            finally
            {
                updatingClass = false;
            }
            // Rebinding the filled list updates the control in one step.
            listBoxSelector.ItemsSource = listBoxSelector_Items;

            // usually calls UpdateClass() too
            if (currentForm != null) // already have a panel open
                frameProperties.Navigate(pageWelcome);
            // Setting the previous page's position raises SelectionChanged and so UpdateClass,
            // which reopens the same page under the new job type. When the page is not in the new
            // list the value is -1 and nothing is selected, so the welcome page stays. Example:
            // with the metadata page open, switching from a Word key to an Excel key keeps it
            // open, while switching to a native-office key loses it.
            listBoxSelector.SelectedIndex = currentClassIndex = newSelection;

            // The description and the page list are built from the same key in the same call, so
            // they match.
            labelPJInfo.Text = printJobComments[currentIndex];
        }

        /// <summary>
        /// Reads the flag by position in the backing list, not in the control.
        /// </summary>
        private bool listBoxSelector_GetItemChecked(int i)
        {
            return listBoxSelector_Items[i].Checked;
        }

        /// <summary>
        /// The first constructor argument is true only for the license page, which is also the one
        /// entry that PreviewMouseDown never toggles.
        /// </summary>
        private void listBoxSelector_Items_Add(string s)
        {
            listBoxSelector_Items.Add(new CheckBoxListItem(s == "LicenseKey", s));
        }

        // slow
        private bool IsChecked(String name)
        {
            // Walks the control's items and returns the flag of the first item whose text equals
            // the name. A name that is not in the current list, such as a page from another group,
            // counts as unchecked; that false result keeps pages of other job types out of
            // validation, runs and generated code.
            int i = 0;
            foreach (var x in listBoxSelector.Items)
            {
                if ((x as CheckBoxListItem).Text == name)
                    return listBoxSelector_GetItemChecked(i);
                i++;
            }
            return false;
        }

        // slow
        private void Select(String name)
        {
            // Selects the first list item with this page name and records its position; a name
            // that is not in the list leaves the selection as it is. Changing SelectedIndex raises
            // SelectionChanged, which opens that page through UpdateClass, so a failed check
            // leaves the offending page open.
            int i = 0;
            foreach (var x in listBoxSelector.Items)
            {
                if ((x as CheckBoxListItem).Text == name)
                {
                    listBoxSelector.SelectedIndex = currentClassIndex = i;
                    return;
                }
                i++;
            }
        }

        /// <summary>
        /// Checks every checked page of the current class key and stops at the first failure,
        /// selecting that page. Group pages are checked in the order DoRunProgram applies them,
        /// then the class page, then rules that span pages: PDF/A or PDF/X against encryption or
        /// signing, and encryption together with signing for HTMLPrintJob or OpenOfficePrintJob.
        /// showMessages controls only the cross-page message boxes. warnAboutHardcodedFilenames
        /// adds a closing warning that does not fail the check.
        /// </summary>
        private bool ValidateProgram(bool showMessages, bool warnAboutHardcodedFilenames)
        {
            // Before the window has loaded, the combos and the list are not built yet, so there is
            // nothing to check and the result is success.
            if (!this.IsLoaded)
                return true;

            int currentIndex = currentClassID;
            bool isEncrypt = false, isDigitalSign = false;
            bool isPDFA = false, isPDFX = false;
            bool hardcodedFilenames = false;
            // Both flags are detected from the class names, so all four OpenOfficePrintJob keys
            // (23, 33, 43, 90) and the HTMLPrintJob key (12) count.
            bool isOOo = printJobClassesStr[currentIndex].Contains("OpenOfficePrintJob");
            bool isWebKit = printJobClassesStr[currentIndex].Contains("HTMLPrintJob");

            // Each class key lists exactly one tag, so each page is checked at most once per call
            // even though several groups share pages.
            foreach (String typ in printJobClassesStr[currentIndex])
            {
                if (typ == "[basic]")
                {
                    // A page is validated only when it is checked; unchecked pages never block a
                    // run or a build.
                    if (IsChecked("PrinterSettings"))
                        if (!((PrnPrnSettings)formsRegistry["PrinterSettings"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PrinterSettings");
                            return false;
                        }

                    // The font page exists only in the basic group.
                    if (IsChecked("PDFSettings.Font"))
                        if (!((PrnPdfFont)formsRegistry["PDFSettings.Font"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Font");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Image"))
                        if (!((PrnPdfImage)formsRegistry["PDFSettings.Image"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Image");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Metadata"))
                        if (!((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Metadata");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Stamps"))
                    {
                        // Absolute file names are only recorded here; the warning is shown after
                        // all checks pass.
                        if (warnAboutHardcodedFilenames && ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).HardcodedFilenamesPresent)
                            hardcodedFilenames = true;
                        if (!((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Stamps");
                            return false;
                        }
                    }

                    if (IsChecked("PDFSettings.Watermarks"))
                        if (!((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Watermarks");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Viewer"))
                        if (!((PrnPdfViewer)formsRegistry["PDFSettings.Viewer"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Viewer");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Encrypt"))
                    {
                        // The encryption flag is read before the page's own check, so the
                        // cross-page rules at the end see the state entered on the page.
                        isEncrypt = ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).IsEncryptionOn;
                        if (!((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Encrypt");
                            return false;
                        }
                    }

                    if (IsChecked("PDFSettings.Signature"))
                    {
                        // The signature flag is also read before validation for the cross-page
                        // rules.
                        isDigitalSign = ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).IsSignatureOn;
                        if (warnAboutHardcodedFilenames && ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).HardcodedFilenamesPresent)
                            hardcodedFilenames = true;
                        if (!((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Signature");
                            return false;
                        }
                    }

                    if (IsChecked("PDFSettings.Standard"))
                    {
                        // PDF/A and PDF/X flags come only from this page, which appears only in
                        // the basic group, so the standards rule below applies only to basic-group
                        // jobs.
                        isPDFA = ((PrnPdfStandards)formsRegistry["PDFSettings.Standard"]).IsPdfA;
                        isPDFX = ((PrnPdfStandards)formsRegistry["PDFSettings.Standard"]).IsPdfX;

                        if (!((PrnPdfStandards)formsRegistry["PDFSettings.Standard"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Standard");
                            return false;
                        }
                    }

                    // The general job page is checked last in each group, as it is listed last in
                    // every group array.
                    if (IsChecked("PrintJob"))
                        if (!((PrnPrintJob)formsRegistry["PrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PrintJob");
                            return false;
                        }
                }
                else if (typ == "[webkit]")
                {
                    // With no printer, font, image, viewer or standards page in this group, only
                    // these pages are checked.
                    if (IsChecked("PDFSettings.Metadata"))
                        if (!((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Metadata");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Stamps"))
                    {
                        if (warnAboutHardcodedFilenames && ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).HardcodedFilenamesPresent)
                            hardcodedFilenames = true;
                        if (!((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Stamps");
                            return false;
                        }
                    }

                    if (IsChecked("PDFSettings.Watermarks"))
                        if (!((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Watermarks");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Encrypt"))
                    {
                        isEncrypt = ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).IsEncryptionOn;
                        if (!((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Encrypt");
                            return false;
                        }
                    }

                    if (IsChecked("PDFSettings.Signature"))
                    {
                        isDigitalSign = ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).IsSignatureOn;
                        if (warnAboutHardcodedFilenames && ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).HardcodedFilenamesPresent)
                            hardcodedFilenames = true;
                        if (!((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Signature");
                            return false;
                        }
                    }

                    if (IsChecked("PrintJob"))
                        if (!((PrnPrintJob)formsRegistry["PrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PrintJob");
                            return false;
                        }
                }
                else if (typ == "[ooo]")
                {
                    // This group checks its own image and viewer pages instead of the basic ones.
                    if (IsChecked("PDFSettings.Image (OO)"))
                        if (!((PrnPdfImageOoo)formsRegistry["PDFSettings.Image (OO)"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Image (OO)");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Metadata"))
                        if (!((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Metadata");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Stamps"))
                    {
                        if (warnAboutHardcodedFilenames && ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).HardcodedFilenamesPresent)
                            hardcodedFilenames = true;
                        if (!((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Stamps");
                            return false;
                        }
                    }

                    if (IsChecked("PDFSettings.Watermarks"))
                        if (!((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Watermarks");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Viewer (OO)"))
                        if (!((PrnPdfViewerOoo)formsRegistry["PDFSettings.Viewer (OO)"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Viewer (OO)");
                            return false;
                        }

                    if (IsChecked("PDFSettings.Encrypt"))
                    {
                        isEncrypt = ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).IsEncryptionOn;
                        if (!((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Encrypt");
                            return false;
                        }
                    }

                    if (IsChecked("PDFSettings.Signature"))
                    {
                        isDigitalSign = ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).IsSignatureOn;
                        if (warnAboutHardcodedFilenames && ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).HardcodedFilenamesPresent)
                            hardcodedFilenames = true;
                        if (!((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PDFSettings.Signature");
                            return false;
                        }
                    }

                    if (IsChecked("PrintJob"))
                        if (!((PrnPrintJob)formsRegistry["PrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PrintJob");
                            return false;
                        }
                }
                else if (typ == "[nativeOffice]")
                {
                    // Native-office jobs have only the general job page to check in this loop.
                    if (IsChecked("PrintJob"))
                        if (!((PrnPrintJob)formsRegistry["PrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PrintJob");
                            return false;
                        }
                }
            }

            // Class pages are checked after the groups. The XPS and Native keys of an Office
            // family share one page, and the four OpenOfficePrintJob keys share one page. Keys 0
            // and 80 have no class page. Any key without a case here reports an internal error and
            // fails.
            switch (currentIndex)
            {
                case CID_IEPrintJob:
                    if (IsChecked("IESettings"))
                        if (!((PrnIEGlobal)formsRegistry["IESettings"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("IESettings");
                            return false;
                        }
                    if (IsChecked("IEPrintJob"))
                        if (!((PrnIEPJ)formsRegistry["IEPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("IEPrintJob");
                            return false;
                        }
                    break;
                // The extended IE pair follows the same order as the IE pair: global settings
                // first, then the job page.
                case CID_IEExtendedPrintJob:
                    if (IsChecked("IEExtendedSettings"))
                        if (!((PrnIEExGlobal)formsRegistry["IEExtendedSettings"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("IEExtendedSettings");
                            return false;
                        }
                    if (IsChecked("IEExtendedPrintJob"))
                        if (!((PrnIEExPJ)formsRegistry["IEExtendedPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("IEExtendedPrintJob");
                            return false;
                        }
                    break;
                case CID_HTMLPrintJob:
                    if (IsChecked("HTMLPrintJob"))
                        if (!((PrnHtmlPJ)formsRegistry["HTMLPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("HTMLPrintJob");
                            return false;
                        }
                    break;
                case CID_WordPrintJob:
                    if (IsChecked("WordPrintJob"))
                        if (!((PrnWordPJ)formsRegistry["WordPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("WordPrintJob");
                            return false;
                        }
                    break;
                // Both WordPrintJobEx keys validate the same page; the variant changes only how
                // the page is shown and applied.
                case CID_WordPrintJobEx_XPS:
                case CID_WordPrintJobEx_Native:
                    if (IsChecked("WordPrintJobEx"))
                        if (!((PrnWordXpsPJ)formsRegistry["WordPrintJobEx"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("WordPrintJobEx");
                            return false;
                        }
                    break;
                case CID_ExcelPrintJob:
                    if (IsChecked("ExcelPrintJob"))
                        if (!((PrnExcelPJ)formsRegistry["ExcelPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("ExcelPrintJob");
                            return false;
                        }
                    break;
                case CID_ExcelPrintJobEx_XPS:
                case CID_ExcelPrintJobEx_Native:
                    if (IsChecked("ExcelPrintJobEx"))
                        if (!((PrnExcelXpsPJ)formsRegistry["ExcelPrintJobEx"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("ExcelPrintJobEx");
                            return false;
                        }
                    break;
                case CID_PowerPointPrintJob:
                    if (IsChecked("PowerPointPrintJob"))
                        if (!((PrnPowerPointPJ)formsRegistry["PowerPointPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PowerPointPrintJob");
                            return false;
                        }
                    break;
                case CID_PowerPointPrintJobEx_XPS:
                case CID_PowerPointPrintJobEx_Native:
                    if (IsChecked("PowerPointPrintJobEx"))
                        if (!((PrnPowerPointXpsPJ)formsRegistry["PowerPointPrintJobEx"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PowerPointPrintJobEx");
                            return false;
                        }
                    break;
                case CID_PublisherPrintJob:
                    if (IsChecked("PublisherPrintJob"))
                        if (!((PrnPublisherPJ)formsRegistry["PublisherPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PublisherPrintJob");
                            return false;
                        }
                    break;
                case CID_PublisherPrintJobEx_XPS:
                case CID_PublisherPrintJobEx_Native:
                    if (IsChecked("PublisherPrintJobEx"))
                        if (!((PrnPublisherXpsPJ)formsRegistry["PublisherPrintJobEx"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("PublisherPrintJobEx");
                            return false;
                        }
                    break;
                case CID_OutlookPrintJob:
                    if (IsChecked("OutlookPrintJob"))
                        if (!((PrnOutlookPJ)formsRegistry["OutlookPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("OutlookPrintJob");
                            return false;
                        }
                    break;
                case CID_VisioPrintJob:
                    if (IsChecked("VisioPrintJob"))
                        if (!((PrnVisioPJ)formsRegistry["VisioPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("VisioPrintJob");
                            return false;
                        }
                    break;
                case CID_VisioPrintJobEx_XPS:
                case CID_VisioPrintJobEx_Native:
                    if (IsChecked("VisioPrintJobEx"))
                        if (!((PrnVisioXpsPJ)formsRegistry["VisioPrintJobEx"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("VisioPrintJobEx");
                            return false;
                        }
                    break;
                // All four OpenOfficePrintJob keys share one page, whichever document type led to
                // them.
                case CID_Word_OpenOfficePrintJob:
                case CID_Excel_OpenOfficePrintJob:
                case CID_PowerPoint_OpenOfficePrintJob:
                case CID_OpenOfficePrintJob:
                    if (IsChecked("OpenOfficePrintJob"))
                        if (!((PrnOpenOfficePJ)formsRegistry["OpenOfficePrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("OpenOfficePrintJob");
                            return false;
                        }
                    break;
                case CID_GenericPrintJob:
                    if (IsChecked("GenericPrintJob"))
                        if (!((PrnGenericPJ)formsRegistry["GenericPrintJob"]).ValidateControls(ValidationMode.MessageBox, CloseCodeView))
                        {
                            Select("GenericPrintJob");
                            return false;
                        }
                    break;
                // Automatic and image jobs have no class page to check.
                case CID_PrintJob:
                case CID_ImagePrintJob:
                    break;
                // Reached only if a key exists in printJobClassesStr without a matching case in
                // this switch.
                default:
                    MessageBox.Show("Internal error", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
            }

            // Example: with PDF/A on and both encryption and signing on, the text reads "PDF/A
            // does not support encryption or digital signatures." and the encryption page is
            // selected; with only signing on, the signature page is selected instead. The page is
            // selected even when showMessages is false.
            if ((isPDFA || isPDFX) && (isEncrypt || isDigitalSign))
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (isPDFA && isPDFX)
                    sb.Append("PDF/A and PDF/X do ");
                else if (isPDFA)
                    sb.Append("PDF/A does ");
                else
                    sb.Append("PDF/X does ");
                sb.Append("not support ");
                if (isEncrypt)
                {
                    if (isDigitalSign)
                        sb.Append("encryption or digital signatures.");
                    else
                        sb.Append("encryption.");
                    Select("PDFSettings.Encrypt");
                }
                else if (isDigitalSign)
                {
                    sb.Append("digital signatures.");
                    Select("PDFSettings.Signature");
                }
                if (showMessages)
                    MessageBox.Show(sb.ToString(), "Incompatible Settings", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // Both encryption and signing must be on to trip this rule; either one alone passes.
            // No class key sets both isWebKit and isOOo.
            if ((isWebKit || isOOo) && (isEncrypt && isDigitalSign))
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                if (isWebKit)
                    sb.Append("HTMLPrintJob");
                else
                    sb.Append("OpenOfficePrintJob");
                sb.Append(" does not support encryption and digital signatures at the same time.");
                if (showMessages)
                    MessageBox.Show(sb.ToString(), "Incompatible Settings", MessageBoxButton.OK, MessageBoxImage.Hand);
                return false;
            }

            // The file name warning comes only after every check has passed, and it does not
            // change the result.
            if (warnAboutHardcodedFilenames & hardcodedFilenames)
                MessageBox.Show("You have some absolute file names hard-coded in your program. Those files must be present when you distribute or execute your code.", "Warning", MessageBoxButton.OK, MessageBoxImage.Asterisk);

            return true;
        }

        // consolidates all output lines to one string
        private string RunExeReadOutput(string filename, string arguments)
        {
            // Starts the program hidden, with both output streams redirected and read
            // asynchronously into one buffer, so neither pipe fills up and stalls the child. Lines
            // from the two streams are interleaved in the order they arrive. Any failure to start
            // or read shows a message naming the program and returns an empty string.
            try
            {
                Process p = new Process();
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.CreateNoWindow = true;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.FileName = filename;
                p.StartInfo.Arguments = arguments;
                p.Start();
                var sb = new System.Text.StringBuilder();
                // At end of stream each event fires once more with null Data, and AppendLine(null)
                // adds a bare line break. A run with no output therefore returns "\r\n\r\n", which
                // DoRunInterpreter treats as empty.
                p.OutputDataReceived += (sender, args) => sb.AppendLine(args.Data);
                p.ErrorDataReceived += (sender, args) => sb.AppendLine(args.Data);
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                // The parameterless WaitForExit also waits for the asynchronous readers to reach
                // end of stream, so the buffer is complete when it returns.
                p.WaitForExit();
                p.Close();
                return sb.ToString();
            }
            catch (Exception)
            {
                MessageBox.Show(String.Format("Could not execute {0}.", filename), "Execution Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                return String.Empty;
            }
        }

        /// <summary>
        /// Runs the generated PHP or Python program with the installed interpreter. The project is
        /// saved into the temp run folder, the wrapper library is copied beside it, the interpreter
        /// runs TestPrinter with the input and output names, and any real output is shown in a
        /// console window. The finally deletes the whole temp folder, so the next run starts in an
        /// empty folder, which DoSaveProject needs because it refuses to overwrite files.
        /// </summary>
        private bool DoRunInterpreter(string inputFilename, string outputFilename, string language)
        {
            // The folder name is fixed for the window, so the folder is recreated here after the
            // previous run's cleanup.
            if (!System.IO.Directory.Exists(this.tempRunPath))
                System.IO.Directory.CreateDirectory(this.tempRunPath);
            try
            {
                if (!DoSaveProject(language, this.tempRunPath))
                    return false;

                string fileExt = string.Empty;
                string interpreterExe = string.Empty;

                // Only PHP and Python are handled; any other language leaves both names empty.
                switch (language)
                {
                    case "PHP":
                        fileExt = "php";
                        interpreterExe = "php.exe";
                        break;
                    case "Python":
                        fileExt = "py";
                        interpreterExe = "python.exe";
                        break;
                }

                try
                {
                    // If the library copy fails, the run ends with false and no message.
                    System.IO.File.Copy(System.IO.Path.Combine(this.programPath, String.Format("easyPDFPrinter.{0}", fileExt)), System.IO.Path.Combine(this.tempRunPath, String.Format("easyPDFPrinter.{0}", fileExt)), true);
                }
                catch
                {
                    return false;
                }

                string output;
                try
                {
                    // Example arguments: "<temp>\TestPrinter.py" "in.docx" "out.pdf". Each path is
                    // quoted so spaces survive. The interpreter is named without a path, so the
                    // system's executable search decides which one runs.
                    output = RunExeReadOutput(interpreterExe, string.Format("\"{0}\" \"{1}\" \"{2}\"", System.IO.Path.Combine(this.tempRunPath, String.Format("TestPrinter.{0}", fileExt)), inputFilename, outputFilename));
                }
                catch
                {
                    MessageBox.Show(String.Format("Could not execute {0}.", interpreterExe), "Execution Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }
                
                // Output that is only the line breaks produced by empty streams (one or two) is
                // not shown.
                if ((output != null) && (output.Length > 0) && (output != "\r\n") && (output != "\r\n\r\n"))
                {
                    var conWin = new WindowConsole();
                    conWin.Owner = this;
                    conWin.Text = output;
                    conWin.ShowDialog();
                }

                return true;
            }
            finally
            {
                System.IO.Directory.Delete(this.tempRunPath, true);
            }
        }

        /// <summary>
        /// Thin wrappers that fix the language for the debug branch of DoRunProgram.
        /// </summary>
        private bool DoRunPHP(string inputFilename, string outputFilename)
        {
            return DoRunInterpreter(inputFilename, outputFilename, "PHP");
        }

        private bool DoRunPython(string inputFilename, string outputFilename)
        {
            return DoRunInterpreter(inputFilename, outputFilename, "Python");
        }

        /// <summary>
        /// Performs a real conversion with the settings on the checked pages. It validates first,
        /// and in debug mode it hands PHP and Python to the interpreter. Every other case goes
        /// through an in-process Printer: the job object is picked by class key, the pages are
        /// applied in group order and then class order, and PrintOut converts inputFilename into
        /// outputFilename. Returns false after any validation or library error, once a message has
        /// been shown.
        /// </summary>
        private bool DoRunProgram(string inputFilename, string outputFilename)
        {
            if (!ValidateProgram(true, false))
                return false;

            if (this.debugMode)
            {
                // Only PHP and Python leave here; C#, VB.NET and Java fall through to the
                // in-process run even in debug mode.
                switch (comboBoxLangauge.Text)
                {
                    case "PHP":
                        return DoRunPHP(inputFilename, outputFilename);
                    case "Python":
                        return DoRunPython(inputFilename, outputFilename);
                }
            }

            // The key is read once, and every switch below uses this copy.
            int currentIndex = currentClassID;
            using (TORMENEX.easyPDF.Printer.Printer printer = new TORMENEX.easyPDF.Printer.Printer())
            {
                // An empty key leaves the printer's own licensing in place.
                if (this.oem)
                {
                    string key = ((PageLicenseKey)formsRegistry["LicenseKey"]).LicenseKey;
                    if (key.Length > 0)
                        printer.LicenseKey = key;
                }

                TORMENEX.easyPDF.Printer.PrintJob pj = null;
                try
                {
                    // The XPS and Native keys of one Office family use the same job object; the
                    // variant is applied later through the page or through the NativeOfficePDF
                    // flag.
                    switch (currentIndex)
                    {
                        case CID_PrintJob: pj = printer.PrintJob; break;
                        case CID_IEPrintJob: pj = printer.IEPrintJob; break;
                        case CID_IEExtendedPrintJob: pj = printer.IEExtendedPrintJob; break;
                        case CID_HTMLPrintJob: pj = printer.HTMLPrintJob; break;
                        case CID_WordPrintJob: pj = printer.WordPrintJob; break;
                        case CID_WordPrintJobEx_XPS:
                        case CID_WordPrintJobEx_Native: pj = printer.WordPrintJobEx; break;
                        case CID_ExcelPrintJob: pj = printer.ExcelPrintJob; break;
                        case CID_ExcelPrintJobEx_XPS:
                        case CID_ExcelPrintJobEx_Native: pj = printer.ExcelPrintJobEx; break;
                        case CID_PowerPointPrintJob: pj = printer.PowerPointPrintJob; break;
                        case CID_PowerPointPrintJobEx_XPS:
                        case CID_PowerPointPrintJobEx_Native: pj = printer.PowerPointPrintJobEx; break;
                        case CID_PublisherPrintJob: pj = printer.PublisherPrintJob; break;
                        case CID_PublisherPrintJobEx_XPS:
                        case CID_PublisherPrintJobEx_Native: pj = printer.PublisherPrintJobEx; break;
                        case CID_OutlookPrintJob: pj = printer.OutlookPrintJob; break;
                        case CID_VisioPrintJob: pj = printer.VisioPrintJob; break;
                        case CID_VisioPrintJobEx_XPS:
                        case CID_VisioPrintJobEx_Native: pj = printer.VisioPrintJobEx; break;
                        case CID_ImagePrintJob: pj = printer.ImagePrintJob; break;
                        case CID_Word_OpenOfficePrintJob:
                        case CID_Excel_OpenOfficePrintJob:
                        case CID_PowerPoint_OpenOfficePrintJob:
                        case CID_OpenOfficePrintJob: pj = printer.OpenOfficePrintJob; break;
                        case CID_GenericPrintJob: pj = printer.GenericPrintJob; break;
                        default:
                            MessageBox.Show("Internal error", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                    }

                    // Stamp and watermark pages receive this PDFSetting object, while the other
                    // PDF pages receive the job itself.
                    PDFSetting pdfSettings = pj.PDFSetting;

                    // Pages are applied in the same group order that ValidateProgram used to check
                    // them.
                    foreach (String typ in printJobClassesStr[currentIndex])
                    {
                        if (typ == "[basic]")
                        {
                            // Printer settings are saved as soon as they are applied, so they
                            // outlast this run.
                            if (IsChecked("PrinterSettings"))
                            {
                                PrinterSetting prtSettings = printer.PrinterSetting;
                                ((PrnPrnSettings)formsRegistry["PrinterSettings"]).SettingsFromForm(prtSettings, String.Empty, this.oem);
                                prtSettings.Save();
                            }
                            if (IsChecked("PDFSettings.Font"))
                                ((PrnPdfFont)formsRegistry["PDFSettings.Font"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Image"))
                                ((PrnPdfImage)formsRegistry["PDFSettings.Image"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Metadata"))
                                ((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Stamps"))
                                ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).SettingsFromForm(pdfSettings, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Watermarks"))
                                ((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).SettingsFromForm(pdfSettings, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Viewer"))
                                ((PrnPdfViewer)formsRegistry["PDFSettings.Viewer"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Encrypt"))
                                ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Signature"))
                                ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Standard"))
                                ((PrnPdfStandards)formsRegistry["PDFSettings.Standard"]).SettingsFromForm(pj, String.Empty, this.oem);
                            // The general job page also receives the printer, unlike the other
                            // pages.
                            if (IsChecked("PrintJob"))
                                ((PrnPrintJob)formsRegistry["PrintJob"]).SettingsFromForm(printer, pj, String.Empty, this.oem);
                        }
                        else if (typ == "[webkit]")
                        {
                            if (IsChecked("PDFSettings.Metadata"))
                                ((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Stamps"))
                                ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).SettingsFromForm(pdfSettings, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Watermarks"))
                                ((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).SettingsFromForm(pdfSettings, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Encrypt"))
                                ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Signature"))
                                ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PrintJob"))
                                ((PrnPrintJob)formsRegistry["PrintJob"]).SettingsFromForm(printer, pj, String.Empty, this.oem);
                        }
                        else if (typ == "[ooo]")
                        {
                            if (IsChecked("PDFSettings.Image (OO)"))
                                ((PrnPdfImageOoo)formsRegistry["PDFSettings.Image (OO)"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Metadata"))
                                ((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Stamps"))
                                ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).SettingsFromForm(pdfSettings, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Watermarks"))
                                ((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).SettingsFromForm(pdfSettings, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Viewer (OO)"))
                                ((PrnPdfViewerOoo)formsRegistry["PDFSettings.Viewer (OO)"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Encrypt"))
                                ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PDFSettings.Signature"))
                                ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).SettingsFromForm(pj, String.Empty, this.oem);
                            if (IsChecked("PrintJob"))
                                ((PrnPrintJob)formsRegistry["PrintJob"]).SettingsFromForm(printer, pj, String.Empty, this.oem);
                        }
                        else if (typ == "[nativeOffice]")
                        {
                            if (IsChecked("PrintJob"))
                                ((PrnPrintJob)formsRegistry["PrintJob"]).SettingsFromForm(printer, pj, String.Empty, this.oem);
                        }
                    }

                    // Class pages are applied after the group pages, so their values are set last.
                    switch (currentIndex)
                    {
                        case CID_IEPrintJob:
                            if (IsChecked("IESettings"))
                            {
                                ((PrnIEGlobal)formsRegistry["IESettings"]).SettingsFromForm(printer.IEPrintJob.IESetting, String.Empty, this.oem);
                                // IE global settings are saved right away, like the printer
                                // settings.
                                printer.IEPrintJob.IESetting.Save();
                            }
                            if (IsChecked("IEPrintJob"))
                                ((PrnIEPJ)formsRegistry["IEPrintJob"]).SettingsFromForm(printer.IEPrintJob, String.Empty, this.oem);
                            break;
                        case CID_IEExtendedPrintJob:
                            if (IsChecked("IEExtendedSettings"))
                            {
                                ((PrnIEExGlobal)formsRegistry["IEExtendedSettings"]).SettingsFromForm(printer.IEExtendedPrintJob.IEExtendedSetting, String.Empty, this.oem);
                                printer.IEExtendedPrintJob.IEExtendedSetting.Save();
                            }
                            if (IsChecked("IEExtendedPrintJob"))
                                ((PrnIEExPJ)formsRegistry["IEExtendedPrintJob"]).SettingsFromForm(printer.IEExtendedPrintJob, String.Empty, this.oem);
                            break;
                        case CID_HTMLPrintJob:
                            if (IsChecked("HTMLPrintJob"))
                                ((PrnHtmlPJ)formsRegistry["HTMLPrintJob"]).SettingsFromForm(printer.HTMLPrintJob, String.Empty, this.oem);
                            break;
                        case CID_WordPrintJob:
                            if (IsChecked("WordPrintJob"))
                                ((PrnWordPJ)formsRegistry["WordPrintJob"]).SettingsFromForm(printer.WordPrintJob, String.Empty, this.oem);
                            break;
                        case CID_WordPrintJobEx_XPS:
                            // The variant string "XPS" or "Native" tells the shared page which
                            // mode to apply.
                            if (IsChecked("WordPrintJobEx"))
                                ((PrnWordXpsPJ)formsRegistry["WordPrintJobEx"]).SettingsFromForm(printer.WordPrintJobEx, "XPS", this.oem);
                            break;
                        case CID_WordPrintJobEx_Native:
                            // With the page unchecked, the Native key still turns on
                            // NativeOfficePDF directly, so the Native choice differs from XPS even
                            // when no page settings are applied.
                            if (IsChecked("WordPrintJobEx"))
                                ((PrnWordXpsPJ)formsRegistry["WordPrintJobEx"]).SettingsFromForm(printer.WordPrintJobEx, "Native", this.oem);
                            else
                                printer.WordPrintJobEx.NativeOfficePDF = true;
                            break;
                        case CID_ExcelPrintJob:
                            if (IsChecked("ExcelPrintJob"))
                                ((PrnExcelPJ)formsRegistry["ExcelPrintJob"]).SettingsFromForm(printer.ExcelPrintJob, String.Empty, this.oem);
                            break;
                        case CID_ExcelPrintJobEx_XPS:
                            if (IsChecked("ExcelPrintJobEx"))
                                ((PrnExcelXpsPJ)formsRegistry["ExcelPrintJobEx"]).SettingsFromForm(printer.ExcelPrintJobEx, "XPS", this.oem);
                            break;
                        case CID_ExcelPrintJobEx_Native:
                            if (IsChecked("ExcelPrintJobEx"))
                                ((PrnExcelXpsPJ)formsRegistry["ExcelPrintJobEx"]).SettingsFromForm(printer.ExcelPrintJobEx, "Native", this.oem);
                            else
                                printer.ExcelPrintJobEx.NativeOfficePDF = true;
                            break;
                        case CID_PowerPointPrintJob:
                            if (IsChecked("PowerPointPrintJob"))
                                ((PrnPowerPointPJ)formsRegistry["PowerPointPrintJob"]).SettingsFromForm(printer.PowerPointPrintJob, String.Empty, this.oem);
                            break;
                        case CID_PowerPointPrintJobEx_XPS:
                            if (IsChecked("PowerPointPrintJobEx"))
                                ((PrnPowerPointXpsPJ)formsRegistry["PowerPointPrintJobEx"]).SettingsFromForm(printer.PowerPointPrintJobEx, "XPS", this.oem);
                            break;
                        case CID_PowerPointPrintJobEx_Native:
                            if (IsChecked("PowerPointPrintJobEx"))
                                ((PrnPowerPointXpsPJ)formsRegistry["PowerPointPrintJobEx"]).SettingsFromForm(printer.PowerPointPrintJobEx, "Native", this.oem);
                            else
                                printer.PowerPointPrintJobEx.NativeOfficePDF = true;
                            break;
                        case CID_PublisherPrintJob:
                            if (IsChecked("PublisherPrintJob"))
                                ((PrnPublisherPJ)formsRegistry["PublisherPrintJob"]).SettingsFromForm(printer.PublisherPrintJob, String.Empty, this.oem);
                            break;
                        case CID_PublisherPrintJobEx_XPS:
                            if (IsChecked("PublisherPrintJobEx"))
                                ((PrnPublisherXpsPJ)formsRegistry["PublisherPrintJobEx"]).SettingsFromForm(printer.PublisherPrintJobEx, "XPS", this.oem);
                            break;
                        case CID_PublisherPrintJobEx_Native:
                            if (IsChecked("PublisherPrintJobEx"))
                                ((PrnPublisherXpsPJ)formsRegistry["PublisherPrintJobEx"]).SettingsFromForm(printer.PublisherPrintJobEx, "Native", this.oem);
                            else
                                printer.PublisherPrintJobEx.NativeOfficePDF = true;
                            break;
                        case CID_OutlookPrintJob:
                            if (IsChecked("OutlookPrintJob"))
                                ((PrnOutlookPJ)formsRegistry["OutlookPrintJob"]).SettingsFromForm(printer.OutlookPrintJob, String.Empty, this.oem);
                            break;
                        case CID_VisioPrintJob:
                            if (IsChecked("VisioPrintJob"))
                                ((PrnVisioPJ)formsRegistry["VisioPrintJob"]).SettingsFromForm(printer.VisioPrintJob, String.Empty, this.oem);
                            break;
                        case CID_VisioPrintJobEx_XPS:
                            if (IsChecked("VisioPrintJobEx"))
                                ((PrnVisioXpsPJ)formsRegistry["VisioPrintJobEx"]).SettingsFromForm(printer.VisioPrintJobEx, "XPS", this.oem);
                            break;
                        case CID_VisioPrintJobEx_Native:
                            if (IsChecked("VisioPrintJobEx"))
                                ((PrnVisioXpsPJ)formsRegistry["VisioPrintJobEx"]).SettingsFromForm(printer.VisioPrintJobEx, "Native", this.oem);
                            else
                                printer.VisioPrintJobEx.NativeOfficePDF = true;
                            break;
                        case CID_Word_OpenOfficePrintJob:
                        case CID_Excel_OpenOfficePrintJob:
                        case CID_PowerPoint_OpenOfficePrintJob:
                        case CID_OpenOfficePrintJob:
                            if (IsChecked("OpenOfficePrintJob"))
                                ((PrnOpenOfficePJ)formsRegistry["OpenOfficePrintJob"]).SettingsFromForm(printer.OpenOfficePrintJob, String.Empty, this.oem);
                            break;
                        case CID_GenericPrintJob:
                            if (IsChecked("GenericPrintJob"))
                                ((PrnGenericPJ)formsRegistry["GenericPrintJob"]).SettingsFromForm(printer.GenericPrintJob, String.Empty, this.oem);
                            break;
                        case CID_PrintJob:
                        case CID_ImagePrintJob:
                            break;
                        default:
                            MessageBox.Show("Internal error", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                            return false;
                    }
                }
                catch (PrinterException ex)
                {
                    // An expired license gets a Yes/No offer to open the trial-extension page in
                    // the browser; any other settings error shows the library's message. Both end
                    // the run with false.
                    if (ex.ErrorCode == prnResult.PRN_R_LICENSE_EXPIRED)
                    {
                        if (MessageBox.Show("Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.", "License Expired", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                            Process.Start("http://www.sdk-vendor.example/faqs/requesting-trial-extension.htm");
                    }
                    else
                        MessageBox.Show(ex.Message, "Settings Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return false;
                }

                try
                {
                    // The wait cursor is set for the whole conversion, and the finally clears it
                    // however PrintOut ends.
                    Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
                    pj.PrintOut(inputFilename, outputFilename);
                }
                catch (PrinterException ex)
                {
                    if (ex.ErrorCode == prnResult.PRN_R_LICENSE_EXPIRED)
                    {
                        if (MessageBox.Show("Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.", "License Expired", MessageBoxButton.YesNo, MessageBoxImage.Exclamation) == MessageBoxResult.Yes)
                            Process.Start("http://www.sdk-vendor.example/faqs/requesting-trial-extension.htm");
                    }
                    else
                    {
                        String strMessage;
                        String strTitle;
                        // A conversion failure is reported by stage: the three print-related
                        // conversion results show the printer message, and any other result shows
                        // the conversion message.
                        if (ex.ErrorCode == prnResult.PRN_R_CONVERSION_FAILED)
                        {
                            if ((pj.ConversionResult == prnConversionResult.PRN_CR_UNKNOWN_PRINT) || (pj.ConversionResult == prnConversionResult.PRN_CR_CONVERSION_PRINT) || (pj.ConversionResult == prnConversionResult.PRN_CR_PROCESS_GONE_PRINT))
                            {
                                strTitle = "Print Error";
                                strMessage = String.Format("Print error: {0}", pj.PrinterResultMessage);
                            }
                            else
                            {
                                strTitle = "Conversion Error";
                                strMessage = String.Format("Conversion error: {0}", pj.ConversionResultMessage);
                            }
                        }
                        else
                        {
                            strTitle = "Error";
                            strMessage = String.Format("Error: {0}", ex.Message);
                        }
                        MessageBox.Show(strMessage, strTitle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    return false;
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }

            return true;
        }

        /// <summary>
        /// Emits the pdfSettings declaration at most once per generated program, and the ref flag
        /// carries that fact between calls. Example: with the font and image pages checked, the
        /// font block emits the declaration and sets the flag, and the image block emits nothing
        /// here.
        /// </summary>
        private void GeneratePDFSetting(ICodeGenerator codeGen, ref bool pdfSettingExists)
        {
            if (pdfSettingExists)
                return;
            pdfSettingExists = true;
            codeGen.DeclareAndAssign("PDFSetting", "pdfSettings");
            codeGen.MemberProperty("printjob", "PDFSetting");
            codeGen.End();
        }

        /// <summary>
        /// Builds source text for a language as the prologue s1, then the generated body, then the
        /// epilogue s2. The body mirrors DoRunProgram: create the printer, set the license key if
        /// any, pick the job by class key, emit each checked page's code in group order and then
        /// class order, call PrintOut, catch PrinterException and dispose the printer. gui=true
        /// turns C# and VB.NET output into a RunProgram function plus a Main that uses the
        /// arguments or opens FormRun; the other languages ignore it. Returns "" after an internal
        /// error.
        /// </summary>
        private string GenerateMainCode(string language, bool gui)
        {
            int currentIndex = currentClassID;
            ICodeGenerator codeGen;
            string s1, s2;
            // Any language name not listed falls to the C# default, so "C#" itself needs no case.
            switch (language)
            {
                case "VB.NET":
                    codeGen = new VBNetGenerator();
                    // The number of Tab calls matches how deeply each prologue nests the body:
                    // three levels for C# (namespace, class, method), two for VB.NET and Java, and
                    // none for the top-level PHP and Python scripts.
                    codeGen.Tab();
                    codeGen.Tab();
                    s1 = "Imports TORMENEX.easyPDF.Printer\r\n\r\nModule TestPrinter\r\n   Sub Main(Args As String())\r\n      If Args.Length <> 2 Then\r\n         Return\r\n      End If\r\n\r\n      Dim inputFileName As String = Args(0)\r\n      Dim outputFileName As String = Args(1)\r\n";
                    s2 = "   End Sub\r\nEnd Module\r\n";
                    // The VB.NET GUI variant makes the body a RunProgram function. Main calls it
                    // when given two arguments; otherwise it marks the process DPI aware on
                    // Windows version 6 or later and opens the form.
                    if (gui)
                    {
                        s1 = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.Printer\r\n\r\nModule TestPrinter\r\n   Public Function RunProgram(inputFileName As String, outputFileName As String, console As Boolean) As Boolean\r\n";
                        s2 = "   End Function\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length = 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         RunProgram(inputFileName, outputFileName, True)\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n";
                    }
                    break;
                case "Java":
                    codeGen = new JavaGenerator();
                    codeGen.Tab();
                    codeGen.Tab();
                    // Java resolves both arguments to canonical paths before passing them on.
                    s1 = "import com.tormenex.easypdf.printer.*;\r\nimport java.io.File;\r\n\r\npublic class TestPrinter\r\n{\r\n   public static void main(String[] args) throws Exception\r\n   {\r\n      if(args.length != 2)\r\n         return;\r\n\r\n      File inputFile = new File(args[0]);\r\n      String inputFileName = inputFile.getCanonicalPath();\r\n\r\n      File outputFile = new File(args[1]);\r\n      String outputFileName = outputFile.getCanonicalPath();\r\n\r\n";
                    s2 = "   }\r\n}\r\n";
                    break;
                case "PHP":
                    codeGen = new PHPGenerator();
                    // $argv also holds the script name, so two user arguments give a count of 3.
                    // The output name is rebuilt from the realpath of its folder because realpath
                    // returns false for a file that does not exist yet.
                    s1 = "<?php\r\nrequire(\"easyPDFPrinter.php\");\r\n\r\nif(count($argv) != 3)\r\n{\r\n   echo \"Please pass input file name and output file name.\\n\";\r\n   return;\r\n}\r\n$inputFileName = realpath($argv[1]);\r\nif(!file_exists(dirname($argv[2])))\r\n{\r\n   echo \"Invalid output file name.\\n\";\r\n\treturn;\r\n}\r\n$outputFileName = rtrim(realpath(dirname($argv[2])), DIRECTORY_SEPARATOR) . DIRECTORY_SEPARATOR . basename($argv[2]);\r\n\r\n";
                    s2 = "?>\r\n";
                    break;
                case "Python":
                    codeGen = new PythonGenerator();
                    // sys.argv also counts the script, hence the check for 3.
                    s1 = "import easyPDFPrinter\r\nimport sys\r\nimport os.path\r\n\r\nif len(sys.argv) != 3:\r\n   print(\"Please pass input file name and output file name.\")\r\n   sys.exit()\r\ninputFileName = os.path.realpath(sys.argv[1])\r\noutputFileName = os.path.realpath(sys.argv[2])\r\n\r\n";
                    s2 = "";
                    break;
                default: // C#
                    codeGen = new CsharpGenerator();
                    codeGen.Tab();
                    codeGen.Tab();
                    codeGen.Tab();
                    // The C# console prologue needs exactly two arguments and returns silently
                    // otherwise.
                    s1 = "using TORMENEX.easyPDF.Printer;\r\n\r\nnamespace TestPrinter\r\n{\r\n   class Program\r\n   {\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length != 2)\r\n            return;\r\n\r\n         string inputFileName = args[0];\r\n         string outputFileName = args[1];\r\n";
                    s2 = "      }\r\n   }\r\n}\r\n";
                    if (gui)
                    {
                        // The C# GUI prologue turns the body into RunProgram(inputFileName,
                        // outputFileName, console). The epilogue's Main calls it directly when
                        // given two arguments and otherwise starts FormRun.
                        s1 = "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.Printer;\r\n\r\nnamespace TestPrinter\r\n{\r\n   class Program\r\n   {\r\n      public static bool RunProgram(string inputFileName, string outputFileName, bool console)\r\n      {\r\n";
                        s2 = "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length == 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            RunProgram(inputFileName, outputFileName, true);\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n";
                    }
                    break;
            }

            // The printer is created before the try, so the generated finally can dispose it.
            codeGen.DeclareAndConstruct("Printer", "printer");
            codeGen.End();
            // Only Java output sets useLoader to false on the new printer.
            if (language == "Java")
            {
                codeGen.Assign("printer.useLoader");
                codeGen.BoolVariable("false");
                codeGen.End();
            }
            // Everything up to PrintOut is placed inside the generated try block.
            codeGen.Try();

            // The entered key is written into the source as a string literal.
            if (this.oem)
            {
                string key = ((PageLicenseKey)formsRegistry["LicenseKey"]).LicenseKey;
                if (key.Length > 0)
                {
                    codeGen.SetProperty("printer", "LicenseKey");
                    codeGen.ArgString(key);
                    codeGen.End();
                }
            }

            switch (currentIndex)
            {
                case CID_PrintJob:
                    // Every case names the variable printjob, which the page code and the PrintOut
                    // call that follow refer to.
                    codeGen.DeclareAndAssign("PrintJob", "printjob");
                    codeGen.MemberProperty("printer", "PrintJob");
                    codeGen.End();
                    break;
                case CID_IEPrintJob:
                    codeGen.DeclareAndAssign("IEPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "IEPrintJob");
                    codeGen.End();
                    break;
                case CID_IEExtendedPrintJob:
                    codeGen.DeclareAndAssign("IEExtendedPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "IEExtendedPrintJob");
                    codeGen.End();
                    break;
                case CID_HTMLPrintJob:
                    codeGen.DeclareAndAssign("HTMLPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "HTMLPrintJob");
                    codeGen.End();
                    break;
                case CID_WordPrintJob:
                    codeGen.DeclareAndAssign("WordPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "WordPrintJob");
                    codeGen.End();
                    break;
                case CID_WordPrintJobEx_XPS:
                case CID_WordPrintJobEx_Native:
                    codeGen.DeclareAndAssign("WordPrintJobEx", "printjob");
                    codeGen.MemberProperty("printer", "WordPrintJobEx");
                    codeGen.End();
                    break;
                case CID_ExcelPrintJob:
                    codeGen.DeclareAndAssign("ExcelPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "ExcelPrintJob");
                    codeGen.End();
                    break;
                case CID_ExcelPrintJobEx_XPS:
                case CID_ExcelPrintJobEx_Native:
                    codeGen.DeclareAndAssign("ExcelPrintJobEx", "printjob");
                    codeGen.MemberProperty("printer", "ExcelPrintJobEx");
                    codeGen.End();
                    break;
                case CID_PowerPointPrintJob:
                    codeGen.DeclareAndAssign("PowerPointPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "PowerPointPrintJob");
                    codeGen.End();
                    break;
                case CID_PowerPointPrintJobEx_XPS:
                case CID_PowerPointPrintJobEx_Native:
                    codeGen.DeclareAndAssign("PowerPointPrintJobEx", "printjob");
                    codeGen.MemberProperty("printer", "PowerPointPrintJobEx");
                    codeGen.End();
                    break;
                case CID_PublisherPrintJob:
                    codeGen.DeclareAndAssign("PublisherPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "PublisherPrintJob");
                    codeGen.End();
                    break;
                case CID_PublisherPrintJobEx_XPS:
                case CID_PublisherPrintJobEx_Native:
                    codeGen.DeclareAndAssign("PublisherPrintJobEx", "printjob");
                    codeGen.MemberProperty("printer", "PublisherPrintJobEx");
                    codeGen.End();
                    break;
                case CID_OutlookPrintJob:
                    codeGen.DeclareAndAssign("OutlookPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "OutlookPrintJob");
                    codeGen.End();
                    break;
                case CID_VisioPrintJob:
                    codeGen.DeclareAndAssign("VisioPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "VisioPrintJob");
                    codeGen.End();
                    break;
                case CID_VisioPrintJobEx_XPS:
                case CID_VisioPrintJobEx_Native:
                    codeGen.DeclareAndAssign("VisioPrintJobEx", "printjob");
                    codeGen.MemberProperty("printer", "VisioPrintJobEx");
                    codeGen.End();
                    break;
                case CID_ImagePrintJob:
                    codeGen.DeclareAndAssign("ImagePrintJob", "printjob");
                    codeGen.MemberProperty("printer", "ImagePrintJob");
                    codeGen.End();
                    break;
                case CID_Word_OpenOfficePrintJob:
                case CID_Excel_OpenOfficePrintJob:
                case CID_PowerPoint_OpenOfficePrintJob:
                case CID_OpenOfficePrintJob:
                    codeGen.DeclareAndAssign("OpenOfficePrintJob", "printjob");
                    codeGen.MemberProperty("printer", "OpenOfficePrintJob");
                    codeGen.End();
                    break;
                case CID_GenericPrintJob:
                    codeGen.DeclareAndAssign("GenericPrintJob", "printjob");
                    codeGen.MemberProperty("printer", "GenericPrintJob");
                    codeGen.End();
                    break;
                default:
                    MessageBox.Show("Internal error", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return "";
            }

            // Records whether pdfSettings has been declared yet in the emitted code.
            bool pdfSettingExists = false;

            // The group blocks here must stay in step with ValidateProgram and DoRunProgram, so
            // the generated code does what a run in the explorer does.
            foreach (String typ in printJobClassesStr[currentIndex])
            {
                if (typ == "[basic]")
                {
                    if (IsChecked("PrinterSettings"))
                    {
                        ((PrnPrnSettings)formsRegistry["PrinterSettings"]).GenerateCode(codeGen, String.Empty, this.oem);
                        // A save call follows the printer settings code, as the run path saves
                        // them too.
                        codeGen.Call("printerSettings", "Save");
                        codeGen.End();
                    }
                    if (IsChecked("PDFSettings.Font"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfFont)formsRegistry["PDFSettings.Font"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Image"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfImage)formsRegistry["PDFSettings.Image"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Metadata"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Stamps"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Watermarks"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Viewer"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfViewer)formsRegistry["PDFSettings.Viewer"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Encrypt"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Signature"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Standard"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfStandards)formsRegistry["PDFSettings.Standard"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    // The general job page needs no pdfSettings variable, so no declaration is
                    // ensured for it.
                    if (IsChecked("PrintJob"))
                        ((PrnPrintJob)formsRegistry["PrintJob"]).GenerateCode(codeGen, string.Empty, this.oem);
                }
                else if (typ == "[webkit]")
                {
                    if (IsChecked("PDFSettings.Metadata"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Stamps"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Watermarks"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Encrypt"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Signature"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PrintJob"))
                        ((PrnPrintJob)formsRegistry["PrintJob"]).GenerateCode(codeGen, string.Empty, this.oem);
                }
                else if (typ == "[ooo]")
                {
                    if (IsChecked("PDFSettings.Image (OO)"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfImageOoo)formsRegistry["PDFSettings.Image (OO)"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Metadata"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfMetadata)formsRegistry["PDFSettings.Metadata"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Stamps"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfStamps)formsRegistry["PDFSettings.Stamps"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Watermarks"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfWatermarks)formsRegistry["PDFSettings.Watermarks"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Viewer (OO)"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfViewerOoo)formsRegistry["PDFSettings.Viewer (OO)"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Encrypt"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfEncrypt)formsRegistry["PDFSettings.Encrypt"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PDFSettings.Signature"))
                    {
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnPdfSignature)formsRegistry["PDFSettings.Signature"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    if (IsChecked("PrintJob"))
                        ((PrnPrintJob)formsRegistry["PrintJob"]).GenerateCode(codeGen, string.Empty, this.oem);
                }
                else if (typ == "[nativeOffice]")
                {
                    if (IsChecked("PrintJob"))
                        ((PrnPrintJob)formsRegistry["PrintJob"]).GenerateCode(codeGen, string.Empty, this.oem);
                }
            }

            switch (currentIndex)
            {
                case CID_IEPrintJob:
                    if (IsChecked("IESettings"))
                    {
                        ((PrnIEGlobal)formsRegistry["IESettings"]).GenerateCode(codeGen, String.Empty, this.oem);
                        // As in the run path, IE global settings are saved right after they are
                        // set.
                        codeGen.Call("ieSettings", "Save");
                        codeGen.End();
                    }
                    if (IsChecked("IEPrintJob"))
                        ((PrnIEPJ)formsRegistry["IEPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_IEExtendedPrintJob:
                    if (IsChecked("IEExtendedSettings"))
                    {
                        ((PrnIEExGlobal)formsRegistry["IEExtendedSettings"]).GenerateCode(codeGen, String.Empty, this.oem);
                        codeGen.Call("ieSettings", "Save");
                        codeGen.End();
                    }
                    if (IsChecked("IEExtendedPrintJob"))
                        ((PrnIEExPJ)formsRegistry["IEExtendedPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_HTMLPrintJob:
                    if (IsChecked("HTMLPrintJob"))
                        ((PrnHtmlPJ)formsRegistry["HTMLPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_WordPrintJob:
                    if (IsChecked("WordPrintJob"))
                        ((PrnWordPJ)formsRegistry["WordPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_WordPrintJobEx_XPS:
                    if (IsChecked("WordPrintJobEx"))
                        ((PrnWordXpsPJ)formsRegistry["WordPrintJobEx"]).GenerateCode(codeGen, "XPS", this.oem);
                    break;
                case CID_WordPrintJobEx_Native:
                    if (IsChecked("WordPrintJobEx"))
                        ((PrnWordXpsPJ)formsRegistry["WordPrintJobEx"]).GenerateCode(codeGen, "Native", this.oem);
                    else
                    {
                        // With the page unchecked, the Native key still emits NativeOfficePDF =
                        // true, as DoRunProgram sets it.
                        codeGen.SetProperty("printjob", "NativeOfficePDF");
                        codeGen.ArgBool(true);
                        codeGen.End();
                    }
                    break;
                case CID_ExcelPrintJob:
                    if (IsChecked("ExcelPrintJob"))
                        ((PrnExcelPJ)formsRegistry["ExcelPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_ExcelPrintJobEx_XPS:
                    if (IsChecked("ExcelPrintJobEx"))
                        ((PrnExcelXpsPJ)formsRegistry["ExcelPrintJobEx"]).GenerateCode(codeGen, "XPS", this.oem);
                    break;
                case CID_ExcelPrintJobEx_Native:
                    if (IsChecked("ExcelPrintJobEx"))
                        ((PrnExcelXpsPJ)formsRegistry["ExcelPrintJobEx"]).GenerateCode(codeGen, "Native", this.oem);
                    else
                    {
                        codeGen.SetProperty("printjob", "NativeOfficePDF");
                        codeGen.ArgBool(true);
                        codeGen.End();
                    }
                    break;
                case CID_PowerPointPrintJob:
                    if (IsChecked("PowerPointPrintJob"))
                        ((PrnPowerPointPJ)formsRegistry["PowerPointPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_PowerPointPrintJobEx_XPS:
                    if (IsChecked("PowerPointPrintJobEx"))
                        ((PrnPowerPointXpsPJ)formsRegistry["PowerPointPrintJobEx"]).GenerateCode(codeGen, "XPS", this.oem);
                    break;
                case CID_PowerPointPrintJobEx_Native:
                    if (IsChecked("PowerPointPrintJobEx"))
                        ((PrnPowerPointXpsPJ)formsRegistry["PowerPointPrintJobEx"]).GenerateCode(codeGen, "Native", this.oem);
                    else
                    {
                        codeGen.SetProperty("printjob", "NativeOfficePDF");
                        codeGen.ArgBool(true);
                        codeGen.End();
                    }
                    break;
                case CID_PublisherPrintJob:
                    if (IsChecked("PublisherPrintJob"))
                        ((PrnPublisherPJ)formsRegistry["PublisherPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_PublisherPrintJobEx_XPS:
                    if (IsChecked("PublisherPrintJobEx"))
                        ((PrnPublisherXpsPJ)formsRegistry["PublisherPrintJobEx"]).GenerateCode(codeGen, "XPS", this.oem);
                    break;
                case CID_PublisherPrintJobEx_Native:
                    if (IsChecked("PublisherPrintJobEx"))
                        ((PrnPublisherXpsPJ)formsRegistry["PublisherPrintJobEx"]).GenerateCode(codeGen, "Native", this.oem);
                    else
                    {
                        codeGen.SetProperty("printjob", "NativeOfficePDF");
                        codeGen.ArgBool(true);
                        codeGen.End();
                    }
                    break;
                case CID_OutlookPrintJob:
                    if (IsChecked("OutlookPrintJob"))
                        ((PrnOutlookPJ)formsRegistry["OutlookPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_VisioPrintJob:
                    if (IsChecked("VisioPrintJob"))
                        ((PrnVisioPJ)formsRegistry["VisioPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_VisioPrintJobEx_XPS:
                    if (IsChecked("VisioPrintJobEx"))
                        ((PrnVisioXpsPJ)formsRegistry["VisioPrintJobEx"]).GenerateCode(codeGen, "XPS", this.oem);
                    break;
                case CID_VisioPrintJobEx_Native:
                    if (IsChecked("VisioPrintJobEx"))
                        ((PrnVisioXpsPJ)formsRegistry["VisioPrintJobEx"]).GenerateCode(codeGen, "Native", this.oem);
                    else
                    {
                        codeGen.SetProperty("printjob", "NativeOfficePDF");
                        codeGen.ArgBool(true);
                        codeGen.End();
                    }
                    break;
                case CID_Word_OpenOfficePrintJob:
                case CID_Excel_OpenOfficePrintJob:
                case CID_PowerPoint_OpenOfficePrintJob:
                case CID_OpenOfficePrintJob:
                    if (IsChecked("OpenOfficePrintJob"))
                    {
                        // The declaration is ensured before the OpenOfficePrintJob page code, as
                        // it is for the PDF pages.
                        GeneratePDFSetting(codeGen, ref pdfSettingExists);
                        ((PrnOpenOfficePJ)formsRegistry["OpenOfficePrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    }
                    break;
                case CID_GenericPrintJob:
                    if (IsChecked("GenericPrintJob"))
                        ((PrnGenericPJ)formsRegistry["GenericPrintJob"]).GenerateCode(codeGen, String.Empty, this.oem);
                    break;
                case CID_PrintJob:
                case CID_ImagePrintJob:
                    break;
                default:
                    MessageBox.Show("Internal error", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return "";
            }

            // PrintOut uses the inputFileName and outputFileName variables that the prologue
            // declares.
            codeGen.Call("printjob", "PrintOut");
            codeGen.ArgVariable("inputFileName");
            codeGen.ArgVariable("outputFileName");
            codeGen.End();
            codeGen.Catch("PrinterException", "ex");
            // Only C# and VB.NET have the RunProgram wrapper, so only they get the console-or-GUI
            // error output and a return value.
            if (gui && (language != "Java") && (language != "PHP") && (language != "Python"))
            {
                codeGen.WriteExceptionToConsoleOrGui("ex");
                codeGen.Return();
                codeGen.ArgBool(false);
                codeGen.End();
            }
            else
                codeGen.WriteExceptionToConsole("ex");
            // The generated finally disposes the printer however the try ends.
            codeGen.Finally();
            codeGen.CallDispose("printer");
            codeGen.End();
            codeGen.EndTry();
            if (gui && (language != "Java") && (language != "PHP") && (language != "Python"))
            {
                codeGen.Return();
                codeGen.ArgBool(true);
                codeGen.End();
            }

            // Example: for C# without GUI the result is the using line and the Main header, then
            // the emitted statements, then the closing braces of Main, the class and the
            // namespace.
            return s1 + codeGen.ToString() + s2;
        }

        /// <summary>
        /// Shows the page for the selected list item, or the placeholder "Unchecked" page when the
        /// item is not checked. Before display, the name's "/variant" part configures shared pages:
        /// the five Office Ex pages switch to native mode only for "Native", and the general job
        /// page is told whether the Automatic document type is selected.
        /// </summary>
        private void UpdateClass(bool isItemChecked)
        {
            if (updatingClass)
                return;

            int sel = listBoxSelector.SelectedIndex;
            if (sel < 0) // happens when ItemsSource is set to null
                return;

            // Example: the selected name "PowerPointPrintJobEx/Native" gives page key
            // "PowerPointPrintJobEx" and variant "Native"; a name without a slash gives an empty
            // variant.
            String name = isItemChecked ? currentFormNames[sel] : "Unchecked";
            int slash = name.IndexOf('/');
            String fname = slash < 0 ? name : name.Substring(0, slash);
            String variant = slash < 0 ? String.Empty : name.Substring(slash + 1);

            Page newForm = formsRegistry[fname];
            // A null entry leaves the frame as it is but still records the selection below.
            if (newForm != null)
            {
                if (newForm is PrnWordXpsPJ)
                    ((PrnWordXpsPJ)newForm).SetNativeOffice(variant == "Native");
                else if (newForm is PrnExcelXpsPJ)
                    ((PrnExcelXpsPJ)newForm).SetNativeOffice(variant == "Native");
                else if (newForm is PrnPowerPointXpsPJ)
                    ((PrnPowerPointXpsPJ)newForm).SetNativeOffice(variant == "Native");
                else if (newForm is PrnPublisherXpsPJ)
                    ((PrnPublisherXpsPJ)newForm).SetNativeOffice(variant == "Native");
                else if (newForm is PrnVisioXpsPJ)
                    ((PrnVisioXpsPJ)newForm).SetNativeOffice(variant == "Native");
                else if (newForm is PrnPrintJob)
                    ((PrnPrintJob)newForm).SetDefaultPrintJob(comboBoxInputDocType.SelectedIndex == 0);
                frameProperties.Navigate(newForm);
            }

            // also called when user changes which checkboxes are checked,
            // so we prefer to not have code block above depending on direct SelectionIndex;
            // instead, code above should depend on variables that are synchronized below only
            currentClassIndex = sel;
            currentForm = newForm;
            currentFormName = fname;
        }

        /// <summary>
        /// Looks up the checked flag of the selected item. With no selection the flag is false, and
        /// the overload returns early anyway.
        /// </summary>
        private void UpdateClass()
        {
            bool isItemChecked = listBoxSelector.SelectedIndex >= 0 ? listBoxSelector_GetItemChecked(listBoxSelector.SelectedIndex) : false;
            UpdateClass(isItemChecked);
        }

        /// <summary>
        /// Regenerates the non-GUI version of the code for display and reports success.
        /// </summary>
        private bool DoRefreshCode(string language)
        {
            string s = GenerateMainCode(language, false);
            this.pageCodeView.UpdateCode(s);
            return true;
        }

        /// <summary>
        /// Compiles a Windows executable in memory from four sources: assembly info, the run form,
        /// its designer set up with the input file extension and filter of the current class key,
        /// and the GUI C# main code. It references the printer library from the install folder and
        /// targets x86. Success means the compiler reported no entries in Errors.
        /// </summary>
        private bool DoBuildExe(string exeFilename)
        {
            int currentIndex = currentClassID;
            var projGen = new ProjectGenerator();
            CSharpCodeProvider codeProvider = new CSharpCodeProvider();
            CompilerParameters myParameters = new CompilerParameters();
            myParameters.ReferencedAssemblies.Add(ProjectGenerator.GetInstallDir() + "\\TORMENEX.easyPDF.Printer.dll");
            myParameters.ReferencedAssemblies.Add("System.dll");
            myParameters.ReferencedAssemblies.Add("System.Drawing.dll");
            myParameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            myParameters.GenerateExecutable = true;
            // The options build an optimised x86 Windows GUI executable rather than a console one.
            myParameters.CompilerOptions = "/optimize /platform:x86 /target:winexe";
            myParameters.OutputAssembly = exeFilename;
            CompilerResults results = codeProvider.CompileAssemblyFromSource(myParameters, projGen.GetCsAssembly(), projGen.GetCsForm(), projGen.GetCsFormDesigner(GetInputFileDefaultExt(currentIndex), GetInputFileFilter(currentIndex)), GenerateMainCode("C#", true));
            return (results.Errors.Count == 0);
        }

        /// <summary>
        /// Asks for the executable path, copies the printer library next to it and then compiles.
        /// The dialog keeps its last name, so the desktop default is set only on first use.
        /// </summary>
        private void BuildExe()
        {
            if (saveExeFileDialog.FileName.Length == 0)
            {
                // first use of the save dialog, setup default options
                String s = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                saveExeFileDialog.InitialDirectory = s;
                saveExeFileDialog.FileName = "TestPrinter.exe";
            }
            // ShowDialog returns a nullable bool, and both cancel and null skip the build.
            if (saveExeFileDialog.ShowDialog() ?? false)
            {
                String exeDir = Path.GetDirectoryName(saveExeFileDialog.FileName);
                try
                {
                    // The SDK assembly is copied next to the executable before compiling, so the built
                    // program can load it. The copy overwrites an existing file, and its failure is
                    // reported like a failed build.
                    File.Copy(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "TORMENEX.easyPDF.Printer.dll"), Path.Combine(exeDir, "TORMENEX.easyPDF.Printer.dll"), true);
                    if (DoBuildExe(saveExeFileDialog.FileName))
                        MessageBox.Show("Your executable has been successfully created.", "Build Exe Done", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    else
                        MessageBox.Show("Your executable could not be created!", "Build Exe Failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Build Exe Failed", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// The refusal message names only the file, not its full path.
        /// </summary>
        private void ErrorFileExists(String filename)
        {
            MessageBox.Show(String.Format("Could not save project.\n'{0}' already exists.\n\nIn order to prevent accidental code overwrite, please try again and select an empty folder.", System.IO.Path.GetFileName(filename)), "Overwrite Warning", MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Writes a complete project for the language into path. For each language every target
        /// file is checked first, and the method stops at the first one that exists before anything
        /// is written, so a refused save leaves the folder untouched. C# and VB.NET get a solution
        /// with the GUI form, Java gets build and run batch files, and PHP and Python get the
        /// copied wrapper library and a batch launcher. Write errors propagate to the caller.
        /// </summary>
        private bool DoSaveProject(String language, String path)
        {
            int currentIndex = currentClassID;
            bool saved = false;
            // The GUI variant is requested for every language, but only C# and VB.NET output uses
            // it.
            string mainCode = GenerateMainCode(language, true);

            if (language == "Java")
            {
                // A Java project is one source file plus build and run batch files from
                // ProjectGenerator.
                String srcName = System.IO.Path.Combine(path, "TestPrinter.java");
                String buildName = System.IO.Path.Combine(path, "build.bat");
                String runName = System.IO.Path.Combine(path, "TestPrinter.bat");
                if (System.IO.File.Exists(srcName))
                {
                    this.ErrorFileExists(srcName);
                    return false;
                }
                if (System.IO.File.Exists(buildName))
                {
                    this.ErrorFileExists(buildName);
                    return false;
                }
                if (System.IO.File.Exists(runName))
                {
                    this.ErrorFileExists(runName);
                    return false;
                }
                var projGen = new ProjectGenerator();
                System.IO.File.WriteAllText(srcName, mainCode);
                System.IO.File.WriteAllText(buildName, projGen.GetJavaBuildBat());
                System.IO.File.WriteAllText(runName, projGen.GetJavaRunBat());
                saved = true;
            }
            else if (language == "VB.NET")
            {
                // VB.NET and C# projects have the same set of files: program, assembly info, form
                // with designer and resources, solution and project.
                String asmName = System.IO.Path.Combine(path, "AssemblyInfo.vb");
                String prgName = System.IO.Path.Combine(path, "TestPrinter.vb");
                String slnName = System.IO.Path.Combine(path, "TestPrinter.sln");
                String prjName = System.IO.Path.Combine(path, "TestPrinter.vbproj");
                String formName = System.IO.Path.Combine(path, "FormRun.vb");
                String formDesignerName = System.IO.Path.Combine(path, "FormRun.Designer.vb");
                String formResxName = System.IO.Path.Combine(path, "FormRun.resx");

                if (System.IO.File.Exists(asmName))
                {
                    this.ErrorFileExists(asmName);
                    return false;
                }
                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(formName))
                {
                    this.ErrorFileExists(formName);
                    return false;
                }
                if (System.IO.File.Exists(formDesignerName))
                {
                    this.ErrorFileExists(formDesignerName);
                    return false;
                }
                if (System.IO.File.Exists(formResxName))
                {
                    this.ErrorFileExists(formResxName);
                    return false;
                }
                if (System.IO.File.Exists(slnName))
                {
                    this.ErrorFileExists(slnName);
                    return false;
                }
                if (System.IO.File.Exists(prjName))
                {
                    this.ErrorFileExists(prjName);
                    return false;
                }

                var projGen = new ProjectGenerator();
                System.IO.File.WriteAllText(prgName, mainCode);
                System.IO.File.WriteAllText(formName, projGen.GetVbForm());
                // The designer gets the default input extension and filter of the current class
                // key.
                System.IO.File.WriteAllText(formDesignerName, projGen.GetVbFormDesigner(GetInputFileDefaultExt(currentIndex), GetInputFileFilter(currentIndex)));
                System.IO.File.WriteAllText(formResxName, projGen.GetVisualStudioResx());
                System.IO.File.WriteAllText(asmName, projGen.GetVbAssembly());
                System.IO.File.WriteAllText(slnName, projGen.GetVbSln());
                System.IO.File.WriteAllText(prjName, projGen.GetVbProj());
                saved = true;
            }
            else if (language == "PHP")
            {
                // The PHP wrapper library is copied from the program folder, which is why PHP is
                // offered only when that file exists.
                String prgName = System.IO.Path.Combine(path, "TestPrinter.php");
                String cmdName = System.IO.Path.Combine(path, "TestPrinter.bat");
                String libName = System.IO.Path.Combine(path, "easyPDFPrinter.php");

                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(cmdName))
                {
                    this.ErrorFileExists(cmdName);
                    return false;
                }
                if (System.IO.File.Exists(libName))
                {
                    this.ErrorFileExists(libName);
                    return false;
                }

                try
                {
                    // A failed library copy returns false without a message, and the main script
                    // is then never written.
                    System.IO.File.Copy(System.IO.Path.Combine(this.programPath, "easyPDFPrinter.php"), libName, true);
                }
                catch
                {
                    return false;
                }

                System.IO.File.WriteAllText(prgName, mainCode);
                // %1 and %2 pass the batch file's two arguments through as the input and output
                // names.
                System.IO.File.WriteAllText(cmdName, "@php TestPrinter.php %1 %2");
                saved = true;
            }
            else if (language == "Python")
            {
                // Python uses the same layout as PHP, with its own script, launcher and wrapper.
                String prgName = System.IO.Path.Combine(path, "TestPrinter.py");
                String cmdName = System.IO.Path.Combine(path, "TestPrinter.bat");
                String libName = System.IO.Path.Combine(path, "easyPDFPrinter.py");

                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(cmdName))
                {
                    this.ErrorFileExists(cmdName);
                    return false;
                }
                if (System.IO.File.Exists(libName))
                {
                    this.ErrorFileExists(libName);
                    return false;
                }

                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(this.programPath, "easyPDFPrinter.py"), libName, true);
                }
                catch
                {
                    return false;
                }

                System.IO.File.WriteAllText(prgName, mainCode);
                System.IO.File.WriteAllText(cmdName, "@python TestPrinter.py %1 %2");
                saved = true;
            }
            else // C#
            {
                // C# files are written program first, then form, designer, resources, assembly
                // info, solution and project.
                String asmName = System.IO.Path.Combine(path, "AssemblyInfo.cs");
                String prgName = System.IO.Path.Combine(path, "Program.cs");
                String slnName = System.IO.Path.Combine(path, "TestPrinter.sln");
                String prjName = System.IO.Path.Combine(path, "TestPrinter.csproj");
                String formName = System.IO.Path.Combine(path, "FormRun.cs");
                String formDesignerName = System.IO.Path.Combine(path, "FormRun.Designer.cs");
                String formResxName = System.IO.Path.Combine(path, "FormRun.resx");

                if (System.IO.File.Exists(asmName))
                {
                    this.ErrorFileExists(asmName);
                    return false;
                }
                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(formName))
                {
                    this.ErrorFileExists(formName);
                    return false;
                }
                if (System.IO.File.Exists(formDesignerName))
                {
                    this.ErrorFileExists(formDesignerName);
                    return false;
                }
                if (System.IO.File.Exists(formResxName))
                {
                    this.ErrorFileExists(formResxName);
                    return false;
                }
                if (System.IO.File.Exists(slnName))
                {
                    this.ErrorFileExists(slnName);
                    return false;
                }
                if (System.IO.File.Exists(prjName))
                {
                    this.ErrorFileExists(prjName);
                    return false;
                }

                var projGen = new ProjectGenerator();
                System.IO.File.WriteAllText(prgName, mainCode);
                System.IO.File.WriteAllText(formName, projGen.GetCsForm());
                System.IO.File.WriteAllText(formDesignerName, projGen.GetCsFormDesigner(GetInputFileDefaultExt(currentIndex), GetInputFileFilter(currentIndex)));
                System.IO.File.WriteAllText(formResxName, projGen.GetVisualStudioResx());
                System.IO.File.WriteAllText(asmName, projGen.GetCsAssembly());
                System.IO.File.WriteAllText(slnName, projGen.GetCsSln());
                System.IO.File.WriteAllText(prjName, projGen.GetCsProj());
                saved = true;
            }

            return saved;
        }

        /// <summary>
        /// Asks for a folder, creates it if needed and saves the project in the language shown in
        /// the combo. The folder is opened in the shell only after a successful save and only when
        /// requested, and a failure to open it is ignored. Any other exception shows a message.
        /// </summary>
        public void SaveProject()
        {
            var dlg = new WindowSaveProject();
            dlg.Owner = this;

            if (dlg.ShowDialog() ?? false)
            {
                try
                {
                    if (!Directory.Exists(dlg.SelectedPath))
                        Directory.CreateDirectory(dlg.SelectedPath);
                    if (DoSaveProject(comboBoxLangauge.Text, dlg.SelectedPath))
                    {
                        if (dlg.OpenAfterSave)
                        {
                            try { Process.Start(dlg.SelectedPath); }
                            catch { }
                        }
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error Saving Project", MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
            }
        }

        /// <summary>
        /// Rebuilds the variants and pages when the document type changes; any exception is
        /// dropped, leaving the window as it was.
        /// </summary>
        private void comboBoxInputDocType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                UpdateInputDocType();
            }
            catch
            {
            }
        }

        /// <summary>
        /// This also fires while UpdateInputDocType refills the combo, and updatingPJType turns
        /// those calls into no-ops.
        /// </summary>
        private void comboBoxPJType_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                UpdatePJType();
            }
            catch
            {
            }
        }

        /// <summary>
        /// This also fires when ItemsSource is reset or SelectedIndex is set in code; UpdateClass
        /// ignores the -1 and updatingClass cases.
        /// </summary>
        private void listBoxSelector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                UpdateClass();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Clicking the item that is already selected raises no SelectionChanged, so this handler
        /// toggles the item's flag itself, refreshes the view so the checkbox shows the change, and
        /// reopens either the page or the placeholder. Clicks on other items are left to the normal
        /// selection path. The license item is never toggled.
        /// </summary>
        private void listBoxSelector_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // if user clicks currently selected item then uncheck/recheck it
                object o = (e.OriginalSource as FrameworkElement).DataContext; // note that FrameworkElement is a superclass of CheckBox
                if (o != null && o is CheckBoxListItem && listBoxSelector_Items.IndexOf(o as CheckBoxListItem) == currentClassIndex && listBoxSelector_Items[currentClassIndex].Text != "LicenseKey")
                {
                    listBoxSelector_Items[currentClassIndex].Checked = !listBoxSelector_Items[currentClassIndex].Checked;
                    CollectionViewSource.GetDefaultView(listBoxSelector.ItemsSource).Refresh();
                    UpdateClass(listBoxSelector_Items[currentClassIndex].Checked);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// When the checkbox belongs to another item, selecting that item raises SelectionChanged,
        /// which opens it through UpdateClass using the item's new flag.
        /// </summary>
        private void listBoxSelector_ItemCheck(object sender, RoutedEventArgs e)
        {
            try
            {
                if (listBoxSelector.SelectedItem == (sender as CheckBox).DataContext)
                {
                    // user checked/unchecked currently selected item
                    UpdateClass((sender as CheckBox).IsChecked == true);
                }
                else
                {
                    // user checked/unchecked another item, load it
                    listBoxSelector.SelectedItem = (sender as CheckBox).DataContext;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Default extension for the input file dialogs, by class key; keys not listed get "doc".
        /// </summary>
        private string GetInputFileDefaultExt(int classID)
        {
            switch (classID)
            {
                case CID_PrintJob: return "doc";
                case CID_IEPrintJob: 
                case CID_IEExtendedPrintJob:
                case CID_HTMLPrintJob: return "html";
                case CID_WordPrintJob: 
                case CID_WordPrintJobEx_XPS:
                case CID_WordPrintJobEx_Native:
                case CID_Word_OpenOfficePrintJob: return "doc";
                case CID_ExcelPrintJob: 
                case CID_ExcelPrintJobEx_XPS:
                case CID_ExcelPrintJobEx_Native:
                case CID_Excel_OpenOfficePrintJob: return "xls";
                case CID_PowerPointPrintJob: 
                case CID_PowerPointPrintJobEx_XPS:
                case CID_PowerPointPrintJobEx_Native:
                case CID_PowerPoint_OpenOfficePrintJob: return "ppt";
                case CID_PublisherPrintJob:
                case CID_PublisherPrintJobEx_XPS:
                case CID_PublisherPrintJobEx_Native: return "pub";
                case CID_OutlookPrintJob: return "msg";
                case CID_VisioPrintJob: 
                case CID_VisioPrintJobEx_XPS:
                case CID_VisioPrintJobEx_Native: return "vsd";
                case CID_ImagePrintJob: return "jpg";
                case CID_OpenOfficePrintJob: return "odt";
                case CID_GenericPrintJob: return "doc";
            }
            return "doc";
        }

        /// <summary>
        /// Filter in "description|patterns" form for the same dialogs. Key 90 accepts both office
        /// and OpenOffice extensions, and keys not listed accept all files.
        /// </summary>
        private string GetInputFileFilter(int classID)
        {
            switch (classID)
            {
                case CID_PrintJob: return "All Files|*.*";
                case CID_IEPrintJob:
                case CID_IEExtendedPrintJob: return "HTML Files|*.html;*.htm;*.mht;*.xml";
                case CID_HTMLPrintJob: return "HTML Files|*.html;*.htm;*.xml";
                case CID_WordPrintJob:
                case CID_WordPrintJobEx_XPS:
                case CID_WordPrintJobEx_Native: return "Word Files|*.doc;*.docx;*.dot;*.rtf;*.txt";
                case CID_Word_OpenOfficePrintJob: return "Word Files|*.doc;*.docx;*.dot;*.odt;*.sxw;*.wpd;*.rtf;*.txt";
                case CID_ExcelPrintJob:
                case CID_ExcelPrintJobEx_XPS:
                case CID_ExcelPrintJobEx_Native: return "Excel Files|*.xls;*.xlsx;*.csv";
                case CID_Excel_OpenOfficePrintJob: return "Excel Files|*.xls;*.xlsx;*.ods;*.sxc;*.csv";
                case CID_PowerPointPrintJob:
                case CID_PowerPointPrintJobEx_XPS:
                case CID_PowerPointPrintJobEx_Native: return "PPT Files|*.ppt;*.pptx;*.pps";
                case CID_PowerPoint_OpenOfficePrintJob: return "PPT Files|*.ppt;*.pptx;*.odp;*.sxi";
                case CID_PublisherPrintJob:
                case CID_PublisherPrintJobEx_XPS:
                case CID_PublisherPrintJobEx_Native: return "Publisher Files|*.pub;*.pubx;*.xsn";
                case CID_OutlookPrintJob: return "Outlook Files|*.msg";
                case CID_VisioPrintJob:
                case CID_VisioPrintJobEx_XPS:
                case CID_VisioPrintJobEx_Native: return "Visio Files|*.vsd;*.vsdx";
                case CID_ImagePrintJob: return "Image Files|*.jpg;*.jpe;*.jpeg;*.png;*.tif;*.tiff;*.gif;*.bmp;*.ico;*.wmf;*.emf";
                case CID_OpenOfficePrintJob: return "OpenOffice Files|*.odt;*.sxw;*.wpd;*.ods;*.sxc;*.odp;*.sxi;*.odg;*.sxd;*.doc;*.docx;*.rtf;*.xls;*.xlsx;*.ppt;*.pptx";
                case CID_GenericPrintJob: return "All Files|*.*";
            }
            return "All Files|*.*";
        }

        /// <summary>
        /// Validates, gives the run dialog the input extension and filter of the current class key,
        /// and shows it modally. The conversion itself happens in DoRunProgram when the dialog
        /// raises OnRunProgram.
        /// </summary>
        private void buttonRun_Click(object sender, RoutedEventArgs e)
        {
            // secret debug button for testing against more interpreters
            if (Keyboard.IsKeyDown(Key.RightShift) && Keyboard.IsKeyDown(Key.RightCtrl))
            {
                // The red background marks debug mode for the rest of the session.
                comboBoxLangauge.Background = Brushes.Red;
                this.debugMode = true;
            }

            try
            {
                if (!ValidateProgram(true, false))
                    return;
                int currentIndex = currentClassID;
                windowRun.SetInputFileType(GetInputFileDefaultExt(currentIndex), GetInputFileFilter(currentIndex));
                windowRun.Owner = this;
                try
                {
                    windowRun.ShowDialog();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, "Error With Your Settings", MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Build and save pass true for the file name warning; run and view pass false.
        /// </summary>
        private void buttonBuild_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidateProgram(true, true))
                    return;
                BuildExe();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the content of the newly selected item instead of Text, which can still hold the
        /// previous choice while SelectionChanged runs.
        /// </summary>
        private void comboBoxLangauge_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var cmbItem = this.comboBoxLangauge.Items[this.comboBoxLangauge.SelectedIndex] as ComboBoxItem;
                string langauge = (string)cmbItem.Content;
                RefreshCode(langauge);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Validates with the file name warning, then asks for a folder and saves.
        /// </summary>
        private void buttonSaveProject_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidateProgram(true, true))
                    return;
                SaveProject();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Validates, fills the code page, shows the code frame, grows the window to make room and
        /// starts the refresh timer. CloseCodeView undoes the frame, height and timer steps.
        /// </summary>
        private void buttonViewCode_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!ValidateProgram(true, false))
                    return;
                if (!DoRefreshCode(comboBoxLangauge.Text))
                    return;
                this.frameCodeView.Navigate(pageCodeView);
                this.frameCodeView.Visibility = System.Windows.Visibility.Visible;
                // The new height is the three panels' actual heights plus a fixed extra for the
                // code frame; CloseCodeView uses the same sum without the extra.
                this.Height = this.toolBar.ActualHeight + this.topPanel.ActualHeight + this.mainPanel.ActualHeight + 270;
                this.timer1.Start();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Regenerates code only while the code frame is visible and the settings pass a check, so
        /// ticks do nothing while the view is closed.
        /// </summary>
        private void RefreshCode(string langauge)
        {
            if (this.frameCodeView.Visibility != System.Windows.Visibility.Visible)
                return;
            // showMessages is false here, so timer ticks never open message boxes for the
            // cross-page rules.
            if (!ValidateProgram(false, false))
                return;
            DoRefreshCode(langauge);
        }

        /// <summary>
        /// An error on one tick is dropped, and the next tick tries again.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            try
            {
                RefreshCode(comboBoxLangauge.Text);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hides the code frame, shrinks the window back to the panels' height and stops the
        /// refresh timer. ValidateProgram passes this method to each page check.
        /// </summary>
        private void CloseCodeView()
        {
            this.frameCodeView.Visibility = System.Windows.Visibility.Hidden;
            this.Height = this.toolBar.ActualHeight + this.topPanel.ActualHeight + this.mainPanel.ActualHeight;
            this.timer1.Stop();
        }
    }
}
