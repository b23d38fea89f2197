/*
 * Holds the PowerPoint options page for the extended print job, which adds native-Office and
 * conversion settings to the basic slide, handout and colour choices. GenerateCode emits sample
 * code through an ICodeGenerator, and SettingsFromForm sets the matching properties on a
 * PowerPointPrintJobEx. Both receive formSubtype, and "Native" switches them between the
 * native-Office options and the hyperlink option. SetNativeOffice shows or hides the related check
 * boxes to match. Each option is written only when it differs from its default: combo index 0, a
 * checkbox left in its default state, or a timeout of 120 seconds. ValidateControls checks both
 * numeric text boxes.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    public partial class PrnPowerPointXpsPJ : Page
    {
        /// <summary>
        /// Guards Page_Loaded so the four combo boxes are reset only the first time the page loads.
        /// </summary>
        private bool loaded;

        public PrnPowerPointXpsPJ()
        {
            InitializeComponent();            
            // Saves one brush that later restores both numeric text boxes, the queue wait and the
            // timeout.
            normalTextBoxBackground = textBoxQueueWait.Background;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                comboBoxOutputType.SelectedIndex = 0;
                comboBoxHandoutOrder.SelectedIndex = 0;
                comboBoxColorType.SelectedIndex = 0;
                // Index 0 on the optimize combo means "not optimized for screen". Any higher index
                // turns the option on.
                comboBoxOptimize.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shows the document-structure and PDF/A boxes, with their info elements, in native mode,
        /// and shows the hyperlink box otherwise. This matches the formSubtype branches in
        /// GenerateCode and SettingsFromForm.
        /// </summary>
        public void SetNativeOffice( bool value )
        {
            checkBoxDocStructure.Visibility = infoDocStructure.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            checkBoxPdfA.Visibility = infoPdfA.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
            checkBoxHyperlinks.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Reports success before the page is loaded, so TextChanged events raised during
            // construction do not validate half-built controls.
            if (IsLoaded == false)
                return true;

            int timeout;
            bool ok = true;

            if( !Int32.TryParse(this.textBoxQueueWait.Text, out timeout) ) {
                ok = false;
                // In message-box mode the first invalid field closes the code view, shows its
                // message and returns. A bad queue wait therefore hides any error in the timeout
                // box.
                if( validationMode == ValidationMode.MessageBox ) {
                    if( closeCodeView != null )
                        closeCodeView();
                    MessageBox.Show("'Queue wait timeout' must be an integer number");
                    return false;
                } else if( validationMode == ValidationMode.Highlight ) {
                    textBoxQueueWait.Background = Brushes.Pink;
                }
            }
            else if( validationMode == ValidationMode.Highlight ) {
                // In highlight mode both fields are always checked, so each one is coloured on its
                // own.
                textBoxQueueWait.Background = normalTextBoxBackground;
            }

            // The timeout variable is reused here. Only the parse result matters for validation.
            if( !Int32.TryParse(this.textBoxTimeout.Text, out timeout) ) {
                ok = false;
                if( validationMode == ValidationMode.MessageBox ) {
                    if( closeCodeView != null )
                        closeCodeView();
                    MessageBox.Show("'Timeout' must be an integer number");
                    return false;
                } else if( validationMode == ValidationMode.Highlight ) {
                    textBoxTimeout.Background = Brushes.Pink;
                }
            }
            else if( validationMode == ValidationMode.Highlight ) {
                textBoxTimeout.Background = normalTextBoxBackground;
            }

            return ok;
        }

        private Brush normalTextBoxBackground;

        /// <summary>
        /// Emits SetProperty/Arg/End groups for the non-default options. The branches and their
        /// order match SettingsFromForm, so the generated code sets the same properties that a
        /// direct run would.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {            
            // The combo index indexes the array directly. For example, index 7 emits
            // PRN_PP_OUTTYPE_NOTESPAGES, and index 0 emits nothing.
            if (this.comboBoxOutputType.SelectedIndex > 0)
            {
                string[] consts = new string[]{ 
                                                    "PRN_PP_OUTTYPE_SLIDES",
                                                    "PRN_PP_OUTTYPE_BUILDSLIDES",
                                                    "PRN_PP_OUTTYPE_TWOSLIDEHANDOUTS",
                                                    "PRN_PP_OUTTYPE_THREESLIDEHANDOUTS",
                                                    "PRN_PP_OUTTYPE_FOURSLIDEHANDOUTS",
                                                    "PRN_PP_OUTTYPE_SIXSLIDEHANDOUTS",
                                                    "PRN_PP_OUTTYPE_NINESLIDEHANDOUTS",
                                                    "PRN_PP_OUTTYPE_NOTESPAGES",
                                                    "PRN_PP_OUTTYPE_OUTLINE"
                                               };

                code.SetProperty("printjob", "OutputType");
                code.ArgEnum("prnPpOutputType", consts[this.comboBoxOutputType.SelectedIndex]);
                code.End();
            }

            if (this.comboBoxHandoutOrder.SelectedIndex > 0)
            {
                string[] consts = new string[]{ 
                                                    "PRN_PP_HANDOUT_HORIZONTAL_FIRST",
                                                    "PRN_PP_HANDOUT_VERTICAL_FIRST"
                                               };

                code.SetProperty("printjob", "HandoutOrder");
                code.ArgEnum("prnPpHandoutOrder ", consts[this.comboBoxHandoutOrder.SelectedIndex]);
                code.End();
            }

            if (this.comboBoxColorType.SelectedIndex > 0)
            {
                string[] consts = new string[]{ 
                                                    "PRN_PP_PRINT_COLOR",
                                                    "PRN_PP_PRINT_GRAYSCALE",
                                                    "PRN_PP_PRINT_BLACK_AND_WHITE"
                                               };

                code.SetProperty("printjob", "PrintColorType");
                code.ArgEnum("prnPpColorType ", consts[this.comboBoxColorType.SelectedIndex]);
                code.End();
            }

            // Checked-only options always write true. An unchecked or indeterminate box leaves the
            // property at its default.
            if (this.checkBoxFrames.IsChecked == true)
            {
                code.SetProperty("printjob", "FrameSlides");
                code.ArgBool(this.checkBoxFrames.IsChecked == true);
                code.End();
            }

            if (this.checkBoxMacros.IsChecked == true)
            {
                code.SetProperty("printjob", "EnableMacros");
                code.ArgBool(this.checkBoxMacros.IsChecked == true);
                code.End();
            }

            int timeout;
            // Seconds are converted to milliseconds, so 60 becomes 60000. Values that fail to
            // parse, and 120, emit nothing.
            if( Int32.TryParse(this.textBoxQueueWait.Text, out timeout) && timeout != 120 ) {   // 120 is default
                code.SetProperty("printjob", "QueueWaitTimeout");
                code.ArgInt(timeout * 1000);
                code.End();
            }

            // The native subtype always turns NativeOfficePDF on. Its two sub-options are
            // considered only in this branch.
            if (formSubtype == "Native")
            {
                code.SetProperty("printjob", "NativeOfficePDF");
                code.ArgBool(true);
                code.End();

                // This box is on by default. The property is written only when the box is
                // explicitly unchecked, and the argument is then false. An indeterminate box
                // writes nothing.
                if (this.checkBoxDocStructure.IsChecked == false)
                {
                    code.SetProperty("printjob", "NativeOfficeDocStructureTags");
                    code.ArgBool( checkBoxDocStructure.IsChecked == true );
                    code.End();
                }

                if (this.checkBoxPdfA.IsChecked == true)
                {
                    code.SetProperty("printjob", "NativeOfficeStandardPDFA");
                    code.ArgBool( checkBoxPdfA.IsChecked == true );
                    code.End();
                }
            }
            else
            {
                // Outside native mode the hyperlink box works the same way and emits
                // ConvertHyperlinks false only when unchecked.
                if (this.checkBoxHyperlinks.IsChecked == false)
                {
                    code.SetProperty("printjob", "ConvertHyperlinks");
                    code.ArgBool( checkBoxHyperlinks.IsChecked == true );
                    code.End();
                }
            }

            if (this.checkBoxDocProperties.IsChecked == true)
            {
                code.SetProperty("printjob", "IncludeDocProps");
                code.ArgBool( checkBoxDocProperties.IsChecked == true );
                code.End();
            }

            // The bitmap-fonts option also defaults to on, so only an unchecked box produces a
            // line, and that line carries false.
            if (this.checkBoxBitmapFonts.IsChecked == false)
            {
                code.SetProperty("printjob", "BitmapNonEmbeddableFonts");
                code.ArgBool( checkBoxBitmapFonts.IsChecked == true );
                code.End();
            }

            // The combo's position is reduced to a single bool. Every non-zero index emits true.
            if (this.comboBoxOptimize.SelectedIndex > 0)
            {
                code.SetProperty("printjob", "OptimizeForScreen");
                code.ArgBool(true);
                code.End();
            }

            // The PowerPoint timeout uses the same seconds-to-milliseconds rule and skips 120: an
            // entry of 300 emits 300000.
            if( Int32.TryParse(this.textBoxTimeout.Text, out timeout) && timeout != 120 ) {   // 120 is default
                code.SetProperty("printjob", "PowerPointTimeout");
                code.ArgInt(timeout * 1000);
                code.End();
            }
        }

        /// <summary>
        /// Sets the PowerPointPrintJobEx properties directly. It follows GenerateCode branch for
        /// branch, so both paths must be edited together.
        /// </summary>
        public void SettingsFromForm(PowerPointPrintJobEx printjob, string formSubtype, bool oem)
        {
            if (this.comboBoxOutputType.SelectedIndex > 0)
            {
                // This array must keep the same order as the string array in GenerateCode and the
                // combo box items.
                prnPpOutputType[] values = new prnPpOutputType[] {  
                                                    prnPpOutputType.PRN_PP_OUTTYPE_SLIDES,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_BUILDSLIDES,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_TWOSLIDEHANDOUTS,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_THREESLIDEHANDOUTS,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_FOURSLIDEHANDOUTS,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_SIXSLIDEHANDOUTS,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_NINESLIDEHANDOUTS,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_NOTESPAGES,
                                                    prnPpOutputType.PRN_PP_OUTTYPE_OUTLINE
                                               };

                printjob.OutputType = values[this.comboBoxOutputType.SelectedIndex];
            }

            if (this.comboBoxHandoutOrder.SelectedIndex > 0)
            {
                prnPpHandoutOrder[] values = new prnPpHandoutOrder[]{ 
                                                    prnPpHandoutOrder.PRN_PP_HANDOUT_HORIZONTAL_FIRST,
                                                    prnPpHandoutOrder.PRN_PP_HANDOUT_VERTICAL_FIRST
                                               };
                printjob.HandoutOrder = values[this.comboBoxHandoutOrder.SelectedIndex];
            }

            if (this.comboBoxColorType.SelectedIndex > 0)
            {
                prnPpColorType[] values = new prnPpColorType[]{ 
                                                    prnPpColorType.PRN_PP_PRINT_COLOR,
                                                    prnPpColorType.PRN_PP_PRINT_GRAYSCALE,
                                                    prnPpColorType.PRN_PP_PRINT_BLACK_AND_WHITE
                                               };
                printjob.PrintColorType = values[this.comboBoxColorType.SelectedIndex];
            }

            if (this.checkBoxFrames.IsChecked == true)
            {
                printjob.FrameSlides = this.checkBoxFrames.IsChecked == true;
            }

            if (this.checkBoxMacros.IsChecked == true)
            {
                printjob.EnableMacros = this.checkBoxMacros.IsChecked == true;
            }

            int timeout; 
            if( Int32.TryParse(this.textBoxQueueWait.Text, out timeout) && timeout != 120 ) {   // 120 is default
                printjob.QueueWaitTimeout = timeout * 1000;
            }

            // As in GenerateCode, formSubtype alone picks the branch. The visibility set by
            // SetNativeOffice is not consulted here.
            if (formSubtype == "Native")
            {
                printjob.NativeOfficePDF = true;

                if (this.checkBoxDocStructure.IsChecked == false)
                {
                    // This is reached only when the box is unchecked, so it always assigns false.
                    printjob.NativeOfficeDocStructureTags = checkBoxDocStructure.IsChecked == true;
                }

                if (this.checkBoxPdfA.IsChecked == true)
                {
                    printjob.NativeOfficeStandardPDFA = checkBoxPdfA.IsChecked == true;
                }
            }
            else
            {
                if (this.checkBoxHyperlinks.IsChecked == false)
                {
                    // This is reached only when the box is unchecked, so it always assigns false,
                    // and only outside native mode.
                    printjob.ConvertHyperlinks = checkBoxHyperlinks.IsChecked == true;
                }
            }

            if (this.checkBoxDocProperties.IsChecked == true)
            {
                printjob.IncludeDocProps = checkBoxDocProperties.IsChecked == true;
            }

            if (this.checkBoxBitmapFonts.IsChecked == false)
            {
                // Assigns false only when the box is explicitly unchecked. Otherwise the print job
                // keeps its own value.
                printjob.BitmapNonEmbeddableFonts = checkBoxBitmapFonts.IsChecked == true;
            }

            if (this.comboBoxOptimize.SelectedIndex > 0)
            {
                // Any non-zero index sets true. Index 0 leaves OptimizeForScreen untouched rather
                // than setting it to false.
                printjob.OptimizeForScreen = true;
            }

            // The text box holds seconds and the property takes milliseconds. A value of 120, or
            // one that does not parse, leaves PowerPointTimeout as it is.
            if( Int32.TryParse(this.textBoxTimeout.Text, out timeout) && timeout != 120 ) {   // 120 is default
                printjob.PowerPointTimeout = timeout * 1000;
            }
        }

        /// <summary>
        /// Shared TextChanged handler for both numeric boxes. It revalidates both boxes on every
        /// edit, in highlight mode, with no code view to close.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }
    }
}
