/*
 * Provides the form and replay logic for the close-document step, which can optimize the PDF and
 * then either decrypt it or encrypt it with passwords and permission levels. The ProcClose form
 * keeps the encrypt and decrypt checkboxes exclusive, enables the password and permission controls
 * from the encrypt state, and checks the passwords. It saves its state as three booleans, two
 * strings and three integers. CloseDocInterpreter reads that same sequence back and either emits
 * equivalent code through ICodeGenerator or calls the processor handle directly, so the write
 * order and both read orders must stay in step.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcClose.xaml
    /// </summary>
    public partial class ProcClose : FunctionForm
    {
        public const string FunctionName = "Close Document";

        public ProcClose()
        {
            InitializeComponent();
            // Captured before any validation runs so that Highlight mode can restore the original
            // background after painting it pink.
            normalTextBoxBackground = textBoxOpenPassword.Background;
            UpdateControls();

            // Each permission combo starts at its first entry, which the interpreter tables map to
            // the NONE permission levels.
            comboBoxChanges.SelectedIndex = 0;
            comboBoxExtraction.SelectedIndex = 0;
            comboBoxPrinting.SelectedIndex = 0;
        }

        private void UpdateControls()
        {
            // The password fields are enabled only while Encrypt is checked.
            labelOpenPassword.IsEnabled = labelOwnerPassword.IsEnabled = 
                textBoxOpenPassword.IsEnabled = textBoxOwnerPassword.IsEnabled = 
                textBoxOpenPassword.IsEnabled = textBoxOwnerPassword.IsEnabled =
                checkBoxEncrypt.IsChecked == true;

            // The permission combos also need a non-empty owner password. With Encrypt checked and
            // an empty owner password they stay disabled but keep their selected index, which is
            // still saved and used.
            labelChanges.IsEnabled = labelExtraction.IsEnabled = labelPrinting.IsEnabled =
                comboBoxChanges.IsEnabled = comboBoxExtraction.IsEnabled = comboBoxPrinting.IsEnabled =
                checkBoxEncrypt.IsChecked == true && textBoxOwnerPassword.Password.Length > 0;
        }

        private Brush normalTextBoxBackground;

        public override bool ValidateControls(ValidationMode validationMode)
        {
            // Before the form is loaded, every control is treated as valid.
            if (!IsLoaded)
                return true;

            bool success = true;

            // With encryption on, at least one of the two passwords must be non-empty.
            if (checkBoxEncrypt.IsChecked == true &&
                textBoxOpenPassword.Password.Length == 0 && textBoxOwnerPassword.Password.Length == 0)
            {
                success = false;
                
                // MessageBox mode stops at the first failed rule, so only one message is shown.
                // Highlight mode runs every rule and paints the failing fields.
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("An encrypted PDF must have a password (either open password, owner password, or both)");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxOpenPassword.Background = textBoxOwnerPassword.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxOpenPassword.Background = textBoxOwnerPassword.Background = normalTextBoxBackground;

            // With encryption on, the two passwords must differ. Two empty passwords are also
            // equal, so whenever the first rule fails this one fails too, and the else branch
            // below never clears the pink set above.
            if (checkBoxEncrypt.IsChecked == true && 
                textBoxOpenPassword.Password == textBoxOwnerPassword.Password)
            {
                success = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("Open password cannot be the same as the owner password");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxOpenPassword.Background = textBoxOwnerPassword.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxOpenPassword.Background = textBoxOwnerPassword.Background = normalTextBoxBackground;

            return success;
        }

        /// <summary>
        /// Restores the same defaults as the constructor: all options off, empty passwords and the
        /// first permission entries.
        /// </summary>
        public override void ResetControls()
        {
            checkBoxOptimize.IsChecked = false;
            checkBoxDecrypt.IsChecked = false;
            checkBoxEncrypt.IsChecked = false;
            textBoxOpenPassword.Password = "";
            textBoxOwnerPassword.Password = "";

            comboBoxChanges.SelectedIndex = 0;
            comboBoxExtraction.SelectedIndex = 0;
            comboBoxPrinting.SelectedIndex = 0;
        }

        public override void ReadFromStream(FuncReadStream stream)
        {
            // Field order must match WriteToStream and both CloseDocInterpreter readers: optimize,
            // decrypt, encrypt, open password, owner password, then the modification, extraction
            // and printing indices.
            checkBoxOptimize.IsChecked = stream.ReadBool() != false;
            checkBoxDecrypt.IsChecked = stream.ReadBool() != false;
            checkBoxEncrypt.IsChecked = stream.ReadBool() != false;
            textBoxOpenPassword.Password = stream.ReadString();
            textBoxOwnerPassword.Password = stream.ReadString();
            comboBoxChanges.SelectedIndex = stream.ReadInt();
            comboBoxExtraction.SelectedIndex = stream.ReadInt();
            comboBoxPrinting.SelectedIndex = stream.ReadInt();
        }

        public override void WriteToStream(FuncWriteStream stream)
        {
            // A null (indeterminate) checkbox state is written as false.
            stream.WriteBool(checkBoxOptimize.IsChecked == true);
            stream.WriteBool(checkBoxDecrypt.IsChecked == true);
            stream.WriteBool(checkBoxEncrypt.IsChecked == true);
            stream.WriteString(textBoxOpenPassword.Password);
            stream.WriteString(textBoxOwnerPassword.Password);
            // The combo indices are stored raw. The interpreter uses them as positions in its
            // permission tables, so adding, removing or reordering combo entries changes what a
            // saved step means.
            stream.WriteInt(comboBoxChanges.SelectedIndex);
            stream.WriteInt(comboBoxExtraction.SelectedIndex);
            stream.WriteInt(comboBoxPrinting.SelectedIndex);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new CloseDocInterpreter();
        }

        /// <summary>
        /// Changing either password can enable or disable the permission combos and can change
        /// whether the passwords are valid.
        /// </summary>
        private void textBoxValidate_PasswordChanged(object sender, RoutedEventArgs e)
        {
            UpdateControls();
            ValidateControls(ValidationMode.Highlight);
        }

        private void checkBoxDecrypt_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // these two are mutually exclusive options
            if (checkBoxDecrypt.IsChecked == true)
                checkBoxEncrypt.IsChecked = false;

            UpdateControls();
        }

        private void checkBoxEncrypt_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // these two are mutually exclusive options
            if (checkBoxEncrypt.IsChecked == true)
                checkBoxDecrypt.IsChecked = false;

            // Turning encryption on or off changes which password rules apply, so the highlight is
            // refreshed at once.
            UpdateControls();
            ValidateControls(ValidationMode.Highlight);
        }
    }

    /// <summary>
    /// Reads the close-document record written by ProcClose.WriteToStream and turns it into
    /// generated code or a live close on a processor handle.
    /// </summary>
    class CloseDocInterpreter : IProgramInterpreter
    {
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            // The step names no files, so any record passes and the hardcoded-filename flag is
            // left unchanged.
            return true;
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            bool optimizeDoc = stream.ReadBool();
            bool decryptDoc = stream.ReadBool();
            bool encryptDoc = stream.ReadBool();
            string openPassword = stream.ReadString();
            string ownerPassword = stream.ReadString();
            int modificationPerms = stream.ReadInt();
            int extractionPerms = stream.ReadInt();
            int printingPerms = stream.ReadInt();

            // The OptimizeBeforeClose assignment is emitted only when it is true, while Run always
            // assigns the property.
            if (optimizeDoc)
            {
                code.SetProperty("handle", "OptimizeBeforeClose");
                code.ArgBool(optimizeDoc);
                code.End();
            }

            // Decrypt is checked before Encrypt, so if both flags are set in a stream, only
            // CloseDecrypt is emitted.
            if (decryptDoc)
            {
                code.Call("handle", "CloseDecrypt");
                code.End();
            }
            else if (encryptDoc)
            {
                code.Call("handle", "CloseEncrypt");
                code.ArgString(openPassword);
                code.ArgString(ownerPassword);
                string[] printPerms = new string[] { "PRC_SEC_PRINT_PERM_NONE", "PRC_SEC_PRINT_PERM_LOWRES", "PRC_SEC_PRINT_PERM_FULL" };
                string[] extPerms = new string[] { "PRC_SEC_EXTR_PERM_NONE", "PRC_SEC_EXTR_PERM_ACCESSIBILITY", "PRC_SEC_EXTR_PERM_FULL" };
                // The modification index selects from two tables. Index 1 gives ASSEMBLY with no
                // annotations, index 2 gives NONE with FORM annotations, index 3 gives NONE with
                // FULL annotations, and index 4 gives FULL for both.
                string[] modPerms = new string[] { "PRC_SEC_MODIFY_PERM_NONE", "PRC_SEC_MODIFY_PERM_ASSEMBLY", "PRC_SEC_MODIFY_PERM_NONE", "PRC_SEC_MODIFY_PERM_NONE", "PRC_SEC_MODIFY_PERM_FULL" };
                string[] annotPerms = new string[] { "PRC_SEC_ANNOT_PERM_NONE", "PRC_SEC_ANNOT_PERM_NONE", "PRC_SEC_ANNOT_PERM_FORM", "PRC_SEC_ANNOT_PERM_FULL", "PRC_SEC_ANNOT_PERM_FULL" };
                // The encryption strength is fixed at 128 bits. The argument order (annotation,
                // extraction, modification, printing) matches the CloseEncrypt call in Run.
                code.ArgEnum("prcSecEncryption", "PRC_SEC_ENCRYPT_128BITS");
                code.ArgEnum("prcSecAnnotationPerm", annotPerms[modificationPerms]);
                code.ArgEnum("prcSecExtractionPerm", extPerms[extractionPerms]);
                code.ArgEnum("prcSecModificationPerm", modPerms[modificationPerms]);
                code.ArgEnum("prcSecPrintingPerm", printPerms[printingPerms]);
                code.End();
            }

            return code.ToString();
        }

        public void Run(FuncReadStream stream, TORMENEX.easyPDF.PDFProcessor.PDFProcessorHandle handle)
        {
            bool optimizeDoc = stream.ReadBool();
            bool decryptDoc = stream.ReadBool();
            bool encryptDoc = stream.ReadBool();
            string openPassword = stream.ReadString();
            string ownerPassword = stream.ReadString();
            int modificationPerms = stream.ReadInt();
            int extractionPerms = stream.ReadInt();
            int printingPerms = stream.ReadInt();

            // Assigned on every run, so a false value also resets the property on the handle.
            handle.OptimizeBeforeClose = optimizeDoc;

            if (decryptDoc)
                handle.CloseDecrypt();
            else if (encryptDoc)
            {
                // These enum tables hold the same entries in the same order as the string tables
                // in GenerateCode, so the generated code and a live run produce the same
                // permissions for the same stored indices.
                TORMENEX.easyPDF.PDFProcessor.prcSecPrintingPerm[] printPerms = new TORMENEX.easyPDF.PDFProcessor.prcSecPrintingPerm[] {
                    TORMENEX.easyPDF.PDFProcessor.prcSecPrintingPerm.PRC_SEC_PRINT_PERM_NONE,
                    TORMENEX.easyPDF.PDFProcessor.prcSecPrintingPerm.PRC_SEC_PRINT_PERM_LOWRES,
                    TORMENEX.easyPDF.PDFProcessor.prcSecPrintingPerm.PRC_SEC_PRINT_PERM_FULL
                };
                TORMENEX.easyPDF.PDFProcessor.prcSecExtractionPerm[] extrPerms = new TORMENEX.easyPDF.PDFProcessor.prcSecExtractionPerm[] {
                    TORMENEX.easyPDF.PDFProcessor.prcSecExtractionPerm.PRC_SEC_EXTR_PERM_NONE,
                    TORMENEX.easyPDF.PDFProcessor.prcSecExtractionPerm.PRC_SEC_EXTR_PERM_ACCESSIBILITY,
                    TORMENEX.easyPDF.PDFProcessor.prcSecExtractionPerm.PRC_SEC_EXTR_PERM_FULL
                };
                TORMENEX.easyPDF.PDFProcessor.prcSecModificationPerm[] modPerms = new TORMENEX.easyPDF.PDFProcessor.prcSecModificationPerm[] {
                    TORMENEX.easyPDF.PDFProcessor.prcSecModificationPerm.PRC_SEC_MODIFY_PERM_NONE,
                    TORMENEX.easyPDF.PDFProcessor.prcSecModificationPerm.PRC_SEC_MODIFY_PERM_ASSEMBLY,
                    TORMENEX.easyPDF.PDFProcessor.prcSecModificationPerm.PRC_SEC_MODIFY_PERM_NONE,
                    TORMENEX.easyPDF.PDFProcessor.prcSecModificationPerm.PRC_SEC_MODIFY_PERM_NONE,
                    TORMENEX.easyPDF.PDFProcessor.prcSecModificationPerm.PRC_SEC_MODIFY_PERM_FULL
                };
                TORMENEX.easyPDF.PDFProcessor.prcSecAnnotationPerm[] annotPerms = new TORMENEX.easyPDF.PDFProcessor.prcSecAnnotationPerm[] {
                    TORMENEX.easyPDF.PDFProcessor.prcSecAnnotationPerm.PRC_SEC_ANNOT_PERM_NONE,
                    TORMENEX.easyPDF.PDFProcessor.prcSecAnnotationPerm.PRC_SEC_ANNOT_PERM_NONE,
                    TORMENEX.easyPDF.PDFProcessor.prcSecAnnotationPerm.PRC_SEC_ANNOT_PERM_FORM,
                    TORMENEX.easyPDF.PDFProcessor.prcSecAnnotationPerm.PRC_SEC_ANNOT_PERM_FULL,
                    TORMENEX.easyPDF.PDFProcessor.prcSecAnnotationPerm.PRC_SEC_ANNOT_PERM_FULL
                };
                // The modification index is used twice, once for annotations and once for
                // modifications. For example, a stored index of 2 gives PRC_SEC_ANNOT_PERM_FORM
                // with PRC_SEC_MODIFY_PERM_NONE.
                handle.CloseEncrypt(openPassword, ownerPassword, TORMENEX.easyPDF.PDFProcessor.prcSecEncryption.PRC_SEC_ENCRYPT_128BITS,
                    annotPerms[modificationPerms],
                    extrPerms[extractionPerms],
                    modPerms[modificationPerms],
                    printPerms[printingPerms]);
            }
        }
    }
}
