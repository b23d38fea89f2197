/*
 * Collects an input PDF path and an output image path, then converts the PDF with a
 * PDF2ImageSettings that the owner must pass in through SetPDF2ImageSettings; SetOutputFileType
 * shapes the save dialog. A Run click checks the paths and disables the window. RunProgram then
 * configures a PDF2Image converter from the settings and converts, and any exception is shown in a
 * message box. Afterwards the output can be opened. Closing only hides the window so the owner can
 * reuse it, and Quit is the one way to really close it.
 */
using System;
using System.Windows;
using System.Windows.Input;
using TORMENEX.easyPDF.PDFConverter;

namespace PDF2ImageExplorer
{
    /// <summary>
    /// Asks for the input PDF and the output image file and converts with the settings MainWindow
    /// hands over, making the same PDF2Image calls, in the same order, as the code MainWindow
    /// generates.
    /// </summary>
    public partial class WindowRun : Window
    {
        /// <summary>
        /// Set only by Quit; while false, Window_Closing cancels every close and hides the window
        /// instead.
        /// </summary>
        private bool quitting = false;
        private Microsoft.Win32.OpenFileDialog openFileDialog1;
        private Microsoft.Win32.SaveFileDialog saveFileDialog1;
        private PDF2ImageSettings settings;

        public WindowRun()
        {
            InitializeComponent();

            openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
            saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();

            openFileDialog1.DefaultExt = "pdf";
            openFileDialog1.Filter = "PDF files|*.pdf";
        }

        public void Quit()
        {
            quitting = true;
            Close();
        }

        /// <summary>
        /// Both values go straight to the save dialog; the filter uses the dialog's
        /// "description|pattern" form, as the PDF filter set in the constructor does.
        /// </summary>
        public void SetOutputFileType(string defaultExt, string filter)
        {
            saveFileDialog1.DefaultExt = defaultExt;
            saveFileDialog1.Filter = filter;
        }

        /// <summary>
        /// Must be called before a Run click: RunProgram reads every value from this object, and
        /// with none set the click ends in an error message.
        /// </summary>
        public void SetPDF2ImageSettings(PDF2ImageSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Disables every input and button, Close included, and shows the wait cursor so no path
        /// change or second run starts during a conversion; EndWait undoes both and must always
        /// follow.
        /// </summary>
        private void BeginWait()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            textBoxInput.IsEnabled = textBoxOutput.IsEnabled = checkBoxOpen.IsEnabled = buttonInput.IsEnabled = buttonOutput.IsEnabled = buttonRun.IsEnabled = buttonClose.IsEnabled = false;
        }
        private void EndWait()
        {
            textBoxInput.IsEnabled = textBoxOutput.IsEnabled = checkBoxOpen.IsEnabled = buttonInput.IsEnabled = buttonOutput.IsEnabled = buttonRun.IsEnabled = buttonClose.IsEnabled = true;
            Mouse.OverrideCursor = null;
        }

        /// <summary>
        /// Configures a new converter from settings in a fixed order and converts the file; the
        /// converter is disposed even when a setter or Convert throws, and the exception passes on
        /// to buttonRun_Click.
        /// </summary>
        private void RunProgram(string inputFilename, string outputFilename)
        {
            PDFConverter converter = new PDFConverter();
            try
            {
                // An empty key leaves the converter's own license setting untouched.
                if (settings.LicenseKey.Length > 0)
                    converter.LicenseKey = settings.LicenseKey;

                PDF2Image pdf2image = converter.PDF2Image;
                pdf2image.ImageFormat = settings.ImageFormat;
                pdf2image.ImageColor = settings.ImageColor;
                // As in the generated code, the quality is only set where it has an effect.
                if (settings.ImageFormat == cnvImageFormat.CNV_IMAGE_FMT_JPEG ||
                    (settings.ImageFormat == cnvImageFormat.CNV_IMAGE_FMT_TIFF && settings.TiffCompression == cnvTiffCompression.CNV_TIFF_COMPRESSION_JPEG))
                    pdf2image.ImageQuality = settings.ImageQuality;
                // TIFF takes separate X and Y resolutions plus compression and multi-page options;
                // every other format gets one resolution, taken from ResolutionX, so ResolutionY
                // is ignored there.
                if (settings.ImageFormat == cnvImageFormat.CNV_IMAGE_FMT_TIFF)
                {
                    pdf2image.TiffCompression = settings.TiffCompression;
                    pdf2image.TiffResolutionX = settings.ResolutionX;
                    pdf2image.TiffResolutionY = settings.ResolutionY;
                    pdf2image.TiffMultiPage = settings.MultiPage;
                }
                else
                    pdf2image.ImageResolution = settings.ResolutionX;
                pdf2image.AddPageNumberForSingleFileOutput = settings.AddPageNumberForSingleFileOutput;
                pdf2image.MinimumPageNumberDigits = settings.MinimumPageNumberDigits;
                pdf2image.PageNumberSeparator = settings.PageNumberSeparator;
                pdf2image.PageConversionTimeout = settings.PageConversionTimeout;
                pdf2image.FileConversionTimeout = settings.FileConversionTimeout;
                // The last three arguments are fixed: an empty string, 1 and -1, whatever the
                // settings hold.
                pdf2image.Convert(inputFilename, outputFilename, "", 1, -1);
            }
            finally
            {
                converter.Dispose();
            }
        }

        private void buttonRun_Click(object sender, RoutedEventArgs e)
        {
            String inputFilename = textBoxInput.Text;
            String outputFilename = textBoxOutput.Text;

            // Only the input must exist; the output path is checked only to warn before
            // overwriting.
            if (!System.IO.File.Exists(inputFilename))
            {
                MessageBox.Show("Input file does not exist!");
                return;
            }

            if (System.IO.File.Exists(outputFilename))
            {
                if (MessageBox.Show("Output file is going to be overwritten. Are you sure you want to proceed?", "Overwrite Warning", System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
                    return;
            }

            BeginWait();
            try
            {
                RunProgram(inputFilename, outputFilename);
            }
            catch (Exception ex)
            {
                // A failed conversion is shown here; the window stays for another try.
                MessageBox.Show(ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            finally
            {
                EndWait();
            }

            // Reached after a successful or a reported failed conversion alike; if the shell
            // cannot open the output, the exception is dropped silently.
            if (checkBoxOpen.IsChecked == true)
            {
                try
                {
                    System.Diagnostics.Process.Start(outputFilename);
                }
                catch
                {
                }
            }
        }

        private void buttonInput_Click(object sender, RoutedEventArgs e)
        {
            // Seeding the dialog with the current text lets it open on the path already typed.
            openFileDialog1.FileName = textBoxInput.Text;
            if (openFileDialog1.ShowDialog() == true)
            {
                textBoxInput.Text = openFileDialog1.FileName;
            }
        }

        private void buttonOutput_Click(object sender, RoutedEventArgs e)
        {
            saveFileDialog1.FileName = textBoxOutput.Text;
            if (saveFileDialog1.ShowDialog() == true)
            {
                textBoxOutput.Text = saveFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Hiding and cancelling keeps this instance, its dialogs and its settings alive for the
        /// next show; only after Quit does the close go through.
        /// </summary>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!quitting)
            {
                Hide();
                e.Cancel = true;
            }
        }
    }
}
