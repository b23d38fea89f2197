/*
 * Builds the settings for an easyPDF IE print job from this WPF page. It covers page-load wait
 * time, header, footer, four margins with units, orientation and three on/off options.
 * ValidateControls checks the numeric text boxes. GenerateCode sends the chosen settings as
 * source-code statements through an ICodeGenerator. SettingsFromForm writes the same choices
 * straight onto an IEPrintJob object. Both methods read the controls in the same order and skip
 * any option whose checkbox is not ticked. The one exception is ResumeOnError, which is emitted
 * only when unchecked. The four unit combo boxes are kept on one shared unit by their
 * SelectionChanged handlers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    public partial class PrnIEPJ : Page
    {
        public PrnIEPJ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF can raise Loaded more than once for a page, so this flag limits the one-time setup
        /// in Page_Loaded to the first time.
        /// </summary>
        private bool loaded = false;
        /// <summary>
        /// Holds the default text box brush so Highlight validation can restore it after painting a
        /// box pink.
        /// </summary>
        private Brush normalTextBoxBackground;

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                // This must be captured before any validation runs; otherwise a pink brush could
                // be stored as the normal one.
                normalTextBoxBackground = textBoxLeft.Background;

                // All four unit boxes start at index 1. Each assignment can raise that box's
                // SelectionChanged handler, which copies the same index to the others.
                comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex = 1;
                // The enum value is cast to a combo index. This matches the index-to-orientation
                // arrays in GenerateCode and SettingsFromForm only while portrait sits at index 0.
                comboBoxOrientation.SelectedIndex = (int)prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT;
            }
        }

        /// <summary>
        /// Checks the left, right, top, bottom and wait boxes in that order. MessageBox mode stops
        /// at the first bad box, calls closeCodeView if one is given, shows a message and returns
        /// false. Highlight mode checks every box and colours each one pink or back to normal. Any
        /// other mode only computes the result.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Before the page has loaded its controls hold no user input, so validation reports
            // success without touching them.
            if (!IsLoaded)
                return true;

            double tempVal;
            bool result = true;

            if (!double.TryParse(textBoxLeft.Text, out tempVal))
            {
                result = false;
 
                if (validationMode == ValidationMode.MessageBox)
                {
                    // The code view is closed before the modal message box appears.
                    if (closeCodeView != null)
                        closeCodeView();

                    MessageBox.Show("'Left margin' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxLeft.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxLeft.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxRight.Text, out tempVal))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();

                    MessageBox.Show("'Right margin' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxRight.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxRight.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxTop.Text, out tempVal))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();

                    MessageBox.Show("'Top margin' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxTop.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxTop.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxBottom.Text, out tempVal))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();

                    MessageBox.Show("'Bottom margin' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxBottom.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxBottom.Background = normalTextBoxBackground;

            // The wait box is validated last, using the same pattern as the four margin boxes.
            if (!double.TryParse(textBoxWait.Text, out tempVal))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                        closeCodeView();

                    MessageBox.Show("'Wait' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxWait.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxWait.Background = normalTextBoxBackground;

            // False if any of the five boxes failed to parse, in modes that do not return early.
            return result;
        }

        /// <summary>
        /// Writes one statement per active setting. Each statement is SetProperty on the "printjob"
        /// object, then one Arg call, then End. That three-call order must be kept for every
        /// setting.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            double wait;
            // Wait is entered in seconds and emitted in milliseconds. For example, 2.5 becomes
            // Round(2500) = 2500, and 0.0004 becomes 0.
            if (double.TryParse(textBoxWait.Text, out wait))
            {
                // A wait of zero, or within 0.000001 of it, emits nothing. A negative value such
                // as -1 still passes this test and is emitted as -1000.
                if (Math.Abs(wait) > 0.000001)
                {
                    code.SetProperty("printjob", "WaitTimeAfterPageIsLoaded");
                    code.ArgInt((int)Math.Round(wait * 1000));
                    code.End();
                }
            }

            if ((bool)checkBoxHeader.IsChecked)
            {
                code.SetProperty("printjob", "Header");
                code.ArgString(textBoxHeader.Text);
                code.End();
            }

            if ((bool)checkBoxFooter.IsChecked)
            {
                code.SetProperty("printjob", "Footer");
                code.ArgString(textBoxFooter.Text);
                code.End();
            }

            // Margins are only emitted when their checkbox is ticked. Text that does not parse
            // falls back to 0 instead of skipping the margin.
            if ((bool)checkBoxLeft.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxLeft.Text, out val))
                    val = 0;

                code.SetProperty("printjob", "MarginLeft");
                // The typed value is divided by 72 before being passed together with the selected
                // unit index. For example, 36 is passed as 0.5.
                code.ArgDimension(val / 72.0, comboBoxLeftUnit.SelectedIndex);
                code.End();
            }

            if ((bool)checkBoxRight.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxRight.Text, out val))
                    val = 0;

                code.SetProperty("printjob", "MarginRight");
                code.ArgDimension(val / 72.0, comboBoxRightUnit.SelectedIndex);
                code.End();
            }

            if ((bool)checkBoxTop.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxTop.Text, out val))
                    val = 0;

                code.SetProperty("printjob", "MarginTop");
                code.ArgDimension(val / 72.0, comboBoxTopUnit.SelectedIndex);
                code.End();
            }

            if ((bool)checkBoxBottom.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxBottom.Text, out val))
                    val = 0;

                code.SetProperty("printjob", "MarginBottom");
                code.ArgDimension(val / 72.0, comboBoxBottomUnit.SelectedIndex);
                code.End();
            }

            if ((bool)checkBoxOrientation.IsChecked)
            {
                // The combo index picks the enum member name: 0 gives portrait and 1 gives
                // landscape.
                string[] val = new string[] { "PRN_PAPER_ORIENT_PORTRAIT", "PRN_PAPER_ORIENT_LANDSCAPE" };
                code.SetProperty("printjob", "PaperOrientation");
                code.ArgEnum("prnPaperOrientation", val[comboBoxOrientation.SelectedIndex]);
                code.End();
            }

            // ResumeOnError is written only when the box is unchecked, so the argument is always
            // false here.
            if (checkBoxResumeOnError.IsChecked == false)
            {
                code.SetProperty("printjob", "ResumeOnError");
                code.ArgBool((bool)checkBoxResumeOnError.IsChecked);
                code.End();
            }

            // IE8Emulation and ConvertHyperlinks below are written only when ticked, so their
            // argument is always true.
            if ((bool)checkBoxIE8.IsChecked)
            {
                code.SetProperty("printjob", "IE8Emulation");
                code.ArgBool((bool)checkBoxIE8.IsChecked);
                code.End();
            }

            if ((bool)checkBoxHyperlinks.IsChecked)
            {
                code.SetProperty("printjob", "ConvertHyperlinks");
                code.ArgBool((bool)checkBoxHyperlinks.IsChecked);
                code.End();
            }
        }

        /// <summary>
        /// Applies the same choices and rules as GenerateCode, but sets the properties directly on
        /// the given IEPrintJob.
        /// </summary>
        public void SettingsFromForm(IEPrintJob printjob, string formSubtype, bool oem)
        {
            double wait;
            if (double.TryParse(textBoxWait.Text, out wait))
            {
                // Uses the same threshold and seconds-to-milliseconds rounding as GenerateCode.
                if (Math.Abs(wait) > 0.000001)
                    printjob.WaitTimeAfterPageIsLoaded = (int)Math.Round(wait * 1000);
            }

            if ((bool)checkBoxHeader.IsChecked)
                printjob.Header = textBoxHeader.Text;

            if ((bool)checkBoxFooter.IsChecked)
                printjob.Footer = textBoxFooter.Text;

            if ((bool)checkBoxLeft.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxLeft.Text, out val))
                    val = 0;

                // The value is converted to points for the selected unit and then divided by 72.
                // For example, a value that converts to 72 points sets a margin of 1.0.
                printjob.MarginLeft = PaperUtils.ConvertToPt(val, comboBoxLeftUnit.SelectedIndex) / 72.0;
            }

            if ((bool)checkBoxRight.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxRight.Text, out val))
                    val = 0;

                printjob.MarginRight = PaperUtils.ConvertToPt(val, comboBoxRightUnit.SelectedIndex) / 72.0;
            }

            if ((bool)checkBoxTop.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxTop.Text, out val))
                    val = 0;

                printjob.MarginTop = PaperUtils.ConvertToPt(val, comboBoxTopUnit.SelectedIndex) / 72.0;
            }

            if ((bool)checkBoxBottom.IsChecked)
            {
                double val;
                if (!double.TryParse(textBoxBottom.Text, out val))
                    val = 0;

                printjob.MarginBottom = PaperUtils.ConvertToPt(val, comboBoxBottomUnit.SelectedIndex) / 72.0;
            }

            if ((bool)checkBoxOrientation.IsChecked)
            {
                prnPaperOrientation[] val = new prnPaperOrientation[] { prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT, prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE };
                // Index 0 gives portrait and index 1 gives landscape, matching the names used in
                // GenerateCode.
                printjob.PaperOrientation = val[comboBoxOrientation.SelectedIndex];
            }

            // As in GenerateCode, the property is set only when unchecked, so it is set to false.
            if (checkBoxResumeOnError.IsChecked == false)
                printjob.ResumeOnError = (bool)checkBoxResumeOnError.IsChecked;

            if ((bool)checkBoxIE8.IsChecked)
                printjob.IE8Emulation = (bool)checkBoxIE8.IsChecked;

            if ((bool)checkBoxHyperlinks.IsChecked)
                printjob.ConvertHyperlinks = (bool)checkBoxHyperlinks.IsChecked;
        }

        /// <summary>
        /// Runs on each edit of a numeric box, repainting every numeric box rather than only the
        /// sender.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }

        /// <summary>
        /// Copies this box's unit to the other three. Assigning an index a box already has raises
        /// no further SelectionChanged, so the chain of handlers stops after one round.
        /// </summary>
        private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
        }

        private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex;
        }

        private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxRightUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
        }

        private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex;
        }
    }
}
