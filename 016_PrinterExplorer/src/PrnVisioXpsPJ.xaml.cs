/*
 * Shows the options for a Visio print job of the extended kind and turns them either into emitted
 * code lines (GenerateCode) or into direct property sets on a VisioPrintJobEx (SettingsFromForm).
 * Both methods follow the same conditions. A formSubtype of "Native" switches to the native Office
 * PDF settings, and SetNativeOffice shows the matching check boxes. ValidateControls checks the
 * scaling and timeout texts as integers; the TextChanged handler calls it in Highlight mode to
 * tint bad entries. Paper and orientation values come from combo box positions, and the timeout is
 * entered in seconds and sent in milliseconds unless it equals 120.
 */
namespace PrinterExplorer
{
    using System;
    using TORMENEX.easyPDF.Printer;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for PrnVisioXpsPJ.xaml
    /// </summary>
    public partial class PrnVisioXpsPJ : Page
    {
        /// <summary>
        /// Guards Page_Loaded so that the default selections are set only on the first Loaded
        /// event.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Taken from the zoom box and reused to restore both the zoom and the timeout boxes in
        /// Highlight mode.
        /// </summary>
        Brush normalTextBoxBackground;

        public PrnVisioXpsPJ()
        {
            InitializeComponent();
            normalTextBoxBackground = textBoxZoom.Background;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;

                for (int i = 0; i < comboBoxPaper.Items.Count; ++i)
                {
                    if ((string)((ComboBoxItem)comboBoxPaper.Items[i]).Content == "Letter")
                        comboBoxPaper.SelectedIndex = i;
                }

                comboBoxOrientation.SelectedIndex = 0;
                // Index 0 is the entry for which OptimizeForScreen is not emitted or set.
                comboBoxOptimize.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// True shows the document-structure and PDF/A check boxes with their info elements and
        /// hides the hyperlinks box; false does the reverse, matching the Native and non-Native
        /// branches below.
        /// </summary>
        public void SetNativeOffice(bool value)
        {
            checkBoxDocStructure.Visibility = infoDocStructure.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            checkBoxPdfA.Visibility = infoPdfA.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            checkBoxHyperlinks.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            if (!IsLoaded) 
                return true;

            bool okay = true;

            int i;
            if (!Int32.TryParse(textBoxZoom.Text, out i))
            {
                okay = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null) closeCodeView();
                    MessageBox.Show("'Content scaling' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight) 
                    textBoxZoom.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight) 
                textBoxZoom.Background = normalTextBoxBackground;

            // In Highlight mode both boxes are checked and tinted independently, whereas
            // MessageBox mode returns at the first failing box, so only one message appears.
            if (!Int32.TryParse(textBoxTimeout.Text, out i))
            {
                okay = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null) closeCodeView();
                    MessageBox.Show("'Timeout' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight) 
                    textBoxTimeout.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight) 
                textBoxTimeout.Background = normalTextBoxBackground;

            return okay;
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {

            int i;

            // SelectedIndex picks from the seven paper names by position, so the array order must
            // match the combo items.
            if (checkBoxPaper.IsChecked == true)
            {
                string[] values = {"PRN_VIS_PAPER_A3", "PRN_VIS_PAPER_A4", "PRN_VIS_PAPER_A5",
                    "PRN_VIS_PAPER_B4", "PRN_VIS_PAPER_B5", "PRN_VIS_PAPER_LETTER", "PRN_VIS_PAPER_LEGAL"};

                code.SetProperty("printjob", "PaperSize");
                code.ArgEnum("prnVisPaperSize", values[comboBoxPaper.SelectedIndex]);
                code.End();

                values = new string[]{"PRN_PAPER_ORIENT_PORTRAIT", "PRN_PAPER_ORIENT_LANDSCAPE"};

                code.SetProperty("printjob", "PaperOrientation");
                code.ArgEnum("prnPaperOrientation", values[comboBoxOrientation.SelectedIndex]);
                code.End();
            }

            if (checkBoxZoom.IsChecked == true && Int32.TryParse(textBoxZoom.Text, out i))
            {
                code.SetProperty("printjob", "PrintScale");
                code.ArgInt(i);
                code.End();
            }

            // This is an exact string comparison; any other subtype, including null, takes the
            // hyperlink branch.
            if (formSubtype == "Native")
            {
                code.SetProperty("printjob", "NativeOfficePDF");
                // The native flag is always emitted for the Native subtype, before its dependent
                // options.
                code.ArgBool(true);
                code.End();

                if (checkBoxPdfA.IsChecked == true)
                {
                    code.SetProperty("printjob", "NativeOfficeStandardPDFA");
                    code.ArgBool(checkBoxPdfA.IsChecked == true);
                    code.End();
                }

                // The structure tags setting is emitted only when the box is unchecked, and then
                // with false; a checked box emits nothing.
                if (checkBoxDocStructure.IsChecked == false)
                {
                    code.SetProperty("printjob", "NativeOfficeDocStructureTags");
                    code.ArgBool(checkBoxDocStructure.IsChecked == true);
                    code.End();
                }
            }
            else
            {
                // As with the structure tags, only an unchecked box produces output, with the
                // value false.
                if (checkBoxHyperlinks.IsChecked == false)
                {
                    code.SetProperty("printjob", "ConvertHyperlinks");
                    code.ArgBool(checkBoxHyperlinks.IsChecked == true);
                    code.End();
                }
            }

            if (checkBoxDocProperties.IsChecked == true)
            {
                code.SetProperty("printjob", "IncludeDocProps");
                code.ArgBool(checkBoxDocProperties.IsChecked == true);
                code.End();
            }

            // Any selection past the first emits true; the first entry emits nothing.
            if (comboBoxOptimize.SelectedIndex > 0)
            {
                code.SetProperty("printjob", "OptimizeForScreen");
                code.ArgBool(true);
                code.End();
            }

            // Seconds become milliseconds, so 60 emits 60000. 120 is treated as the default and
            // emits nothing, and unparsable text also emits nothing. Inputs above 2147483 overflow
            // int when multiplied by 1000.
            if (Int32.TryParse(textBoxTimeout.Text, out i) && i != 120)
            {
                code.SetProperty("printjob", "VisioTimeout");
                code.ArgInt(i * 1000);
                code.End();
            }

            // The emitted value is always true in this branch, so an unchecked box leaves the
            // property out.
            if (checkBoxMacros.IsChecked == true)
            {
                code.SetProperty("printjob", "EnableMacros");
                code.ArgBool(checkBoxMacros.IsChecked == true);
                code.End();
            }

            if (checkBoxOpenCopy.IsChecked == true)
            {
                code.SetProperty("printjob", "OpenDocumentCopy");
                code.ArgBool(checkBoxOpenCopy.IsChecked == true);
                code.End();
            }
        }

        /// <summary>
        /// Mirrors GenerateCode branch by branch, so a change to one should be made in the other to
        /// keep the emitted code and the applied settings the same.
        /// </summary>
        public void SettingsFromForm(VisioPrintJobEx printjob, string formSubtype, bool oem)
        {
            int i;

            if (checkBoxPaper.IsChecked == true)
            {
                prnVisPaperSize[] paperSizes = {prnVisPaperSize.PRN_VIS_PAPER_A3,
                    prnVisPaperSize.PRN_VIS_PAPER_A4, prnVisPaperSize.PRN_VIS_PAPER_A5,
                    prnVisPaperSize.PRN_VIS_PAPER_B4, prnVisPaperSize.PRN_VIS_PAPER_B5,
                    prnVisPaperSize.PRN_VIS_PAPER_LETTER, prnVisPaperSize.PRN_VIS_PAPER_LEGAL};
                printjob.PaperSize = paperSizes[comboBoxPaper.SelectedIndex];

                prnPaperOrientation[] paperOrientations = {prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT, prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE};
                printjob.PaperOrientation = paperOrientations[comboBoxOrientation.SelectedIndex];
            }

            if (checkBoxZoom.IsChecked == true && Int32.TryParse(textBoxZoom.Text, out i))
            {
                printjob.PrintScale = i;
            }

            if (formSubtype == "Native")
            {
                // Set for the Native subtype before the PDF/A and structure options, just as
                // GenerateCode emits it first.
                printjob.NativeOfficePDF = true;

                if (checkBoxPdfA.IsChecked == true)
                {
                    printjob.NativeOfficeStandardPDFA = (checkBoxPdfA.IsChecked == true);
                }
                // Only an unchecked box assigns a value, false, leaving the print job's value as
                // it was when the box is checked.
                if (checkBoxDocStructure.IsChecked == false)
                {
                    printjob.NativeOfficeDocStructureTags = (checkBoxDocStructure.IsChecked == true);
                }
            }
            else
            {
                if (checkBoxHyperlinks.IsChecked == false)
                {
                    printjob.ConvertHyperlinks = (checkBoxHyperlinks.IsChecked == true);
                }
            }

            if (checkBoxDocProperties.IsChecked == true)
            {
                printjob.IncludeDocProps = (checkBoxDocProperties.IsChecked == true);
            }

            if (comboBoxOptimize.SelectedIndex > 0)
            {
                printjob.OptimizeForScreen = true;
            }

            // As in GenerateCode, 120 seconds is skipped and any other integer is stored in
            // milliseconds, so 30 becomes 30000.
            if (Int32.TryParse(textBoxTimeout.Text, out i) && i != 120)
            {
                printjob.VisioTimeout = i * 1000;
            }

            if (checkBoxMacros.IsChecked == true)
            {
                printjob.EnableMacros = (checkBoxMacros.IsChecked == true);
            }

            if (checkBoxOpenCopy.IsChecked == true)
            {
                printjob.OpenDocumentCopy = (checkBoxOpenCopy.IsChecked == true);
            }
        }

        /// <summary>
        /// Runs on each edit of either numeric box and revalidates both, so correcting one box also
        /// refreshes the tint of the other.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }
    }
}
