/*
 * Moves PDF/A, PDF/X and CMYK profile choices between the page's controls and printer settings. It
 * either assigns them to a PDFSetting directly or emits equivalent code through an ICodeGenerator.
 * Each combo box index is used as an index into a fixed-order list of enum values or profile file
 * names. The profile list is repeated in GenerateCode, SettingsFromForm and SettingsToForm, so all
 * copies must match the combo box items. UpdateControls shows or hides the CMYK controls to fit
 * the current selection.
 */
using TORMENEX.easyPDF.Printer;
using System.Windows;
using System.Windows.Controls;

namespace PrinterExplorer
{
    public partial class PrnPdfStandards : Page
    {
        /// <summary>
        /// Ensures Page_Loaded sets the defaults only on the first load, since WPF can raise Loaded
        /// again when the page is shown anew. Without it, later loads would overwrite values set by
        /// SettingsToForm.
        /// </summary>
        bool loaded = false;

        public PrnPdfStandards()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                comboBoxPdfA.SelectedIndex = 0;
                comboBoxPdfX.SelectedIndex = 0;
                // Index 9 is the default profile, the same fallback SettingsToForm uses when no
                // listed profile matches.
                comboBoxProfile.SelectedIndex = 9;

                UpdateControls();
            }
        }

        /// <summary>
        /// Index 0 in both conformance combo boxes is the no-conformance entry, so any higher index
        /// means a standard is chosen.
        /// </summary>
        public bool IsPdfA
        {
            get
            {
                return comboBoxPdfA.SelectedIndex > 0;
            }
        }

        public bool IsPdfX
        {
            get
            {
                return comboBoxPdfX.SelectedIndex > 0;
            }
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;           
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // Lists are in combo box order. GenerateCode and SettingsFromForm use the same index
            // to pick a name and a value, so both paths give the same result for one selection.
            string[] prnPdfAConformance = new string[] { "PRN_PDFA_CONFORM_NONE", "PRN_PDFA_CONFORM_1B_TC1", "PRN_PDFA_CONFORM_2B", "PRN_PDFA_CONFORM_3B" };
            string[] prnPdfXConformance = new string[] { "PRN_PDFX_CONFORM_NONE", "PRN_PDFX_CONFORM_1A", "PRN_PDFX_CONFORM_3" };
            string[] cmykProfile = new string[] { "CoatedFOGRA27.icc", "CoatedFOGRA39.icc", "JapanColor2001Coated.icc", "JapanColor2001Uncoated.icc", "JapanColor2002Newspaper.icc",
                "JapanWebCoated.icc", "UncoatedFOGRA29.icc", "USSheetfedCoated.icc", "USSheetfedUncoated.icc", "USWebCoatedSWOP.icc", "USWebUncoated.icc",
                "WebCoatedFOGRA28.icc" };

            code.SetProperty("pdfSettings", "StandardPdfAConformance");
            code.ArgEnum("prnPdfAConformance", prnPdfAConformance[comboBoxPdfA.SelectedIndex]);
            code.End();

            code.SetProperty("pdfSettings", "StandardPdfXConformance");
            code.ArgEnum("prnPdfXConformance", prnPdfXConformance[comboBoxPdfX.SelectedIndex]);
            code.End();

            code.SetProperty("pdfSettings", "StandardCmykProfile");
            // A profile is written when PDF/X is chosen, or when PDF/A is chosen with the CMYK box
            // ticked. In every other case an empty string is written. For example, PDF/A at index
            // 2 with the box clear gives an empty profile.
            if (comboBoxPdfX.SelectedIndex > 0 || (comboBoxPdfA.SelectedIndex > 0 && checkBoxCMYK.IsChecked == true))
            {
                code.ArgString(cmykProfile[comboBoxProfile.SelectedIndex]);
            }
            else
            {
                code.ArgString(string.Empty);
            }

            code.End();
        }

        public void SettingsFromForm(PrintJob printjob, string formSubtype, bool oem)
        {
            prnPdfAConformance[] pdfAConformances = new prnPdfAConformance[] { prnPdfAConformance.PRN_PDFA_CONFORM_NONE, prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1, prnPdfAConformance.PRN_PDFA_CONFORM_2B, prnPdfAConformance.PRN_PDFA_CONFORM_3B };
            prnPdfXConformance[] pdfXConformances = new prnPdfXConformance[] { prnPdfXConformance.PRN_PDFX_CONFORM_NONE, prnPdfXConformance.PRN_PDFX_CONFORM_1A, prnPdfXConformance.PRN_PDFX_CONFORM_3 };
            string[] cmykProfile = new string[] { "CoatedFOGRA27.icc", "CoatedFOGRA39.icc", "JapanColor2001Coated.icc", "JapanColor2001Uncoated.icc", "JapanColor2002Newspaper.icc",
                "JapanWebCoated.icc", "UncoatedFOGRA29.icc", "USSheetfedCoated.icc", "USSheetfedUncoated.icc", "USWebCoatedSWOP.icc", "USWebUncoated.icc",
                "WebCoatedFOGRA28.icc" };

            PDFSetting pdfSetting = printjob.PDFSetting;
            pdfSetting.StandardPdfAConformance = pdfAConformances[comboBoxPdfA.SelectedIndex];
            pdfSetting.StandardPdfXConformance = pdfXConformances[comboBoxPdfX.SelectedIndex];
            // Follows the same rule as GenerateCode. IsChecked is a nullable bool, so an
            // indeterminate box counts as unticked.
            pdfSetting.StandardCmykProfile = (comboBoxPdfX.SelectedIndex > 0 || (comboBoxPdfA.SelectedIndex > 0 && checkBoxCMYK.IsChecked == true)) ? cmykProfile[comboBoxProfile.SelectedIndex] : string.Empty;
        }

        public void SettingsToForm(PDFSetting settings)
        {
            int indexA = 0;
            // Both 1B_TC1 and 1B map to row 1, and row 1 is written back as 1B_TC1, so a 1B
            // setting that is loaded and saved becomes 1B_TC1. A value with no case keeps index 0.
            switch (settings.StandardPdfAConformance)
            {
                case prnPdfAConformance.PRN_PDFA_CONFORM_NONE:     indexA = 0;     break;
                case prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1:
                case prnPdfAConformance.PRN_PDFA_CONFORM_1B:       indexA = 1;     break;
                case prnPdfAConformance.PRN_PDFA_CONFORM_2B:       indexA = 2;     break;
                case prnPdfAConformance.PRN_PDFA_CONFORM_3B:       indexA = 3;     break;
            }

            int indexX = 0;
            switch (settings.StandardPdfXConformance)
            {
                case prnPdfXConformance.PRN_PDFX_CONFORM_NONE: indexX = 0;     break;
                case prnPdfXConformance.PRN_PDFX_CONFORM_1A:   indexX = 1;     break;
                case prnPdfXConformance.PRN_PDFX_CONFORM_3:    indexX = 2;     break;
            }

            // An empty or unlisted profile keeps the default index 9 and leaves the box unticked.
            // A match on any listed name ticks the box, even when neither standard is selected.
            int indexP = 9;
            string[] cmykProfile = new string[] { "CoatedFOGRA27.icc", "CoatedFOGRA39.icc", "JapanColor2001Coated.icc", "JapanColor2001Uncoated.icc", "JapanColor2002Newspaper.icc",
                "JapanWebCoated.icc", "UncoatedFOGRA29.icc", "USSheetfedCoated.icc", "USSheetfedUncoated.icc", "USWebCoatedSWOP.icc", "USWebUncoated.icc",
                "WebCoatedFOGRA28.icc" };
            bool checked_ = false;
            for (int index = 0; index < cmykProfile.Length; ++index)
            {
                if (settings.StandardCmykProfile == cmykProfile[index])
                {
                    checked_ = true;
                    indexP = index;
                    break;
                }
            }

            comboBoxPdfA.SelectedIndex = indexA;
            comboBoxPdfX.SelectedIndex = indexX;
            comboBoxProfile.SelectedIndex = indexP;
            checkBoxCMYK.IsChecked = checked_;
        }

        private void UpdateControls()
        {
            // With PDF/X chosen, the checkbox is hidden and the label is shown in its place,
            // matching the rule that PDF/X always carries a profile. With only PDF/A chosen, the
            // checkbox is shown. With neither, both are hidden.
            bool pdfAorX = comboBoxPdfA.SelectedIndex > 0 || comboBoxPdfX.SelectedIndex > 0;

            if (comboBoxPdfX.SelectedIndex > 0)
            {
                checkBoxCMYK.Visibility = Visibility.Collapsed;
                labelCMYK.Visibility = Visibility.Visible;
            }
            else if (pdfAorX)
            {
                checkBoxCMYK.Visibility = Visibility.Visible;
                labelCMYK.Visibility = Visibility.Collapsed;
            }
            else
            {
                checkBoxCMYK.Visibility = Visibility.Collapsed;
                labelCMYK.Visibility = Visibility.Collapsed;
            }

            // The profile list is visible whenever either standard is chosen, because both save
            // paths can write a profile in that case.
            comboBoxProfile.Visibility = pdfAorX ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        /// <summary>
        /// Refreshes control visibility after a selection change in any combo box wired to this
        /// handler.
        /// </summary>
        private void comboBoxP_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            UpdateControls();
        }
    }
}
