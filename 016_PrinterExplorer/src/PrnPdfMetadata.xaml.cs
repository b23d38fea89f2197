/*
 * Maps PDF document metadata between a page's check box and five text boxes, the print job's PDF
 * settings, and generated code. The check box gates everything: when it is off, only the MetaData
 * flag is emitted or set, and the five text fields are left out. Validation always passes because
 * every field is free text.
 */
namespace PrinterExplorer
{
    using System.Windows.Controls;

    public partial class PrnPdfMetadata : Page
    {
        public PrnPdfMetadata()
        {
            InitializeComponent();
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // PDFSetting *= MetaData
            code.SetProperty("pdfSettings", "MetaData");
            // The flag is emitted in both states, so generated code always states whether metadata
            // is on.
            code.ArgBool(this.checkBoxMetadata.IsChecked == true);
            code.End();

            // Title, author, subject, keywords and creator are emitted in this order only when the
            // flag is on, empty strings included.
            if (this.checkBoxMetadata.IsChecked == true)
            {
                // PDFSetting *= MetaDataTitle
                code.SetProperty("pdfSettings", "MetaDataTitle");
                code.ArgString(this.textBoxTitle.Text);
                code.End();

                // PDFSetting *= MetaDataAuthor
                code.SetProperty("pdfSettings", "MetaDataAuthor");
                code.ArgString(this.textBoxAuthor.Text);
                code.End();

                // PDFSetting *= MetaDataSubject
                code.SetProperty("pdfSettings", "MetaDataSubject");
                code.ArgString(this.textBoxSubject.Text);
                code.End();

                // PDFSetting *= MetaDataKeywords
                code.SetProperty("pdfSettings", "MetaDataKeywords");
                code.ArgString(this.textBoxKeywords.Text);
                code.End();

                // PDFSetting *= MetaDataCreator
                code.SetProperty("pdfSettings", "MetaDataCreator");
                code.ArgString(this.textBoxCreator.Text);
                code.End();
            }
        }

        public void SettingsFromForm(TORMENEX.easyPDF.Printer.PrintJob printjob, string formSubtype, bool oem)
        {
            TORMENEX.easyPDF.Printer.PDFSetting s = printjob.PDFSetting;

            s.MetaData = this.checkBoxMetadata.IsChecked == true;

            // With metadata off, the job's existing title and other fields are not overwritten.
            if (this.checkBoxMetadata.IsChecked == true)
            {
                s.MetaDataTitle = this.textBoxTitle.Text;
                s.MetaDataAuthor = this.textBoxAuthor.Text;
                s.MetaDataSubject = this.textBoxSubject.Text;
                s.MetaDataKeywords = this.textBoxKeywords.Text;
                s.MetaDataCreator = this.textBoxCreator.Text;
            }
        }

        /// <summary>
        /// All five text boxes are filled even when MetaData is false, so their text is kept if the
        /// user ticks the box later.
        /// </summary>
        public void SettingsToForm(TORMENEX.easyPDF.Printer.PDFSetting settings)
        {
            this.checkBoxMetadata.IsChecked = settings.MetaData;
            this.textBoxTitle.Text = settings.MetaDataTitle;
            this.textBoxAuthor.Text = settings.MetaDataAuthor;
            this.textBoxSubject.Text = settings.MetaDataSubject;
            this.textBoxKeywords.Text = settings.MetaDataKeywords;
            this.textBoxCreator.Text = settings.MetaDataCreator;
        }
    }
}
