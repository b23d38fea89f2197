/*
 * Holds the PowerPoint print-job options page and turns its controls into print-job settings in
 * two parallel ways. GenerateCode writes sample code through an ICodeGenerator, and
 * SettingsFromForm sets the same properties directly on a PowerPointPrintJob. Both methods write
 * only the options that differ from their defaults: combo index 0, unchecked boxes and a queue
 * wait of 120 all leave the property untouched. ValidateControls checks the numeric text box, and
 * it runs on every edit in highlight mode. It is also available for a blocking check with a
 * message box.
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
    public partial class PrnPowerPointPJ : Page
    {
        /// <summary>
        /// Set on the first Loaded event so the combo boxes are reset only once, and later Loaded
        /// events keep the user's choices.
        /// </summary>
        private bool loaded;

        public PrnPowerPointPJ()
        {
            InitializeComponent();            
            // Saves the text box's original brush so highlight validation can restore it after a
            // pink error state.
            normalTextBoxBackground = textBoxQueueWait.Background;
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                // Index 0 is the "leave unchanged" entry that both code paths skip.
                comboBoxOutputType.SelectedIndex = 0;
                comboBoxHandoutOrder.SelectedIndex = 0;
                comboBoxColorType.SelectedIndex = 0;
            }
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Before the page is loaded it reports success without touching the controls, which
            // also covers TextChanged events raised while the page is being built.
            if (IsLoaded == false)
                return true;

            int timeout;
            bool ok = true;

            // An empty or non-integer entry fails here, and so does a number outside the Int32
            // range.
            if( !Int32.TryParse(this.textBoxQueueWait.Text, out timeout) ) {                
                ok = false;
                if( validationMode == ValidationMode.MessageBox ) {
                    // The code view is closed before the message box appears, and the method
                    // returns at once in this mode.
                    if( closeCodeView != null )
                        closeCodeView();
                    MessageBox.Show("'Queue wait timeout' must be an integer number");
                    return false;
                } else if( validationMode == ValidationMode.Highlight ) {
                    textBoxQueueWait.Background = Brushes.Pink;
                }
            }
            else if( validationMode == ValidationMode.Highlight ) {
                // A valid value restores the brush saved in the constructor, which clears an
                // earlier pink highlight.
                textBoxQueueWait.Background = normalTextBoxBackground;
            }

            return ok;
        }

        /// <summary>
        /// Filled in the constructor and read only by ValidateControls.
        /// </summary>
        private Brush normalTextBoxBackground;

        /// <summary>
        /// Emits one SetProperty/Arg/End group on "printjob" for each non-default control, in the
        /// same order and with the same skip rules that SettingsFromForm uses.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {            
            // The selected index indexes the constant array directly, so index 2 emits
            // PRN_PP_OUTTYPE_TWOSLIDEHANDOUTS. The array order has to match the combo box items.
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

            // With this two-entry array, index 1 selects PRN_PP_HANDOUT_VERTICAL_FIRST. Index 0 is
            // never emitted.
            if (this.comboBoxHandoutOrder.SelectedIndex > 0)
            {
                string[] consts = new string[]{ 
                                                    "PRN_PP_HANDOUT_HORIZONTAL_FIRST",
                                                    "PRN_PP_HANDOUT_VERTICAL_FIRST"
                                               };

                code.SetProperty("printjob", "HandoutOrder");
                code.ArgEnum("prnPpHandoutOrder", consts[this.comboBoxHandoutOrder.SelectedIndex]);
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
                code.ArgEnum("prnPpColorType", consts[this.comboBoxColorType.SelectedIndex]);
                code.End();
            }
            // IsChecked is a nullable bool, so an indeterminate box counts as unchecked. The
            // argument written inside the block is therefore always true.
            if (this.checkBoxFit.IsChecked == true)
            {
                code.SetProperty("printjob", "FitToPage");
                code.ArgBool(this.checkBoxFit.IsChecked == true);
                code.End();
            }

            if (this.checkBoxFrames.IsChecked == true)
            {
                code.SetProperty("printjob", "FrameSlides");
                code.ArgBool(this.checkBoxFrames.IsChecked == true);
                code.End();
            }

            if (this.checkBoxQualityGraphics.IsChecked == true)
            {
                code.SetProperty("printjob", "HighQualityModeForGraphics");
                code.ArgBool(this.checkBoxQualityGraphics.IsChecked == true);
                code.End();
            }

            if (this.checkBoxMacros.IsChecked == true)
            {
                code.SetProperty("printjob", "EnableMacros");
                code.ArgBool(this.checkBoxMacros.IsChecked == true);
                code.End();
            }

            int timeout; 

            // The text box holds seconds and the property takes milliseconds: 45 becomes 45000. A
            // non-integer entry emits nothing, which is the same as keeping the default.
            if( Int32.TryParse(this.textBoxQueueWait.Text, out timeout) && timeout != 120 ) {   // 120 is default
                code.SetProperty("printjob", "QueueWaitTimeout");
                code.ArgInt(timeout * 1000);
                code.End();
            }
        }

        /// <summary>
        /// Applies the same selections straight to the print job object. Each branch mirrors one
        /// branch of GenerateCode, so a change to one method needs the matching change in the
        /// other.
        /// </summary>
        public void SettingsFromForm(PowerPointPrintJob printjob, string formSubtype, bool oem)
        {
            if (this.comboBoxOutputType.SelectedIndex > 0)
            {
                // The enum array is ordered like the string array in GenerateCode, so a given
                // combo index means the same option in both paths.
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

            // Only a checked box writes a value. Unchecking leaves the print job's existing
            // FitToPage as it is rather than setting it to false.
            if (this.checkBoxFit.IsChecked == true)
            {
                printjob.FitToPage = this.checkBoxFit.IsChecked == true;
            }

            if (this.checkBoxFrames.IsChecked == true)
            {
                printjob.FrameSlides = this.checkBoxFrames.IsChecked == true;
            }

            if (this.checkBoxQualityGraphics.IsChecked == true)
            {
                printjob.HighQualityModeForGraphics = this.checkBoxQualityGraphics.IsChecked == true;
            }

            if (this.checkBoxMacros.IsChecked == true)
            {
                printjob.EnableMacros = this.checkBoxMacros.IsChecked == true;
            }

            int timeout; 
            // The same seconds-to-milliseconds rule as GenerateCode applies, so an entry of 120
            // leaves QueueWaitTimeout unchanged.
            if( Int32.TryParse(this.textBoxQueueWait.Text, out timeout) && timeout != 120 ) {   // 120 is default
                printjob.QueueWaitTimeout = timeout * 1000;
            }

        }

        /// <summary>
        /// Shared handler for the numeric text box. It only recolours the field and shows no
        /// message.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }
    }
}
