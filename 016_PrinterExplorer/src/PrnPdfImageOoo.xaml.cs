/*
 * Binds a page of image controls to PDF image settings in three directions: SettingsToForm loads
 * stored settings into the controls, SettingsFromForm writes the controls into a print job's PDF
 * settings, and GenerateCode emits matching property-setting code through a code generator.
 * GenerateCode and SettingsFromForm parse the same fields with the same fallbacks, so the
 * generated code and the live job agree. ValidateControls checks only the quality text box. The
 * compression array order must match the combo box items and the indices that SettingsToForm
 * picks.
 */
namespace PrinterExplorer
{
    using System.Windows.Controls;

    public partial class PrnPdfImageOoo : Page
    {
        /// <summary>
        /// Brush the quality box had when the page was built; Highlight validation restores it once
        /// the text parses again.
        /// </summary>
        private System.Windows.Media.Brush normalTextBoxBackground;

        public PrnPdfImageOoo()
        {
            InitializeComponent();
            // Read after InitializeComponent so it holds the brush set by the markup rather than a
            // default.
            this.normalTextBoxBackground = this.textBoxQuality.Background;
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            int n;
            bool res = true;

            // Compression quality must be an int number
            {
                // Before the page is loaded its controls are not checked, and the page counts as
                // valid.
                if (!this.IsLoaded)
                {
                    return true;
                }

                if (!int.TryParse(this.textBoxQuality.Text, out n))
                {
                    res = false;

                    // In MessageBox mode the code view is closed first, then the message is shown,
                    // and the method returns at once.
                    if (validationMode == ValidationMode.MessageBox)
                    {
                        if (closeCodeView != null)
                        {
                            closeCodeView();
                        }

                        System.Windows.MessageBox.Show("'Compression quality' " + "must be an integer number");
                        return false;
                    }
                    else
                    {
                        // Any mode other than MessageBox and Highlight only sets the result and
                        // leaves the controls untouched.
                        if (validationMode == ValidationMode.Highlight)
                        {
                            this.textBoxQuality.Background = System.Windows.Media.Brushes.Pink;
                        }
                    }
                }
                else
                {
                    // A valid value clears an earlier pink highlight.
                    if (validationMode == ValidationMode.Highlight)
                    {
                        this.textBoxQuality.Background = this.normalTextBoxBackground;
                    }
                }
            }

            return res;
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // Index 0 is JPEG and 1 is ZIP, matching the combo box's item order and the mapping in
            // SettingsToForm.
            string[] imageCompression = new string[] {
                        "PRN_IMAGE_COMPRESS_JPEG",
                        "PRN_IMAGE_COMPRESS_ZIP"
                    };

            // PDFSetting *= ImageCompression
            code.SetProperty("pdfSettings", "ImageCompression");
            code.ArgEnum("prnImageCompression", imageCompression[this.comboBoxCompression.SelectedIndex]);
            code.End();

            // PDFSetting *= ImageQuality
            code.SetProperty("pdfSettings", "ImageQuality");

            int quality;
            // Text that is not an integer, such as "high", yields 85; no range check is made here.
            if (!int.TryParse(this.textBoxQuality.Text, out quality))
            {
                quality = 85;
            }

            code.ArgInt(quality);
            code.End();

            // PDFSetting *= ImageDownsizing
            code.SetProperty("pdfSettings", "ImageDownsizing");
            // IsChecked is a nullable bool, so an indeterminate (null) state counts as unchecked.
            code.ArgBool(this.checkBoxDownsize.IsChecked == true);
            code.End();

            // PDFSetting *= ImageDownsizeResolution       
            if (this.checkBoxDownsize.IsChecked == true)
            {
                code.SetProperty("pdfSettings", "ImageDownsizeResolution");

                int res;
                // The combo box Text is parsed, so an edited value such as "200" is used as is;
                // non-numeric text falls back to 300.
                if (!int.TryParse(this.comboBoxResolution.Text, out res))
                {
                    res = 300;
                }

                code.ArgInt(res);
                code.End();
            }
        }

        public void SettingsFromForm(TORMENEX.easyPDF.Printer.PrintJob printjob, string formSubtype, bool oem)
        {
            TORMENEX.easyPDF.Printer.prnImageCompression[] imageCompression = new TORMENEX.easyPDF.Printer.prnImageCompression[] {
                        TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_JPEG, 
                        TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_ZIP
                    };

            // Applies the same parsing and fallbacks as GenerateCode, but directly to the job's
            // PDF settings.
            TORMENEX.easyPDF.Printer.PDFSetting s = printjob.PDFSetting;

            s.ImageCompression = imageCompression[this.comboBoxCompression.SelectedIndex];
            int quality;
            if (!int.TryParse(this.textBoxQuality.Text, out quality))
            {
                quality = 85;
            }

            s.ImageQuality = quality;

            s.ImageDownsizing = this.checkBoxDownsize.IsChecked == true;

            // When downsizing is off, ImageDownsizeResolution keeps whatever value the job already
            // had.
            if (this.checkBoxDownsize.IsChecked == true)
            {
                int res;
                if (!int.TryParse(this.comboBoxResolution.Text, out res))
                {
                    res = 300;
                }

                s.ImageDownsizeResolution = res;
            }
        }

        public void SettingsToForm(TORMENEX.easyPDF.Printer.PDFSetting settings)
        {
            int compression = 0;
            // Values not listed stay at 0.
            switch (settings.ImageCompression)
            {
                case TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_ZIP:
                    compression = 1;
                    break;
                case TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_JPEG:
                    compression = 0;
                    break;
            }

            this.comboBoxCompression.SelectedIndex = compression;
            // Quality is shown as stored, with no range check.
            this.textBoxQuality.Text = settings.ImageQuality.ToString();
            this.checkBoxDownsize.IsChecked = settings.ImageDownsizing;

            // Snaps the stored resolution up to the next listed value: 75 or less shows 75, 200
            // shows 300, and 601 or more shows 1200.
            if (settings.ImageDownsizeResolution <= 75)
            {
                this.comboBoxResolution.Text = "75";
            }
            else
            {
                if (settings.ImageDownsizeResolution <= 150)
                {
                    this.comboBoxResolution.Text = "150";
                }
                else
                {
                    if (settings.ImageDownsizeResolution <= 300)
                    {
                        this.comboBoxResolution.Text = "300";
                    }
                    else
                    {
                        if (settings.ImageDownsizeResolution <= 600)
                        {
                            this.comboBoxResolution.Text = "600";
                        }
                        else
                        {
                            this.comboBoxResolution.Text = "1200";
                        }
                    }
                }
            }
        }
    }
}
