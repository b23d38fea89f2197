/*
 * Backs a WPF page of Word print-job options: margins with units, a preset or custom paper size
 * with orientation, bookmarks, a password, open flags, markups and revisions, font, hyperlink and
 * native-PDF flags, and a timeout in seconds. The same control state is read in two ways:
 * GenerateCode writes each chosen setting to an ICodeGenerator as a SetProperty, argument, End
 * sequence, while SettingsFromForm assigns the same settings straight onto a WordPrintJobEx.
 * ValidateControls checks the seven numeric text boxes. It either paints bad ones pink as the user
 * types or stops at the first bad one with a message box. The unit combo boxes are kept in step by
 * their SelectionChanged handlers, so the four margin units share one index and width and height
 * share another, while Page_Loaded applies the defaults once.
 */
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer {
    /// <summary>
    /// Interaction logic for PrnWordXpsPJ.xaml
    /// </summary>
    public partial class PrnWordXpsPJ : Page {
        /// <summary>
        /// Set on the first Loaded event so the defaults below are applied only once; WPF can raise
        /// Loaded again when the page re-enters the visual tree, and resetting then would wipe the
        /// user's choices.
        /// </summary>
        private bool loaded;
        private PaperUtils paperUtils;

        /// <summary>
        /// Background of the text boxes as built from XAML, captured in the constructor so
        /// Highlight validation can restore it after painting a box pink.
        /// </summary>
        private System.Windows.Media.Brush normalTextBoxBackground;

        public PrnWordXpsPJ() {
            InitializeComponent();
            // Must come after InitializeComponent, since textBoxLeft exists only then; all seven
            // numeric boxes are restored to this one brush, so they are taken to share the left
            // box's background.
            this.normalTextBoxBackground = this.textBoxLeft.Background;
        }

        private void Page_Loaded(object sender, System.Windows.RoutedEventArgs e) {
            if (!loaded) {
                loaded = true;
                this.comboBoxRevisions.SelectedIndex = 0;
                // Each assignment here raises that box's SelectionChanged handler, which copies
                // the index to the other three; since every box receives 1, all four margin units
                // end at index 1.
                this.comboBoxLeftUnit.SelectedIndex = 
                this.comboBoxTopUnit.SelectedIndex = 
                this.comboBoxRightUnit.SelectedIndex = 
                this.comboBoxBottomUnit.SelectedIndex = 1;
                this.comboBoxOptimize.SelectedIndex = 0;
                this.comboBoxBookmarks.SelectedIndex = 0;
                this.paperUtils = new PaperUtils(this);
            }
        }


        /// <summary>
        /// Shows the structure-tag and PDF/A checkboxes with their info elements and hides the
        /// hyperlink checkbox when value is true, and does the reverse when false. Collapsed also
        /// removes them from layout. Visibility does not change IsChecked, and GenerateCode and
        /// SettingsFromForm choose between these options by formSubtype, not by visibility.
        /// </summary>
        public void SetNativeOffice(bool value) {
            this.checkBoxDocStructure.Visibility = this.infoDocStructure.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.checkBoxPdfA.Visibility = this.infoPdfA.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            this.checkBoxHyperlinks.Visibility = value ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Returns true when every numeric field parses: six as double and the timeout as int. In
        /// MessageBox mode the first bad field invokes closeCodeView if one is given, shows a
        /// message and returns false, so later fields are not checked. In Highlight mode every
        /// field is checked, bad ones turn pink and good ones get their normal brush back. Any
        /// other mode only computes the result. Width and height are checked even when the paper
        /// option is off or a preset size is chosen.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView) {
            // Before loading, nothing is checked or painted, which also keeps any TextChanged
            // raised during construction from touching backgrounds.
            if (!this.IsLoaded) {
                return true;
            }
            bool result = true;
            double number;
            // double.TryParse uses the current culture, so which decimal and group separators are
            // accepted depends on the user's settings; an empty box fails.
            if (!double.TryParse(this.textBoxLeft.Text, out number)) {
                result = false;
                if (validationMode == ValidationMode.MessageBox) {
                    if (closeCodeView != null) {
                        closeCodeView();
                    }
                    System.Windows.MessageBox.Show("'Left margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxLeft.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else {
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxLeft.Background = normalTextBoxBackground;
                }
            }
            if (!double.TryParse(this.textBoxRight.Text, out number)) {
                result = false;
                if (validationMode == ValidationMode.MessageBox) {
                    if (closeCodeView != null) {
                        closeCodeView();
                    }
                    System.Windows.MessageBox.Show("'Right margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxRight.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else {
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxRight.Background = normalTextBoxBackground;
                }
            }
            if (!double.TryParse(this.textBoxTop.Text, out number)) {
                result = false;
                if (validationMode == ValidationMode.MessageBox) {
                    if (closeCodeView != null) {
                        closeCodeView();
                    }
                    System.Windows.MessageBox.Show("'Top margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxTop.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else {
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxTop.Background = normalTextBoxBackground;
                }
            }
            if (!double.TryParse(this.textBoxBottom.Text, out number)) {
                result = false;
                if (validationMode == ValidationMode.MessageBox) {
                    if (closeCodeView != null) {
                        closeCodeView();
                    }
                    System.Windows.MessageBox.Show("'Bottom margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxBottom.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else {
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxBottom.Background = normalTextBoxBackground;
                }
            }
            if (!double.TryParse(this.textBoxWidth.Text, out number)) {
                result = false;
                if (validationMode == ValidationMode.MessageBox) {
                    if (closeCodeView != null) {
                        closeCodeView();
                    }
                    System.Windows.MessageBox.Show("'Width' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxWidth.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else {
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxWidth.Background = normalTextBoxBackground;
                }
            }
            if (!double.TryParse(this.textBoxHeight.Text, out number)) {
                result = false;
                if (validationMode == ValidationMode.MessageBox) {
                    if (closeCodeView != null) {
                        closeCodeView();
                    }
                    System.Windows.MessageBox.Show("'Height' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxHeight.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else {
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxHeight.Background = normalTextBoxBackground;
                }
            }
            int intNumber;
            // The timeout must be a whole number, so "1.5" or an empty box fails here; the same
            // text is later multiplied by 1000 when settings are written.
            if (!int.TryParse(this.textBoxTimeout.Text, out intNumber)) {
                result = false;
                if (validationMode == ValidationMode.MessageBox) {
                    if (closeCodeView != null) {
                        closeCodeView();
                    }
                    System.Windows.MessageBox.Show("'Timeout' must be an integer number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxTimeout.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else {
                if (validationMode == ValidationMode.Highlight) {
                    this.textBoxTimeout.Background = normalTextBoxBackground;
                }
            }
            // False if any field failed; in MessageBox mode this is reached only when every field
            // passed.
            return result;
        }

        /// <summary>
        /// Emits one SetProperty, argument, End triple for each setting that differs from what the
        /// page treats as its default, in a fixed order: bookmarks, margins, paper, password, open
        /// flags, optimize, properties, markups, fonts, native or hyperlink flags, then timeout.
        /// Values are read from the controls as they stand and are not validated here; unparsable
        /// numbers fall back to 0 or to a fallback size. SettingsFromForm repeats the same
        /// selection rules against a print job object.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem) {
            if (this.checkBoxBookmarks.IsChecked == true) {
                // Indexed by comboBoxBookmarks.SelectedIndex: 0 is headings and 1 is bookmarks.
                // ArgEnum receives the enum member name produced by ToString.
                TORMENEX.easyPDF.Printer.prnBookmarks[] values = new TORMENEX.easyPDF.Printer.prnBookmarks[] { TORMENEX.easyPDF.Printer.prnBookmarks.PRN_BOOKMARKS_FROM_HEADINGS, TORMENEX.easyPDF.Printer.prnBookmarks.PRN_BOOKMARKS_FROM_BOOKMARKS };
                code.SetProperty("printjob", "ConvertBookmarks");
                code.ArgEnum("prnBookmarks", values[this.comboBoxBookmarks.SelectedIndex].ToString());
                code.End();
            }
            if (this.checkBoxLeft.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxLeft.Text, out number)) {
                    number = 0;
                }
                code.SetProperty("printjob", "MarginLeft");
                // The entry divided by 72 goes to ArgDimension together with the margin unit
                // index; an unparsable entry becomes 0, so a checked margin is always emitted.
                code.ArgDimension(number / 72, this.comboBoxLeftUnit.SelectedIndex);
                code.End();
            }
            if (this.checkBoxRight.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxRight.Text, out number)) {
                    number = 0;
                }
                code.SetProperty("printjob", "MarginRight");
                code.ArgDimension(number / 72, this.comboBoxRightUnit.SelectedIndex);
                code.End();
            }
            if (this.checkBoxTop.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxTop.Text, out number)) {
                    number = 0;
                }
                code.SetProperty("printjob", "MarginTop");
                code.ArgDimension(number / 72, this.comboBoxTopUnit.SelectedIndex);
                code.End();
            }
            if (this.checkBoxBottom.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxBottom.Text, out number)) {
                    number = 0;
                }
                code.SetProperty("printjob", "MarginBottom");
                code.ArgDimension(number / 72, this.comboBoxBottomUnit.SelectedIndex);
                code.End();
            }
            if (this.checkBoxPaper.IsChecked == true) {
                // Index 0 is Custom Size and goes to the width/height branch; any other index
                // picks a named paper size.
                if (this.comboBoxPaper.SelectedIndex > 0) {
                    // The entry names follow the paper ComboBox order. Index 0 ("Custom Size") is null
                    // because that choice goes to the width/height branch instead.
                    string[] values = new string[] { null, "PRN_MSO_PAPER_A3", "PRN_MSO_PAPER_A4", "PRN_MSO_PAPER_A5", "PRN_MSO_PAPER_B4", "PRN_MSO_PAPER_B5", "PRN_MSO_PAPER_LETTER", "PRN_MSO_PAPER_TABLOID", "PRN_MSO_PAPER_LEGAL", "PRN_MSO_PAPER_STATEMENT" };
                    code.SetProperty("printjob", "PaperSize");
                    code.ArgEnum("prnMsoPaperSize", values[this.comboBoxPaper.SelectedIndex]);
                    code.End();
                }
                else {
                    // Only the width unit is read, because the width and height unit handlers keep
                    // both boxes on the same index.
                    int unit = this.comboBoxWidthUnit.SelectedIndex;
                    double width;
                    if (!double.TryParse(this.textBoxWidth.Text, out width)) {
                        width = 0;
                    }
                    double height;
                    if (!double.TryParse(this.textBoxHeight.Text, out height)) {
                        height = 0;
                    }
                    // A zero, negative or unparsable dimension replaces both with 612 by 792 in
                    // unit index 0, so a half-filled custom size never yields a zero-sized page.
                    if (width <= 0 || height <= 0) {
                        width = 612;
                        height = 792;
                        unit = 0;
                    }
                    PaperSize paperSize = new PaperSize(width, height, unit);
                    // Orientation 0 forces width <= height, and any other index forces height <=
                    // width, by swapping. Example: 800 by 600 with orientation 0 becomes 600 by
                    // 800. A square is left as is.
                    if (this.comboBoxOrientation.SelectedIndex == 0) {
                        if (paperSize.width > paperSize.height) {
                            paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
                        }
                    }
                    else {
                        if (paperSize.height > paperSize.width) {
                            paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
                        }
                    }
                    code.SetProperty("printjob", "PageWidth");
                    // As with the margins, each size divided by 72 goes to ArgDimension with its
                    // unit index, after the orientation swap.
                    code.ArgDimension(paperSize.width / 72, paperSize.unit);
                    code.End();
                    code.SetProperty("printjob", "PageHeight");
                    code.ArgDimension(paperSize.height / 72, paperSize.unit);
                    code.End();
                }
                // Emitted after either size branch, so a checked paper option always writes the
                // orientation: index 0 is portrait and 1 is landscape.
                TORMENEX.easyPDF.Printer.prnPaperOrientation[] values2 = new TORMENEX.easyPDF.Printer.prnPaperOrientation[] { TORMENEX.easyPDF.Printer.prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT, TORMENEX.easyPDF.Printer.prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE };
                code.SetProperty("printjob", "PaperOrientation");
                code.ArgEnum("prnPaperOrientation", values2[this.comboBoxOrientation.SelectedIndex].ToString());
                code.End();
            }
            // An empty password box writes nothing rather than an empty password.
            if (this.textBoxPassword.Password.Length > 0) {
                code.SetProperty("printjob", "DocumentPassword");
                code.ArgString(this.textBoxPassword.Password);
                code.End();
            }
            // These flags are written only when checked, so the argument is always true; an
            // unchecked or indeterminate box writes nothing.
            if (this.checkBoxMacros.IsChecked == true) {
                code.SetProperty("printjob", "EnableAutoMacros");
                code.ArgBool(this.checkBoxMacros.IsChecked == true);
                code.End();
            }
            if (this.checkBoxRepair.IsChecked == true) {
                code.SetProperty("printjob", "OpenAndRepair");
                code.ArgBool(this.checkBoxRepair.IsChecked == true);
                code.End();
            }
            if (this.checkBoxReadOnly.IsChecked == true) {
                code.SetProperty("printjob", "ReadOnly");
                code.ArgBool(this.checkBoxReadOnly.IsChecked == true);
                code.End();
            }
            // Any optimize choice other than the first writes OptimizeForScreen true; index 0
            // writes nothing.
            if (this.comboBoxOptimize.SelectedIndex > 0) {
                code.SetProperty("printjob", "OptimizeForScreen");
                code.ArgBool(true);
                code.End();
            }
            if (this.checkBoxDocProperties.IsChecked == true) {
                code.SetProperty("printjob", "IncludeDocProps");
                code.ArgBool(this.checkBoxDocProperties.IsChecked == true);
                code.End();
            }
            if (this.checkBoxMarkups.IsChecked == true) {
                code.SetProperty("printjob", "IncludeDocumentMarkups");
                code.ArgBool(this.checkBoxMarkups.IsChecked == true);
                code.End();
                // Revision mode is tied to markups and is written only when markups are included,
                // with index 0 for default, 1 for inline and 2 for balloon.
                TORMENEX.easyPDF.Printer.prnRevisionMode[] values = new TORMENEX.easyPDF.Printer.prnRevisionMode[] { TORMENEX.easyPDF.Printer.prnRevisionMode.PRN_DEFAULT_REVISION, TORMENEX.easyPDF.Printer.prnRevisionMode.PRN_INLINE_REVISION, TORMENEX.easyPDF.Printer.prnRevisionMode.PRN_BALLOON_REVISION };
                code.SetProperty("printjob", "RevisionMode");
                code.ArgEnum("prnRevisionMode", values[this.comboBoxRevisions.SelectedIndex].ToString());
                code.End();
            }
            // This is the inverse of the flags above: only an unchecked box writes the property,
            // and then with false. An indeterminate box, whose IsChecked is null, matches neither
            // == false nor == true and writes nothing.
            if (this.checkBoxBitmapFonts.IsChecked == false) {
                code.SetProperty("printjob", "BitmapNonEmbeddableFonts");
                code.ArgBool(this.checkBoxBitmapFonts.IsChecked == true);
                code.End();
            }
            // Subtype "Native" always writes NativeOfficePDF true and may add the PDF/A and
            // structure-tag options; any other subtype only considers hyperlinks. These are the
            // same checkboxes that SetNativeOffice shows or hides.
            if (formSubtype == "Native") {
                code.SetProperty("printjob", "NativeOfficePDF");
                code.ArgBool(true);
                code.End();
                if (this.checkBoxPdfA.IsChecked == true) {
                    code.SetProperty("printjob", "NativeOfficeStandardPDFA");
                    code.ArgBool(this.checkBoxPdfA.IsChecked == true);
                    code.End();
                }
                // Structure tags, like hyperlinks below, are written only when turned off.
                if (this.checkBoxDocStructure.IsChecked == false) {
                    code.SetProperty("printjob", "NativeOfficeDocStructureTags");
                    code.ArgBool(this.checkBoxDocStructure.IsChecked == true);
                    code.End();
                }
            }
            else {
                if (this.checkBoxHyperlinks.IsChecked == false) {
                    code.SetProperty("printjob", "ConvertHyperlinks");
                    code.ArgBool(this.checkBoxHyperlinks.IsChecked == true);
                    code.End();
                }
            }
            int intNumber;
            // An unparsable timeout writes nothing, and so does 120, which the page treats as the
            // default. Any other value is taken as seconds and turned into milliseconds, so 30
            // becomes 30000. Above 2147483 seconds the product exceeds int range, and in C#'s
            // default unchecked context it wraps.
            if (int.TryParse(this.textBoxTimeout.Text, out intNumber)) {
                if (intNumber != 120) {
                    code.SetProperty("printjob", "WordTimeout");
                    code.ArgInt(intNumber * 1000);
                    code.End();
                }
            }
        }

        /// <summary>
        /// Applies the same choices as GenerateCode directly to a WordPrintJobEx, with the same
        /// tests and order. Only properties the form selects are assigned, and the rest keep
        /// whatever value printjob already holds. Margins and custom sizes pass through
        /// PaperUtils.ConvertToPt before the division by 72, and the paper table holds enum values
        /// instead of names. Nothing is validated here, and unparsable text falls back just as it
        /// does in GenerateCode.
        /// </summary>
        public void SettingsFromForm(TORMENEX.easyPDF.Printer.WordPrintJobEx printjob, string formSubtype, bool oem) {
            if (this.checkBoxBookmarks.IsChecked == true) {
                TORMENEX.easyPDF.Printer.prnBookmarks[] values = new TORMENEX.easyPDF.Printer.prnBookmarks[] { TORMENEX.easyPDF.Printer.prnBookmarks.PRN_BOOKMARKS_FROM_HEADINGS, TORMENEX.easyPDF.Printer.prnBookmarks.PRN_BOOKMARKS_FROM_BOOKMARKS };
                // Same index order as in GenerateCode: 0 is headings and 1 is bookmarks.
                printjob.ConvertBookmarks = values[this.comboBoxBookmarks.SelectedIndex];
            }
            if (this.checkBoxLeft.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxLeft.Text, out number)) {
                    number = 0;
                }
                // ConvertToPt turns the unit index into points, and dividing by 72 gives inches:
                // 25.4 mm becomes 72 pt, which gives 1.0. An unparsable entry becomes a 0 margin
                // rather than skipping the property.
                printjob.MarginLeft = PaperUtils.ConvertToPt(number, this.comboBoxLeftUnit.SelectedIndex) / 72;
            }
            if (this.checkBoxRight.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxRight.Text, out number)) {
                    number = 0;
                }
                printjob.MarginRight = PaperUtils.ConvertToPt(number, this.comboBoxRightUnit.SelectedIndex) / 72;
            }
            if (this.checkBoxTop.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxTop.Text, out number)) {
                    number = 0;
                }
                printjob.MarginTop = PaperUtils.ConvertToPt(number, this.comboBoxTopUnit.SelectedIndex) / 72;
            }
            if (this.checkBoxBottom.IsChecked == true) {
                double number;
                if (!double.TryParse(this.textBoxBottom.Text, out number)) {
                    number = 0;
                }
                printjob.MarginBottom = PaperUtils.ConvertToPt(number, this.comboBoxBottomUnit.SelectedIndex) / 72;
            }
            if (this.checkBoxPaper.IsChecked == true) {
                if (this.comboBoxPaper.SelectedIndex > 0) {
                    // This table is indexed by comboBoxPaper.SelectedIndex, so its order must
                    // follow the ComboBox items. Slot 0 belongs to "Custom Size", which this branch
                    // never reads because of the > 0 test.
                    TORMENEX.easyPDF.Printer.prnMsoPaperSize[] values = new TORMENEX.easyPDF.Printer.prnMsoPaperSize[] { TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_LETTER, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_A3, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_A4, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_A5, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_B4, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_B5, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_LETTER, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_TABLOID, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_LEGAL, TORMENEX.easyPDF.Printer.prnMsoPaperSize.PRN_MSO_PAPER_STATEMENT };
                    printjob.PaperSize = values[this.comboBoxPaper.SelectedIndex];
                }
                else {
                    // The width unit stands for both dimensions, as it does in GenerateCode.
                    int unit = this.comboBoxWidthUnit.SelectedIndex;
                    double width;
                    if (!double.TryParse(this.textBoxWidth.Text, out width)) {
                        width = 0;
                    }
                    double height;
                    if (!double.TryParse(this.textBoxHeight.Text, out height)) {
                        height = 0;
                    }
                    // Same fallback as GenerateCode; with unit 0, ConvertToPt receives 612 and 792
                    // in that unit.
                    if (width <= 0 || height <= 0) {
                        width = 612;
                        height = 792;
                        unit = 0;
                    }
                    PaperSize paperSize = new PaperSize(width, height, unit);
                    // Swapping keeps the unit, so only the two numbers trade places, and this
                    // happens before any conversion.
                    if (this.comboBoxOrientation.SelectedIndex == 0) {
                        if (paperSize.width > paperSize.height) {
                            paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
                        }
                    }
                    else {
                        if (paperSize.height > paperSize.width) {
                            paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
                        }
                    }
                    // Conversion happens after the swap, so orientation is settled in the form's
                    // own unit and each side then becomes inches as with the margins.
                    printjob.PageWidth = PaperUtils.ConvertToPt(paperSize.width, paperSize.unit) / 72;
                    printjob.PageHeight = PaperUtils.ConvertToPt(paperSize.height, paperSize.unit) / 72;
                }
                TORMENEX.easyPDF.Printer.prnPaperOrientation[] values2 = new TORMENEX.easyPDF.Printer.prnPaperOrientation[] { TORMENEX.easyPDF.Printer.prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT, TORMENEX.easyPDF.Printer.prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE };
                // Set after either branch, so a checked paper option always assigns the
                // orientation.
                printjob.PaperOrientation = values2[this.comboBoxOrientation.SelectedIndex];
            }
            if (this.textBoxPassword.Password.Length > 0) {
                // An empty password leaves DocumentPassword as it was.
                printjob.DocumentPassword = this.textBoxPassword.Password;
            }
            // As in GenerateCode, these are assigned only when checked, and then always with true.
            if (this.checkBoxMacros.IsChecked == true) {
                printjob.EnableAutoMacros = this.checkBoxMacros.IsChecked == true;
            }
            if (this.checkBoxRepair.IsChecked == true) {
                printjob.OpenAndRepair = this.checkBoxRepair.IsChecked == true;
            }
            if (this.checkBoxReadOnly.IsChecked == true) {
                printjob.ReadOnly = this.checkBoxReadOnly.IsChecked == true;
            }
            // Only a non-first optimize choice assigns true; index 0 leaves the property
            // unchanged.
            if (this.comboBoxOptimize.SelectedIndex > 0) {
                printjob.OptimizeForScreen = true;
            }
            if (this.checkBoxDocProperties.IsChecked == true) {
                printjob.IncludeDocProps = this.checkBoxDocProperties.IsChecked == true;
            }
            if (this.checkBoxMarkups.IsChecked == true) {
                printjob.IncludeDocumentMarkups = this.checkBoxMarkups.IsChecked == true;
                // Revision mode is set only together with markups, with the same index order of
                // default, inline and balloon.
                TORMENEX.easyPDF.Printer.prnRevisionMode[] values = new TORMENEX.easyPDF.Printer.prnRevisionMode[] { TORMENEX.easyPDF.Printer.prnRevisionMode.PRN_DEFAULT_REVISION, TORMENEX.easyPDF.Printer.prnRevisionMode.PRN_INLINE_REVISION, TORMENEX.easyPDF.Printer.prnRevisionMode.PRN_BALLOON_REVISION };
                printjob.RevisionMode = values[this.comboBoxRevisions.SelectedIndex];
            }
            // Only an unchecked box assigns false; a checked or indeterminate box leaves the
            // property unchanged.
            if (this.checkBoxBitmapFonts.IsChecked == false) {
                printjob.BitmapNonEmbeddableFonts = this.checkBoxBitmapFonts.IsChecked == true;
            }
            // The Native subtype turns on NativeOfficePDF and may set PDF/A or clear structure
            // tags; other subtypes may only clear hyperlinks.
            if (formSubtype == "Native") {
                printjob.NativeOfficePDF = true;
                if (this.checkBoxPdfA.IsChecked == true) {
                    printjob.NativeOfficeStandardPDFA = this.checkBoxPdfA.IsChecked == true;
                }
                if (this.checkBoxDocStructure.IsChecked == false) {
                    printjob.NativeOfficeDocStructureTags = this.checkBoxDocStructure.IsChecked == true;
                }
            }
            else {
                if (this.checkBoxHyperlinks.IsChecked == false) {
                    printjob.ConvertHyperlinks = this.checkBoxHyperlinks.IsChecked == true;
                }
            }
            int intNumber;
            // Converts seconds to milliseconds and skips 120 and unparsable text, so 45 becomes
            // 45000.
            if (int.TryParse(this.textBoxTimeout.Text, out intNumber)) {
                if (intNumber != 120) {
                    printjob.WordTimeout = intNumber * 1000;
                }
            }
        }

        /// <summary>
        /// Re-runs Highlight validation over all seven fields on every text change it receives, so
        /// one edit also refreshes the colour of every box.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e) {
            ValidateControls(ValidationMode.Highlight, null);
        }

        /// <summary>
        /// Each margin-unit handler copies the changed box's index to the other three. Every
        /// assignment raises the target box's own handler, which copies the same index back.
        /// Because assigning an index a box already holds raises no SelectionChanged, the chain
        /// ends once all four agree.
        /// </summary>
        private void comboBoxLeftUnit_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
            this.comboBoxRightUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
        }

        /// <summary>
        /// Same syncing as the left-unit handler, driven from the right box.
        /// </summary>
        private void comboBoxRightUnit_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex;
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex;
        }

        private void comboBoxTopUnit_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.comboBoxRightUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex;
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex;
        }

        private void comboBoxBottomUnit_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.comboBoxRightUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex;
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex;
        }

        /// <summary>
        /// Width and height units mirror each other, which lets the paper code read only
        /// comboBoxWidthUnit; the echo stops once both hold the same index.
        /// </summary>
        private void comboBoxWidthUnit_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.comboBoxHeightUnit.SelectedIndex = this.comboBoxWidthUnit.SelectedIndex;
        }

        private void comboBoxHeightUnit_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e) {
            this.comboBoxWidthUnit.SelectedIndex = this.comboBoxHeightUnit.SelectedIndex;
        }
    }
}
