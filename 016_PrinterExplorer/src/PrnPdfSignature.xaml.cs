/*
 * A WPF page that holds the settings for digitally signing the PDF output: an on/off switch, a
 * digital ID file and its password, contact, location and purpose text, and an optional image
 * annotation with position and zoom. The same controls feed several paths. ValidateControls checks
 * them, GenerateCode emits them as statements through an ICodeGenerator, SettingsFromForm writes
 * them onto a live PrintJob, and SettingsToForm loads a PDFSetting back into the controls. The
 * change handlers re-run highlight validation, so bad fields turn pink as the user edits. The
 * create button drives a dialog and asks the printer library to generate a new digital ID file.
 */
using TORMENEX.easyPDF.Printer;
using Microsoft.Win32;
using System;
using System.Drawing.Printing;
using System.IO;
using System.Reflection;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace PrinterExplorer
{
    public partial class PrnPdfSignature : Page
    {
        #region Data members

        /// <summary>
        /// Null until the first Create click, and replaced only after the previous window is no
        /// longer loaded.
        /// </summary>
        WindowCreateDigitalID windowCreateDigitalID;
        /// <summary>
        /// The unhighlighted brush, restored on any field that passes validation or no longer needs
        /// it.
        /// </summary>
        Brush normalTextBoxBackground;

        #endregion

        public PrnPdfSignature()
        {
            InitializeComponent();
            // Read after InitializeComponent, because the text box does not exist before it. The
            // digital ID box's brush is used as the normal background for every validated field.
            normalTextBoxBackground = textBoxDigitalID.Background;
        }

        public bool IsSignatureOn
        {
            get
            {
                return checkBoxSignature.IsChecked == true;
            }
        }

        /// <summary>
        /// Returns the same value as IsSignatureOn: whenever signing is on, GenerateCode writes the
        /// digital ID file name, and the image file name if chosen, as literal paths.
        /// </summary>
        public bool HardcodedFilenamesPresent
        {
            get
            {
                return checkBoxSignature.IsChecked == true;
            }
        }

        /// <summary>
        /// Checks the fields in a fixed order: password, digital ID file, then the four image
        /// fields only when the annotation box is checked. In MessageBox mode it closes the code
        /// view (if one is given), reports the first failure and returns false at once. In
        /// Highlight mode it checks every field, paints failures pink and passes normal, and
        /// returns whether all passed. Other modes just compute the result.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Before the page is loaded, its controls are not shown, so nothing is checked and the
            // page counts as valid.
            if (!this.IsLoaded)
                return true;

            bool okay = true;
            if (checkBoxSignature.IsChecked == true)
            {
                // Any non-empty password passes; its content is not checked.
                if (textBoxPassword.Password.Length == 0)
                {
                    okay = false;
                    if (validationMode == ValidationMode.MessageBox)
                    {
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Password' must be specified");
                        return false;
                    }
                    else if (validationMode == ValidationMode.Highlight)
                        textBoxPassword.Background = Brushes.Pink;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxPassword.Background = normalTextBoxBackground;

                // The file must exist at the time of validation, so a file deleted later is only
                // caught on the next check.
                if (textBoxDigitalID.Text.Length == 0 || !File.Exists(textBoxDigitalID.Text))
                {
                    okay = false;
                    if (validationMode == ValidationMode.MessageBox)
                    {
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Digital ID file name' must be an existing file");
                        return false;
                    }
                    else if (validationMode == ValidationMode.Highlight)
                        textBoxDigitalID.Background = Brushes.Pink;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxDigitalID.Background = normalTextBoxBackground;

                if (checkBoxAnnotation.IsChecked == true)
                {
                    if (textBoxImage.Text.Length == 0 || !File.Exists(textBoxImage.Text))
                    {
                        okay = false;
                        if (validationMode == ValidationMode.MessageBox)
                        {
                            if (closeCodeView != null)
                                closeCodeView();
                            MessageBox.Show("'Image file name' must be an existing file");
                            return false;
                        }
                        else if (validationMode == ValidationMode.Highlight)
                            textBoxImage.Background = Brushes.Pink;
                    }
                    else if (validationMode == ValidationMode.Highlight)
                        textBoxImage.Background = normalTextBoxBackground;

                    int zoom;
                    // Only integer syntax is required, with no range: "150" passes, while "150.5"
                    // or an empty box fails.
                    if (!int.TryParse(textBoxZoom.Text, out zoom))
                    {
                        okay = false;
                        if (validationMode == ValidationMode.MessageBox)
                        {
                            if (closeCodeView != null)
                                closeCodeView();
                            MessageBox.Show("'Zoom' must be an integer number");
                            return false;
                        }
                        else if (validationMode == ValidationMode.Highlight)
                            textBoxZoom.Background = Brushes.Pink;
                    }
                    else if (validationMode == ValidationMode.Highlight)
                        textBoxZoom.Background = normalTextBoxBackground;

                    double position;
                    // The parsed value is discarded; only whether the text parses is checked, so
                    // negative or huge positions pass.
                    if (!double.TryParse(textBoxLeft.Text, out position))
                    {
                        okay = false;
                        if (validationMode == ValidationMode.MessageBox)
                        {
                            if (closeCodeView != null)
                                closeCodeView();
                            MessageBox.Show("'Left position' must be a number");
                            return false;
                        }
                        else if (validationMode == ValidationMode.Highlight)
                            textBoxLeft.Background = Brushes.Pink;
                    }
                    else if (validationMode == ValidationMode.Highlight)
                        textBoxLeft.Background = normalTextBoxBackground;

                    if (!double.TryParse(textBoxTop.Text, out position))
                    {
                        okay = false;
                        if (validationMode == ValidationMode.MessageBox)
                        {
                            if (closeCodeView != null)
                                closeCodeView();
                            MessageBox.Show("'Top position' must be a number");
                            return false;
                        }
                        else if (validationMode == ValidationMode.Highlight)
                            textBoxTop.Background = Brushes.Pink;
                    }
                    else if (validationMode == ValidationMode.Highlight)
                        textBoxTop.Background = normalTextBoxBackground;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    // Annotation off: the image fields are no longer validated, so any leftover
                    // pink is cleared.
                    textBoxImage.Background = normalTextBoxBackground;
                    textBoxZoom.Background = normalTextBoxBackground;
                    textBoxLeft.Background = normalTextBoxBackground;
                    textBoxTop.Background = normalTextBoxBackground;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                // Signing off: all six fields are reset, so highlights from an earlier signed
                // state do not linger.
                textBoxPassword.Background = normalTextBoxBackground;
                textBoxDigitalID.Background = normalTextBoxBackground;
                textBoxImage.Background = normalTextBoxBackground;
                textBoxZoom.Background = normalTextBoxBackground;
                textBoxLeft.Background = normalTextBoxBackground;
                textBoxTop.Background = normalTextBoxBackground;
            }

            return okay;
        }

        /// <summary>
        /// Each setting is one SetProperty, argument, End triplet. The Signature flag is always
        /// emitted; the rest only when signing is on, and the image settings only when the
        /// annotation is also on.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            code.SetProperty("pdfSettings", "Signature");
            code.ArgBool(checkBoxSignature.IsChecked == true);
            code.End();

            if (checkBoxSignature.IsChecked == true)
            {
                // The password goes to the "printjob" target rather than "pdfSettings", mirroring
                // where SettingsFromForm stores it.
                code.SetProperty("printjob", "SignatureDigitalIDPassword");
                code.ArgString(textBoxPassword.Password);
                code.End();

                code.SetProperty("pdfSettings", "SignatureDigitalIDFileName");
                code.ArgString(textBoxDigitalID.Text);
                code.End();

                code.SetProperty("pdfSettings", "SignatureInfoContact");
                code.ArgString(textBoxContact.Text);
                code.End();

                code.SetProperty("pdfSettings", "SignatureInfoLocation");
                code.ArgString(textBoxLocation.Text);
                code.End();

                code.SetProperty("pdfSettings", "SignatureInfoPurpose");
                code.ArgString(textBoxPurpose.Text);
                code.End();

                code.SetProperty("pdfSettings", "SignatureImage");
                code.ArgBool(checkBoxAnnotation.IsChecked == true);
                code.End();

                if (checkBoxAnnotation.IsChecked == true)
                {
                    code.SetProperty("pdfSettings", "SignatureImageFileName");
                    code.ArgString(textBoxImage.Text);
                    code.End();

                    code.SetProperty("pdfSettings", "SignatureImagePosLeft");
                    double value;
                    // Unparsable text falls back to 0 instead of failing. Parsed text is divided
                    // by 72 before being passed with the unit index; for example "144" becomes 2.
                    if (!double.TryParse(textBoxLeft.Text, out value))
                        value = 0;
                    code.ArgDimension(value / 72, comboBoxHUnit.SelectedIndex);
                    code.End();

                    code.SetProperty("pdfSettings", "SignatureImagePosTop");
                    if (!double.TryParse(textBoxTop.Text, out value))
                        value = 0;
                    code.ArgDimension(value / 72, comboBoxVUnit.SelectedIndex);
                    code.End();

                    code.SetProperty("pdfSettings", "SignatureImageZoom");
                    int number;
                    // Unparsable zoom falls back to 100.
                    if (!int.TryParse(textBoxZoom.Text, out number))
                        number = 100;
                    code.ArgInt(number);
                    code.End();
                }
            }
        }

        /// <summary>
        /// When signing or the annotation is off, the matching fields are not assigned and keep
        /// whatever values the settings object already held.
        /// </summary>
        public void SettingsFromForm(PrintJob printjob, string formSubtype, bool oem)
        {
            PDFSetting pdfSettings = printjob.PDFSetting;

            pdfSettings.Signature = checkBoxSignature.IsChecked == true;

            if (checkBoxSignature.IsChecked == true)
            {
                // The password is set on the print job itself; the other values go to its
                // PDFSetting.
                printjob.SignatureDigitalIDPassword = textBoxPassword.Password;
                pdfSettings.SignatureDigitalIDFileName = textBoxDigitalID.Text;
                pdfSettings.SignatureInfoContact = textBoxContact.Text;
                pdfSettings.SignatureInfoLocation = textBoxLocation.Text;
                pdfSettings.SignatureInfoPurpose = textBoxPurpose.Text;

                pdfSettings.SignatureImage = checkBoxAnnotation.IsChecked == true;
                if (checkBoxAnnotation.IsChecked == true)
                {
                    pdfSettings.SignatureImageFileName = textBoxImage.Text;
                    double value;
                    if (!double.TryParse(textBoxLeft.Text, out value))
                        value = 0;
                    // ConvertToPt turns the entered value into points using the selected unit, and
                    // dividing by 72 turns points into inches: 144 points is stored as 2.
                    pdfSettings.SignatureImagePosLeft = PaperUtils.ConvertToPt(value, comboBoxHUnit.SelectedIndex) / 72;
                    if (!double.TryParse(textBoxTop.Text, out value))
                        value = 0;
                    pdfSettings.SignatureImagePosTop = PaperUtils.ConvertToPt(value, comboBoxVUnit.SelectedIndex) / 72;
                    int number;
                    if (!int.TryParse(textBoxZoom.Text, out number))
                        number = 100;
                    pdfSettings.SignatureImageZoom = number;
                }
            }
        }

        /// <summary>
        /// The password is not restored, because it is held on the print job rather than in
        /// PDFSetting. Positions are shown exactly as stored.
        /// </summary>
        public void SettingsToForm(PDFSetting settings)
        {
            checkBoxSignature.IsChecked = settings.Signature;
            textBoxDigitalID.Text = settings.SignatureDigitalIDFileName;
            textBoxContact.Text = settings.SignatureInfoContact;
            textBoxLocation.Text = settings.SignatureInfoLocation;
            textBoxPurpose.Text = settings.SignatureInfoPurpose;
            checkBoxAnnotation.IsChecked = settings.SignatureImage;

            textBoxImage.Text = settings.SignatureImageFileName;

            textBoxLeft.Text = settings.SignatureImagePosLeft.ToString();
            // Both unit boxes are forced to index 1, because the stored positions are displayed
            // unconverted. A save-and-load round trip therefore only keeps the positions if index
            // 1 is the unit the stored values are in.
            comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex = 1;

            textBoxTop.Text = settings.SignatureImagePosTop.ToString();

            textBoxZoom.Text = settings.SignatureImageZoom.ToString();
        }

        /// <summary>
        /// The dialog opens on the current path, and the text box changes only when the user
        /// confirms a file.
        /// </summary>
        private void buttonDigitalID_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "pfx";
            dlg.Filter = "PKCS#12 Files|*.pfx";
            dlg.FileName = textBoxDigitalID.Text;
            if (dlg.ShowDialog() == true)
                textBoxDigitalID.Text = dlg.FileName;
        }

        /// <summary>
        /// Same pattern as the digital ID picker, limited to JPEG and BMP files.
        /// </summary>
        private void buttonImage_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.DefaultExt = "jpg";
            dlg.Filter = "Image files (JPEG, BMP)|*.jpg;*.jpeg;*.bmp";
            dlg.FileName = textBoxImage.Text;
            if (dlg.ShowDialog() == true)
                textBoxImage.Text = dlg.FileName;
        }

        /// <summary>
        /// Any edited field triggers a full highlight pass, so related fields update together.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }

        private void textBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }

        /// <summary>
        /// Keeps both unit boxes on the same unit. Setting the other box to its current index
        /// raises no further SelectionChanged, so the two handlers do not loop.
        /// </summary>
        private void comboBoxHUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
        }

        private void comboBoxVUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex;
        }

        /// <summary>
        /// On OK, the new file name is copied to the text box first, then the ID is created through
        /// the printer library. The wait cursor is cleared on both the success path and the error
        /// path.
        /// </summary>
        private void buttonCreate_Click(object sender, RoutedEventArgs e)
        {
            // One dialog instance is reused until it closes after OK, so fields entered earlier
            // stay filled in on the next open.
            if (windowCreateDigitalID == null || !windowCreateDigitalID.IsLoaded)
            {
                windowCreateDigitalID = new WindowCreateDigitalID();
                // Owned by the main window, so the modal dialog belongs to it.
                windowCreateDigitalID.Owner = Application.Current.MainWindow;
            }

            // Pre-fills the dialog with the path currently entered on the page.
            windowCreateDigitalID.Filename = textBoxDigitalID.Text;
            if (windowCreateDigitalID.ShowDialog() == true)
            {
                Mouse.OverrideCursor = Cursors.Wait;

                // Set before creation, so the text box shows the new path even if creation then
                // fails.
                textBoxDigitalID.Text = windowCreateDigitalID.Filename;
                try
                {
                    // KeyLengthIndex 0 selects 1024 bits and 1 selects 2048; any other index
                    // throws, and the catch below reports it.
                    prnSigKeyLength[] keyLengths = { prnSigKeyLength.PRN_SIG_KEYLEN_1024, prnSigKeyLength.PRN_SIG_KEYLEN_2048 };
                    // Only the first two characters of Country are passed; a shorter string throws
                    // and is reported by the catch. The Printer is disposed right after the call.
                    using (Printer printer = new Printer())
                        printer.PrinterSetting.SignatureCreateDigitalID(windowCreateDigitalID.Filename, windowCreateDigitalID.Password, 
                            windowCreateDigitalID.YourName, windowCreateDigitalID.Country.Substring(0, 2), windowCreateDigitalID.OrganizationName, 
                            windowCreateDigitalID.OrganizationalUnit, windowCreateDigitalID.Email, 
                            keyLengths[windowCreateDigitalID.KeyLengthIndex]);

                    // Reset before the message box, so the wait cursor is not shown while the user
                    // reads it.
                    Mouse.OverrideCursor = null;

                    MessageBox.Show("Digital ID has been successfully created.\n\nPlease remember your password. Documents cannot be signed without it.", "Create Digital ID", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                catch (Exception ex)
                {
                    // Same reset on failure; otherwise the wait cursor would stay after the error
                    // message.
                    Mouse.OverrideCursor = null;

                    MessageBox.Show(ex.Message, "Error Creating Digital ID", MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void checkBoxSignature_Checked(object sender, RoutedEventArgs e)
        {
            // Re-highlights first, because checking the box makes the signature fields subject to
            // validation.
            ValidateControls(ValidationMode.Highlight, null);
            // When signing and the annotation are both on but no image is chosen, a default
            // "signed.jpg" next to the running executable is filled in. An existing entry is never
            // overwritten.
            if (checkBoxSignature.IsChecked == true && checkBoxAnnotation.IsChecked == true && textBoxImage.Text.Length == 0)
                textBoxImage.Text = Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "signed.jpg");
        }
    }
}
