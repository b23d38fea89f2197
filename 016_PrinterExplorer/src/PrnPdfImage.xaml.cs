/*
 * Backs the PDF image page, which has a compression combo, a quality text box, a downsize check
 * box and a resolution combo read through its text. ValidateControls requires the quality and
 * resolution text to parse as integers. In Highlight mode it marks a bad quality value with a pink
 * box and a bad resolution value with a visible indicator. GenerateCode and SettingsFromForm apply
 * the same fallbacks, 85 for quality and 300 for resolution, so they still produce values for
 * unparsable text. SettingsToForm fills the controls from existing settings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PrnPdfImage.xaml
    /// </summary>
    public partial class PrnPdfImage : Page
    {
        #region Construction

        public PrnPdfImage()
        {
            InitializeComponent();
            // Saved after InitializeComponent so Highlight validation can put the quality box back
            // to its original brush.
            normalTextBoxBackground = textBoxQuality.Background;
        }

        #endregion Construction

        #region UI validation

        System.Windows.Media.Brush normalTextBoxBackground;

        /// <summary>
        /// Returns true before the page is loaded. In MessageBox mode the first bad field closes
        /// the code view if a callback is given, shows its message and returns false. Otherwise
        /// both fields are checked and the result is false if either failed.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            if (!IsLoaded)
            {
                return true;
            }

            int int_value;
            bool ret = true;

            if (Int32.TryParse(this.textBoxQuality.Text, out int_value) == false)
            {
                ret = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();
                    MessageBox.Show("'Compression quality' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    this.textBoxQuality.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                this.textBoxQuality.Background = normalTextBoxBackground;
            }

            // Resolution is parsed from the combo's Text rather than its selected index. Its
            // failure is shown by toggling a separate element's visibility instead of a background
            // colour.
            if (Int32.TryParse(this.comboBoxResolution.Text, out int_value) == false)
            {
                ret = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();
                    MessageBox.Show("'Downsize resolution' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    this.validationResolution.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                this.validationResolution.Visibility = System.Windows.Visibility.Collapsed;
            }

            return ret;
        }

        #endregion UI validation

        #region Code generation

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            string[] ENUM_SELECTED_COMPRESSION = new string[] { "PRN_IMAGE_COMPRESS_JPEG", "PRN_IMAGE_COMPRESS_ZIP", "PRN_IMAGE_COMPRESS_JPEG2K" };

            // Generate ImageCompression
            code.SetProperty("pdfSettings", "ImageCompression");
            code.ArgEnum("prnImageCompression", ENUM_SELECTED_COMPRESSION[this.comboBoxCompression.SelectedIndex]);
            code.End();

            // Generate ImageQuality
            code.SetProperty("pdfSettings", "ImageQuality");
            int value;
            // Unparsable quality falls back to 85, so "abc" emits 85. The number is not
            // range-checked here.
            if (Int32.TryParse(this.textBoxQuality.Text, out value) == false)
                value = 85;
            code.ArgInt(value);
            code.End();

            // Generate ImageDownsizing
            code.SetProperty("pdfSettings", "ImageDownsizing");
            // ImageDownsizing is always emitted; the resolution follows only when downsizing is
            // on.
            code.ArgBool(this.checkBoxDownsize.IsChecked == true);
            code.End();

            if (this.checkBoxDownsize.IsChecked == true)
            {
                // Generate ImageDownsizeResolution
                code.SetProperty("pdfSettings", "ImageDownsizeResolution");
                // Unparsable resolution text falls back to 300.
                if (Int32.TryParse(this.comboBoxResolution.Text, out value) == false)
                    value = 300;
                code.ArgInt(value);
                code.End();
            }
        }

        public void SettingsFromForm(TORMENEX.easyPDF.Printer.PrintJob printjob, string formSubtype, bool oem)
        {
            TORMENEX.easyPDF.Printer.prnImageCompression[] ENUM_SELECTED_COMPRESSION = new TORMENEX.easyPDF.Printer.prnImageCompression[] { 
                TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_JPEG,
                TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_ZIP,
                TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_JPEG2K };

            TORMENEX.easyPDF.Printer.PDFSetting settings = printjob.PDFSetting;

            settings.ImageCompression = ENUM_SELECTED_COMPRESSION[this.comboBoxCompression.SelectedIndex];
            int value;
            // Same fallbacks as GenerateCode: 85 for quality, and 300 for resolution only when
            // downsizing is on.
            if (Int32.TryParse(this.textBoxQuality.Text, out value) == false)
                value = 85;
            settings.ImageQuality = value;
            settings.ImageDownsizing = this.checkBoxDownsize.IsChecked == true;
            if (this.checkBoxDownsize.IsChecked == true)
            {
                if (Int32.TryParse(this.comboBoxResolution.Text, out value) == false)
                    value = 300;
                settings.ImageDownsizeResolution = value;
            }
        }

        public void SettingsToForm(TORMENEX.easyPDF.Printer.PDFSetting settings)
        {
            // A compression value outside the three cases leaves index 0, which is JPEG.
            int selection = 0;
            switch (settings.ImageCompression)
            {
                case TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_JPEG:
                    selection = 0; break;
                case TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_ZIP:
                    selection = 1; break;
                case TORMENEX.easyPDF.Printer.prnImageCompression.PRN_IMAGE_COMPRESS_JPEG2K:
                    selection = 2; break;
            }

            this.comboBoxCompression.SelectedIndex = selection;
            this.textBoxQuality.Text = settings.ImageQuality.ToString();
            this.checkBoxDownsize.IsChecked = settings.ImageDownsizing;
            // The resolution text is written whatever ImageDownsizing is.
            this.comboBoxResolution.Text = settings.ImageDownsizeResolution.ToString();
        }

        #endregion Code generation

        #region Event handling

        /// <summary>
        /// Reruns Highlight validation on each text change so the marks follow the current input.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ValidateControls(ValidationMode.Highlight, null);
        }

        #endregion Event handling
    }
}
