/*
 * Backs the PDF font page, which has a font-embedding combo box and a Type 0 check box. The page
 * has nothing to validate, so ValidateControls always succeeds. GenerateCode, SettingsFromForm and
 * SettingsToForm share the index order none, subset, full set. They respectively emit code, write
 * a print job's PDF settings, and read those settings back into the controls.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PrnPdfFont.xaml
    /// </summary>
    public partial class PrnPdfFont : Page
    {
        #region Construction

        public PrnPdfFont()
        {
            InitializeComponent();
        }

        #endregion Construction

        #region UI validation

        /// <summary>
        /// No rules to check, so it returns true for every mode and never calls closeCodeView.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;
        }

        #endregion UI validation

        #region Code generation

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // The index order must match the enum table in SettingsFromForm and the switch in
            // SettingsToForm.
            string[] ENUM_SELECTED_EMBEDDING = new string[] { "PRN_FONT_EMBED_NONE", "PRN_FONT_EMBED_SUBSET", "PRN_FONT_EMBED_FULLSET" };

            // Generate FontEmbedding
            code.SetProperty("pdfSettings", "FontEmbedding");
            code.ArgEnum("prnFontEmbedding", ENUM_SELECTED_EMBEDDING[this.comboBoxEmbedding.SelectedIndex]);
            code.End();

            // Generate FontEmbedAsType0
            code.SetProperty("pdfSettings", "FontEmbedAsType0");
            // Only a checked box counts; unchecked and indeterminate both give false.
            code.ArgBool(this.checkBoxType0.IsChecked == true);
            code.End();
        }

        public void SettingsFromForm(TORMENEX.easyPDF.Printer.PrintJob printjob, string formSubtype, bool oem)
        {
            TORMENEX.easyPDF.Printer.prnFontEmbedding[] ENUM_SELECTED_EMBEDDING = new TORMENEX.easyPDF.Printer.prnFontEmbedding[] {
                TORMENEX.easyPDF.Printer.prnFontEmbedding.PRN_FONT_EMBED_NONE,
                TORMENEX.easyPDF.Printer.prnFontEmbedding.PRN_FONT_EMBED_SUBSET,
                TORMENEX.easyPDF.Printer.prnFontEmbedding.PRN_FONT_EMBED_FULLSET };

            TORMENEX.easyPDF.Printer.PDFSetting settings = printjob.PDFSetting;

            settings.FontEmbedding = ENUM_SELECTED_EMBEDDING[this.comboBoxEmbedding.SelectedIndex];
            settings.FontEmbedAsType0 = this.checkBoxType0.IsChecked == true;
        }

        public void SettingsToForm(TORMENEX.easyPDF.Printer.PDFSetting settings)
        {
            // Starts at 1 so that an embedding value outside the three cases selects subset.
            int selection = 1;
            switch (settings.FontEmbedding)
            {
                case TORMENEX.easyPDF.Printer.prnFontEmbedding.PRN_FONT_EMBED_NONE:
                    selection = 0; break;
                case TORMENEX.easyPDF.Printer.prnFontEmbedding.PRN_FONT_EMBED_SUBSET:
                    selection = 1; break;
                case TORMENEX.easyPDF.Printer.prnFontEmbedding.PRN_FONT_EMBED_FULLSET:
                    selection = 2; break;
            }

            this.comboBoxEmbedding.SelectedIndex = selection;
            this.checkBoxType0.IsChecked = settings.FontEmbedAsType0;
        }

        #endregion Code generation
    }
}
