/*
 * Backs the Outlook print-job settings page, which has a queue wait timeout text box and an
 * attachments combo box. ValidateControls checks that the timeout text parses as an integer. It
 * reports a failure either by painting the box or by a message box, and it reruns on every text
 * change. GenerateCode and SettingsFromForm read the same controls with the same rules.
 * GenerateCode emits property-setting code through an ICodeGenerator, while SettingsFromForm
 * writes onto a live Outlook print job, so their rules must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PrnOutlookPJ.xaml
    /// </summary>
    public partial class PrnOutlookPJ : Page
    {
        #region Construction

        public PrnOutlookPJ()
        {
            InitializeComponent();
            // Saved after InitializeComponent so that Highlight validation can put the box back to
            // its original brush after painting it pink.
            normalTextBoxBackground = textBoxQueueWait.Background;
        }

        #endregion Construction

        #region UI validation

        /// <summary>
        /// Loaded can fire more than once for a page, so this flag limits the default combo
        /// selection to the first time.
        /// </summary>
        bool loaded = false;
        System.Windows.Media.Brush normalTextBoxBackground;

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;

                this.comboBoxAttachments.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Returns true while the page is not loaded. In MessageBox mode a bad value closes the
        /// code view if a callback is given, shows a message and returns false. In Highlight mode
        /// it paints or restores the box and returns whether the text parsed.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            if (!IsLoaded)
            {
                return true;
            }

            int int_value;
            bool ret = true;

            if (Int32.TryParse(this.textBoxQueueWait.Text, out int_value) == false)
            {
                ret = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();
                    MessageBox.Show("'Queue wait timeout' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    this.textBoxQueueWait.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else  if (validationMode == ValidationMode.Highlight)
            {
                this.textBoxQueueWait.Background = normalTextBoxBackground;
            }

            return ret;
        }

        #endregion UI validation

        #region Code generation

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            int value;
            // Nothing is emitted when the text does not parse or equals 120. Otherwise the value
            // is multiplied by 1000, so 30 becomes 30000.
            if (Int32.TryParse(this.textBoxQueueWait.Text, out value) && value != 120)
            {
                code.SetProperty("printjob", "QueueWaitTimeout");
                code.ArgInt(value * 1000);
                code.End();
            }
            // Index 0 leaves both attachment properties unset. Index 1 gives Convert true and
            // Attach false, 2 gives false and true, and 3 gives true and true.
            if (this.comboBoxAttachments.SelectedIndex > 0)
            {
                code.SetProperty("printjob", "ConvertAttachments");
                code.ArgBool(this.comboBoxAttachments.SelectedIndex == 1 || this.comboBoxAttachments.SelectedIndex == 3);
                code.End();
                code.SetProperty("printjob", "AttachAttachments");
                code.ArgBool(this.comboBoxAttachments.SelectedIndex >= 2);
                code.End();
            }
        }

        public void SettingsFromForm(TORMENEX.easyPDF.Printer.OutlookPrintJob printjob, string formSubtype, bool oem)
        {
            int value;
            // Same rule as GenerateCode: unparsable text or 120 leaves the job's timeout
            // unwritten.
            if (Int32.TryParse(this.textBoxQueueWait.Text, out value) && value != 120)
            {
                printjob.QueueWaitTimeout = value * 1000;
            }
            if (this.comboBoxAttachments.SelectedIndex > 0)
            {
                printjob.ConvertAttachments = this.comboBoxAttachments.SelectedIndex == 1 || this.comboBoxAttachments.SelectedIndex == 3;
                printjob.AttachAttachments = this.comboBoxAttachments.SelectedIndex >= 2;
            }
        }

        #endregion Code generation

        #region Event handling

        /// <summary>
        /// Reruns Highlight validation on each edit so the box colour follows the current text.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ValidateControls(ValidationMode.Highlight, null);
        }

        #endregion Event handling
    }
}
