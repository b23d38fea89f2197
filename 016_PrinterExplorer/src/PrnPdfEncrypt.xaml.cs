/*
 * Backs the PDF encryption page, which has an encrypt check box, open and owner password boxes,
 * and combo boxes for printing, extraction and changes permissions. While encryption is on,
 * ValidateControls requires at least one password and requires the two passwords to differ; it
 * reruns on password edits and check-box events. GenerateCode emits property-setting code,
 * SettingsFromForm writes the same values onto a print job's PDF settings, and SettingsToForm
 * reads settings back into the controls. All three share one mapping from combo indexes to
 * permission enums, in which the single changes combo drives both the modification and the
 * annotation permission.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PrnPdfEncrypt.xaml
    /// </summary>
    public partial class PrnPdfEncrypt : Page
    {
        #region Construction

        public PrnPdfEncrypt()
        {
            InitializeComponent();
            // Captured after InitializeComponent. Both password boxes are restored to this one
            // brush, taken from the open password box.
            normalTextBoxBackground = textBoxOpenPassword.Background;
        }

        #endregion Construction

        #region Public functions

        /// <summary>
        /// True only when the check box is checked; unchecked and indeterminate (null) both count
        /// as off.
        /// </summary>
        public bool IsEncryptionOn
        {
            get { return this.checkBoxEncrypt.IsChecked == true; }
        }

        #endregion Public functions

        #region UI validation

        System.Windows.Media.Brush normalTextBoxBackground;

        /// <summary>
        /// Returns true before the page is loaded. In MessageBox mode the first failing check
        /// closes the code view if a callback is given, shows its message and returns false. In
        /// Highlight mode both checks run, each painting or restoring both password boxes, and the
        /// result is false if either failed.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            if (!IsLoaded)
            {
                return true;
            }

            bool ret = true;

            if ((this.checkBoxEncrypt.IsChecked == true) &&
                (this.textBoxOpenPassword.Password.Length == 0 && this.textBoxOwnerPassword.Password.Length == 0))
            {
                ret = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();
                    MessageBox.Show("An encrypted PDF must have a password (either open password, owner password, or both)");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    this.textBoxOpenPassword.Background = this.textBoxOwnerPassword.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                this.textBoxOpenPassword.Background = this.textBoxOwnerPassword.Background = normalTextBoxBackground;
            }

            // Two empty passwords are equal, so whenever the first check fails this one fails too.
            // The colour this check leaves in Highlight mode therefore matches the overall result;
            // with one box filled it catches identical passwords.
            if ((this.checkBoxEncrypt.IsChecked == true) &&
                (this.textBoxOpenPassword.Password == this.textBoxOwnerPassword.Password))
            {
                ret = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();
                    MessageBox.Show("Open password cannot be the same as the owner password");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    this.textBoxOpenPassword.Background = this.textBoxOwnerPassword.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                this.textBoxOpenPassword.Background = this.textBoxOwnerPassword.Background = normalTextBoxBackground;
            }

            return ret;
        }

        #endregion UI validation

        #region Code generation

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // Generate Security
            code.SetProperty("pdfSettings", "Security");
            // Security is always emitted, true or false. The remaining security properties follow
            // only when encryption is on.
            code.ArgBool((this.checkBoxEncrypt.IsChecked == true));
            code.End();

            if (IsEncryptionOn)
            {
                // Tables indexed by combo SelectedIndex. Printing and extraction have three
                // entries each, and the changes combo has five entries shared by the modification
                // and annotation tables. For example, changes index 2 yields modification NONE
                // with annotation FORM, and index 1 yields ASSEMBLY with NONE. These must stay in
                // step with the enum tables in SettingsFromForm and the reverse mapping in
                // SettingsToForm.
                string[] ENUM_SELECTED_PRINTING = new string[] { "PRN_SEC_PRINT_PERM_NONE", "PRN_SEC_PRINT_PERM_LOWRES",   "PRN_SEC_PRINT_PERM_FULL" };
                string[] ENUM_SELECTED_EXTRACTION = new string[] { "PRN_SEC_EXTR_PERM_NONE", "PRN_SEC_EXTR_PERM_ACCESSIBILITY", "PRN_SEC_EXTR_PERM_FULL" };
                string[] ENUM_SELECTED_CHANGES_MOD = new string[] { "PRN_SEC_MODIFY_PERM_NONE", "PRN_SEC_MODIFY_PERM_ASSEMBLY", "PRN_SEC_MODIFY_PERM_NONE", "PRN_SEC_MODIFY_PERM_NONE", "PRN_SEC_MODIFY_PERM_FULL" };
                string[] ENUM_SELECTED_CHANGES_ANNOT = new string[] { "PRN_SEC_ANNOT_PERM_NONE", "PRN_SEC_ANNOT_PERM_NONE", "PRN_SEC_ANNOT_PERM_FORM", "PRN_SEC_ANNOT_PERM_FULL", "PRN_SEC_ANNOT_PERM_FULL" };

                // Generate SecurityUserPassword
                code.SetProperty("pdfSettings", "SecurityUserPassword");
                code.ArgString(this.textBoxOpenPassword.Password);
                code.End();

                // Generate SecurityOwnerPassword
                code.SetProperty("pdfSettings", "SecurityOwnerPassword");
                code.ArgString(this.textBoxOwnerPassword.Password);
                code.End();

                // Generate SecurityEncryption
                code.SetProperty("pdfSettings", "SecurityEncryption");
                // Encryption strength is fixed at 128 bits; no control on the page selects it.
                code.ArgEnum("prnSecEncryption", "PRN_SEC_ENCRYPT_128BITS");
                code.End();

                // Generate SecurityAnnotation
                code.SetProperty("pdfSettings", "SecurityAnnotation");
                code.ArgEnum("prnSecAnnotationPerm", ENUM_SELECTED_CHANGES_ANNOT[this.comboBoxChanges.SelectedIndex]);
                code.End();

                // Generate SecurityExtraction
                code.SetProperty("pdfSettings", "SecurityExtraction");
                code.ArgEnum("prnSecExtractionPerm", ENUM_SELECTED_EXTRACTION[this.comboBoxExtraction.SelectedIndex]);
                code.End();

                // Generate SecurityModification
                code.SetProperty("pdfSettings", "SecurityModification");
                code.ArgEnum("prnSecModificationPerm", ENUM_SELECTED_CHANGES_MOD[this.comboBoxChanges.SelectedIndex]);
                code.End();

                // Generate SecurityPrinting
                code.SetProperty("pdfSettings", "SecurityPrinting");
                code.ArgEnum("prnSecPrintingPerm", ENUM_SELECTED_PRINTING[this.comboBoxPrinting.SelectedIndex]);
                code.End();
            }
        }

        public void SettingsFromForm(TORMENEX.easyPDF.Printer.PrintJob printjob, string formSubtype, bool oem)
        {
            // Values are written directly onto the job's PDF settings object taken here.
            TORMENEX.easyPDF.Printer.PDFSetting settings = printjob.PDFSetting;

            // Enum counterparts of the string tables in GenerateCode, in the same order, so a
            // given combo index yields the same permissions in generated code and on the job.
            TORMENEX.easyPDF.Printer.prnSecPrintingPerm[] ENUM_SELECTED_PRINTING = new TORMENEX.easyPDF.Printer.prnSecPrintingPerm[] {
                TORMENEX.easyPDF.Printer.prnSecPrintingPerm.PRN_SEC_PRINT_PERM_NONE,
                TORMENEX.easyPDF.Printer.prnSecPrintingPerm.PRN_SEC_PRINT_PERM_LOWRES,
                TORMENEX.easyPDF.Printer.prnSecPrintingPerm.PRN_SEC_PRINT_PERM_FULL };

            TORMENEX.easyPDF.Printer.prnSecExtractionPerm[] ENUM_SELECTED_EXTRACTION = new TORMENEX.easyPDF.Printer.prnSecExtractionPerm[] {
                TORMENEX.easyPDF.Printer.prnSecExtractionPerm.PRN_SEC_EXTR_PERM_NONE,
                TORMENEX.easyPDF.Printer.prnSecExtractionPerm.PRN_SEC_EXTR_PERM_ACCESSIBILITY,
                TORMENEX.easyPDF.Printer.prnSecExtractionPerm.PRN_SEC_EXTR_PERM_FULL };

            TORMENEX.easyPDF.Printer.prnSecModificationPerm[] ENUM_SELECTED_CHANGES_MOD = new TORMENEX.easyPDF.Printer.prnSecModificationPerm[] {
                TORMENEX.easyPDF.Printer.prnSecModificationPerm.PRN_SEC_MODIFY_PERM_NONE,
                TORMENEX.easyPDF.Printer.prnSecModificationPerm.PRN_SEC_MODIFY_PERM_ASSEMBLY,
                TORMENEX.easyPDF.Printer.prnSecModificationPerm.PRN_SEC_MODIFY_PERM_NONE,
                TORMENEX.easyPDF.Printer.prnSecModificationPerm.PRN_SEC_MODIFY_PERM_NONE,
                TORMENEX.easyPDF.Printer.prnSecModificationPerm.PRN_SEC_MODIFY_PERM_FULL };

            TORMENEX.easyPDF.Printer.prnSecAnnotationPerm[] ENUM_SELECTED_CHANGES_ANNOT = new TORMENEX.easyPDF.Printer.prnSecAnnotationPerm[] {
                TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_NONE,
                TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_NONE,
                TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FORM,
                TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FULL,
                TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FULL };

            // Security is always written. Passwords, encryption and permissions are written only
            // when encryption is on; otherwise they are left unwritten.
            settings.Security = this.checkBoxEncrypt.IsChecked == true;
            if (this.checkBoxEncrypt.IsChecked == true)
            {
                settings.SecurityUserPassword = this.textBoxOpenPassword.Password;
                settings.SecurityOwnerPassword = this.textBoxOwnerPassword.Password;
                settings.SecurityEncryption = TORMENEX.easyPDF.Printer.prnSecEncryption.PRN_SEC_ENCRYPT_128BITS;
                settings.SecurityAnnotation = ENUM_SELECTED_CHANGES_ANNOT[this.comboBoxChanges.SelectedIndex];
                settings.SecurityExtraction = ENUM_SELECTED_EXTRACTION[this.comboBoxExtraction.SelectedIndex];
                settings.SecurityModification = ENUM_SELECTED_CHANGES_MOD[this.comboBoxChanges.SelectedIndex];
                settings.SecurityPrinting = ENUM_SELECTED_PRINTING[this.comboBoxPrinting.SelectedIndex];
            }
        }

        /// <summary>
        /// Reverse of SettingsFromForm, filling the controls from existing settings. A printing or
        /// extraction value outside the listed cases leaves that combo at index 0.
        /// </summary>
        public void SettingsToForm(TORMENEX.easyPDF.Printer.PDFSetting settings)
        {
            this.checkBoxEncrypt.IsChecked = settings.Security;
            this.textBoxOpenPassword.Password = settings.SecurityUserPassword;
            this.textBoxOwnerPassword.Password = settings.SecurityOwnerPassword;
            int selection = 0;
            switch (settings.SecurityPrinting)
            {
                case TORMENEX.easyPDF.Printer.prnSecPrintingPerm.PRN_SEC_PRINT_PERM_NONE:
                    selection = 0; break;
                case TORMENEX.easyPDF.Printer.prnSecPrintingPerm.PRN_SEC_PRINT_PERM_LOWRES:
                    selection = 1; break;
                case TORMENEX.easyPDF.Printer.prnSecPrintingPerm.PRN_SEC_PRINT_PERM_FULL:
                    selection = 2; break;
            }

            int extraction = 0;
            switch (settings.SecurityExtraction)
            {
                case TORMENEX.easyPDF.Printer.prnSecExtractionPerm.PRN_SEC_EXTR_PERM_NONE:
                    extraction = 0; break;
                case TORMENEX.easyPDF.Printer.prnSecExtractionPerm.PRN_SEC_EXTR_PERM_ACCESSIBILITY:
                    extraction = 1; break;
                case TORMENEX.easyPDF.Printer.prnSecExtractionPerm.PRN_SEC_EXTR_PERM_FULL:
                    extraction = 2; break;
            }

            int changes = 0;
            // Rebuilds the changes index from the modification and annotation pair. Modification
            // NONE picks 0, 2 or 3 by annotation, and any other annotation keeps 0. ASSEMBLY picks
            // 1, and any other modification picks 4. For example, NONE with annotation FULL gives
            // 3, which SettingsFromForm maps back to the same pair.
            if (settings.SecurityModification == TORMENEX.easyPDF.Printer.prnSecModificationPerm.PRN_SEC_MODIFY_PERM_NONE)
            {
                if (settings.SecurityAnnotation == TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_NONE)
                    changes = 0;
                else if (settings.SecurityAnnotation == TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FORM)
                    changes = 2;
                else if (settings.SecurityAnnotation == TORMENEX.easyPDF.Printer.prnSecAnnotationPerm.PRN_SEC_ANNOT_PERM_FULL)
                    changes = 3;
            }
            else if (settings.SecurityModification == TORMENEX.easyPDF.Printer.prnSecModificationPerm.PRN_SEC_MODIFY_PERM_ASSEMBLY)
                changes = 1; // assembly only
            else
                changes = 4; // full

            this.comboBoxChanges.SelectedIndex = changes;

            this.comboBoxExtraction.SelectedIndex = extraction;
            this.comboBoxPrinting.SelectedIndex = selection;
        }

        #endregion Code generation

        #region Event handling

        /// <summary>
        /// Reruns Highlight validation on each password edit so the pink marking follows the
        /// current input.
        /// </summary>
        private void textBoxPassword_TextChanged(object sender, RoutedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }

        /// <summary>
        /// Reruns validation when this check-box event fires, since both password rules apply only
        /// while encryption is on.
        /// </summary>
        private void checkBoxEncrypt_Checked(object sender, RoutedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }

        #endregion
    }
}
