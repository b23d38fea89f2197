/*
 * Shows the options for a Visio print job and turns the checked ones either into emitted code
 * lines through an ICodeGenerator (GenerateCode) or into direct property sets on a VisioPrintJob
 * (SettingsFromForm). Both methods apply the same properties under the same conditions.
 * Page_Loaded picks the default selections once. ValidateControls checks that the scaling text is
 * an integer, either by showing a message box or by tinting the text box, and the TextChanged
 * handler runs the tinting form as the user types. Paper size and orientation are mapped by combo
 * box index, so the value arrays must follow the order of the combo items.
 */
namespace PrinterExplorer
{
    using System;
    using TORMENEX.easyPDF.Printer;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    /// <summary>
    /// Interaction logic for PrnVisioPJ.xaml
    /// </summary>
    public partial class PrnVisioPJ : Page
    {
        /// <summary>
        /// Set on the first Loaded event so that the defaults are applied only once, even though a
        /// WPF page can raise Loaded again when it re-enters the visual tree.
        /// </summary>
        bool loaded = false;
        /// <summary>
        /// Captured right after InitializeComponent so that Highlight mode can restore the text
        /// box's original background after tinting it pink.
        /// </summary>
        Brush normalTextBoxBackground;

        public PrnVisioPJ()
        {
            InitializeComponent();
            normalTextBoxBackground = textBoxZoom.Background;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;

                // The loop has no break, so if several items read "Letter" the last one wins; if
                // none does, the selection is left unchanged.
                for (int i = 0; i < comboBoxPaper.Items.Count; ++i)
                {
                    if ((string)((ComboBoxItem)comboBoxPaper.Items[i]).Content == "Letter")
                        comboBoxPaper.SelectedIndex = i;
                }

                comboBoxOrientation.SelectedIndex = 0;
            }
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Before the page has loaded, its controls are not checked and validation reports
            // success.
            if (!IsLoaded) 
                return true;

            bool okay = true;

            int i;
            // "100" passes, while "", "12.5" or "abc" fail.
            if (!Int32.TryParse(textBoxZoom.Text, out i))
            {
                okay = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    // The caller's close callback runs before the message box is shown.
                    if (closeCodeView != null) closeCodeView();
                    MessageBox.Show("'Content scaling' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight) 
                    textBoxZoom.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight) 
                textBoxZoom.Background = normalTextBoxBackground;

            return okay;
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            if (checkBoxPaper.IsChecked == true)
            {
                string[] values = {"PRN_VIS_PAPER_A3", "PRN_VIS_PAPER_A4", "PRN_VIS_PAPER_A5",
                    "PRN_VIS_PAPER_B4", "PRN_VIS_PAPER_B5", "PRN_VIS_PAPER_LETTER", "PRN_VIS_PAPER_LEGAL"};

                code.SetProperty("printjob", "PaperSize");
                // SelectedIndex picks from the seven names by position, so it must lie in 0..6,
                // and the array must list the sizes in the same order as the combo items.
                code.ArgEnum("prnVisPaperSize", values[comboBoxPaper.SelectedIndex]);
                code.End();

                values = new string[]{"PRN_PAPER_ORIENT_PORTRAIT", "PRN_PAPER_ORIENT_LANDSCAPE"};

                code.SetProperty("printjob", "PaperOrientation");
                code.ArgEnum("prnPaperOrientation", values[comboBoxOrientation.SelectedIndex]);
                code.End();
            }

            int i;
            // Text that does not parse is skipped silently here, so ValidateControls is what
            // reports it.
            if (checkBoxZoom.IsChecked == true && Int32.TryParse(textBoxZoom.Text, out i))
            {
                code.SetProperty("printjob", "PrintScale");
                code.ArgInt(i);
                code.End();
            }

            if (checkBoxMacros.IsChecked == true)
            {
                code.SetProperty("printjob", "EnableMacros");
                // Inside this branch the argument is always true, so an unchecked box emits
                // nothing rather than false.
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
        /// Mirrors GenerateCode, assigning enum values and numbers directly to the print job
        /// instead of emitting code for them.
        /// </summary>
        public void SettingsFromForm(VisioPrintJob printjob, string formSubtype, bool oem)
        {
            if (checkBoxPaper.IsChecked == true)
            {
                prnVisPaperSize[] paperSizes = {prnVisPaperSize.PRN_VIS_PAPER_A3,
                    prnVisPaperSize.PRN_VIS_PAPER_A4, prnVisPaperSize.PRN_VIS_PAPER_A5,
                    prnVisPaperSize.PRN_VIS_PAPER_B4, prnVisPaperSize.PRN_VIS_PAPER_B5,
                    prnVisPaperSize.PRN_VIS_PAPER_LETTER, prnVisPaperSize.PRN_VIS_PAPER_LEGAL};
                // Indexes by position like GenerateCode, so this array has to match both the combo
                // items and the string array there.
                printjob.PaperSize = paperSizes[comboBoxPaper.SelectedIndex];

                prnPaperOrientation[] paperOrientations = {prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT, prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE};
                printjob.PaperOrientation = paperOrientations[comboBoxOrientation.SelectedIndex];
            }

            int i;
            if (checkBoxZoom.IsChecked == true && Int32.TryParse(textBoxZoom.Text, out i))
            {
                printjob.PrintScale = i;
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
        /// Fires on every edit, so the pink tint appears and clears live without any message box.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }
    }
}
