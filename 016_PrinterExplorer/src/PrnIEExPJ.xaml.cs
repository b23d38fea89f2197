/*
 * Backs a WPF page that collects settings for an IEExtendedPrintJob (margins with a shared unit,
 * page size and orientation, a wait time, resolution and several flags) and checks them, emits
 * them as code through an ICodeGenerator, or writes them onto a live print job.
 * textBoxNumeric_TextChanged calls ValidateControls in Highlight mode on each edit, and callers
 * can also run it in MessageBox mode, where it stops at the first bad field. GenerateCode and
 * SettingsFromForm apply the same choices in the same order: most settings are written only when
 * their control differs from the value the code skips, while page width and height are always
 * written. The SelectionChanged handlers keep the unit selectors in step, so one index covers all
 * four margins and one covers both page dimensions.
 */
namespace PrinterExplorer
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using TORMENEX.easyPDF.Printer;

 public partial class PrnIEExPJ : Page
    {
        private bool loaded;
        private PaperUtils paperUtils;
        private Brush normalTextBoxBackground;

        public PrnIEExPJ()
        {
            InitializeComponent();            
            // Captured before any validation runs, so Highlight mode can restore a box's original
            // background after it has been turned pink.
            normalTextBoxBackground = textBoxLeft.Background;
        }

        /// <summary>
        /// Runs its setup only on the first Loaded event, so the defaults set here do not overwrite
        /// the user's choices if the page is loaded again.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (loaded == false)
            {
                loaded = true;
                // The chained assignment gives all four margin unit boxes index 1; the
                // SelectionChanged handlers copy that same index between them, so they stay equal.
                comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = 1;
                comboBoxContentOrientation.SelectedIndex = 0;
                paperUtils = new PaperUtils(this);
            }
        }

        /// <summary>
        /// Checks that the eight numeric inputs parse as doubles; validationMode decides whether a
        /// failure shows a message, highlights the control, or only affects the returned value.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Before the page has loaded, no control is checked and the result is true, so a
            // caller is not blocked by fields that are not yet set up.
            if (!IsLoaded)
            {
                return true;
            }
            bool success = true;
            double num;
            // Every field follows this same pattern, parsed with double.TryParse under the current
            // culture; num is only a scratch value and is never used.
            if (!double.TryParse(textBoxLeft.Text, out num))
            {
                success = false;
                // MessageBox mode closes the code view if a callback was given, reports this field
                // and returns at once, so later fields are not checked and keep their current
                // colours.
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Left margin' must be a number");
                    return false;
                }
                // Highlight mode keeps going so every bad field turns pink in one pass; any other
                // mode only clears success and moves on.
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxLeft.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                // Resetting on success is what clears the pink background once the text parses
                // again.
                textBoxLeft.Background = normalTextBoxBackground;
            }
            if (!double.TryParse(textBoxRight.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Right margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxRight.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxRight.Background = normalTextBoxBackground;
            }
            if (!double.TryParse(textBoxTop.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Top margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxTop.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxTop.Background = normalTextBoxBackground;
            }
            if (!double.TryParse(textBoxBottom.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Bottom margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxBottom.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxBottom.Background = normalTextBoxBackground;
            }
            if (!double.TryParse(textBoxWidth.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Width' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxWidth.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxWidth.Background = normalTextBoxBackground;
            }
            if (!double.TryParse(textBoxHeight.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Height' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxHeight.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxHeight.Background = normalTextBoxBackground;
            }
            if (!double.TryParse(textBoxWait.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Wait' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxWait.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxWait.Background = normalTextBoxBackground;
            }
            // Resolution is read from the combo box's Text, so a typed value counts; a failure
            // shows the validationResolution element instead of recolouring a box.
            if (!double.TryParse(comboBoxResolution.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Resolution' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    validationResolution.Visibility = Visibility.Visible;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                validationResolution.Visibility = Visibility.Hidden;
            }
            // False if any field failed; in Highlight mode all eight fields have been checked and
            // coloured by this point.
            return success;
        }

        /// <summary>
        /// Emits one SetProperty, argument, End sequence on "printjob" for each setting, with the
        /// same order and conditions as SettingsFromForm; formSubtype and oem are not read here.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            double waitSeconds;
            // The wait is entered in seconds and skipped when it is within 1E-06 of 0.2; otherwise
            // it is sent in whole milliseconds, e.g. 1.5 becomes 1500 and 0.0004 rounds to 0.
            if (double.TryParse(textBoxWait.Text, out waitSeconds) && (Math.Abs(waitSeconds - 0.2) > 1E-06))
            {
                code.SetProperty("printjob", "WaitTimeAfterPageIsLoaded");
                code.ArgInt((int) Math.Round(waitSeconds * 1000.0));
                code.End();
            }
            double marginLeft;
            if (double.TryParse(textBoxLeft.Text, out marginLeft))
            {
                code.SetProperty("printjob", "MarginLeft");
                // Here the typed margin is divided by 72 and passed with the unit index to
                // ArgDimension directly, whereas SettingsFromForm first passes it through
                // PaperUtils.ConvertToPt.
                code.ArgDimension(marginLeft / 72.0, comboBoxLeftUnit.SelectedIndex);
                code.End();
            }
            double marginRight;
            if (double.TryParse(textBoxRight.Text, out marginRight))
            {
                code.SetProperty("printjob", "MarginRight");
                code.ArgDimension(marginRight / 72.0, comboBoxRightUnit.SelectedIndex);
                code.End();
            }
            double marginTop;
            if (double.TryParse(textBoxTop.Text, out marginTop))
            {
                code.SetProperty("printjob", "MarginTop");
                code.ArgDimension(marginTop / 72.0, comboBoxTopUnit.SelectedIndex);
                code.End();
            }
            double marginBottom;
            if (double.TryParse(textBoxBottom.Text, out marginBottom))
            {
                code.SetProperty("printjob", "MarginBottom");
                code.ArgDimension(marginBottom / 72.0, comboBoxBottomUnit.SelectedIndex);
                code.End();
            }
            // Only an unchecked box emits a line, and the value written is then false; a checked
            // or indeterminate box leaves ResumeOnError out.
            if (checkBoxResumeOnError.IsChecked == false)
            {
                code.SetProperty("printjob", "ResumeOnError");
                code.ArgBool((bool) checkBoxResumeOnError.IsChecked);
                code.End();
            }
            // Only a checked box emits a line, with the value true; an unchecked or indeterminate
            // box leaves the property out, as for the other checkbox settings below.
            if (checkBoxAutoAdjustPaperSize.IsChecked == true)
            {
                code.SetProperty("printjob", "AutoAdjustPaperSize");
                code.ArgBool((bool) checkBoxAutoAdjustPaperSize.IsChecked);
                code.End();
            }
            // Index 0 leaves ContentOrientation out; any other index is used directly to pick an
            // entry from orientations, so index 1 picks the second entry.
            if (comboBoxContentOrientation.SelectedIndex > 0)
            {
                string[] orientations = new string[] { "PRN_CONTENT_ORIENT_HORIZONTAL", "PRN_CONTENT_ORIENT_VERTICAL" };
                code.SetProperty("printjob", "ContentOrientation");
                code.ArgEnum("prnContentOrientation", orientations[comboBoxContentOrientation.SelectedIndex]);
                code.End();
            }
            if (checkBoxBGColor.IsChecked == true)
            {
                code.SetProperty("printjob", "ApplyBGColorToPaper");
                code.ArgBool((bool) checkBoxBGColor.IsChecked);
                code.End();
            }
            // Both dimensions use the width unit; the handlers for comboBoxWidthUnit and
            // comboBoxHeightUnit keep the two selectors equal.
            int widthUnit = comboBoxWidthUnit.SelectedIndex;
            double width = 0.0;
            if (!double.TryParse(textBoxWidth.Text, out width))
            {
                width = 0.0;
            }
            double height = 0.0;
            if (!double.TryParse(textBoxHeight.Text, out height))
            {
                height = 0.0;
            }
            // A dimension that is missing, does not parse, or is zero or negative replaces both
            // dimensions with 612 by 792 in unit 0, so a half-filled custom size is never used.
            if ((width <= 0.0) || (height <= 0.0))
            {
                width = 612.0;
                height = 792.0;
                widthUnit = 0;
            }
            // A paper entry past index 0 is looked up by its displayed text through
            // MainWindow.GetPaperSize; index 0 uses the custom or fallback size built above.
            PaperSize paperSize = (comboBoxPaper.SelectedIndex > 0) ? MainWindow.GetPaperSize(comboBoxPaper.Text) : new PaperSize(width, height, widthUnit);
            // Index 0 forces width <= height and any other index forces height <= width, by
            // swapping; e.g. 792 by 612 with index 0 becomes 612 by 792, while 612 by 792 is left
            // as is.
            if (comboBoxOrientation.SelectedIndex == 0)
            {
                if (paperSize.width > paperSize.height)
                {
                    paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
                }
            }
            else if (paperSize.height > paperSize.width)
            {
                paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
            }
            // Page width and height are always emitted, unlike the conditional settings above.
            code.SetProperty("printjob", "PageWidth");
            code.ArgDimension(paperSize.width / 72.0, paperSize.unit);
            code.End();
            code.SetProperty("printjob", "PageHeight");
            code.ArgDimension(paperSize.height / 72.0, paperSize.unit);
            code.End();
            double resolution;
            // Resolution is sent only when its checkbox is checked and the text parses; a checked
            // but invalid value is left out without any message.
            if (checkBoxResolution.IsChecked == true && double.TryParse(comboBoxResolution.Text, out resolution))
            {
                code.SetProperty("printjob", "Resolution");
                code.ArgDouble(resolution);
                code.End();
            }
            if (checkBoxHStitch.IsChecked == true)
            {
                code.SetProperty("printjob", "HorizontalStitching");
                code.ArgBool((bool) checkBoxHStitch.IsChecked);
                code.End();
            }
            // As with ResumeOnError, Use64bitIE is emitted only when the box is unchecked, so the
            // value written is false.
            if (checkBox64bit.IsChecked == false)
            {
                code.SetProperty("printjob", "Use64bitIE");
                code.ArgBool((bool) checkBox64bit.IsChecked);
                code.End();
            }
        }

        /// <summary>
        /// Applies the same choices as GenerateCode directly to printjob, passing lengths and their
        /// unit index through PaperUtils.ConvertToPt and dividing by 72; a property whose condition
        /// fails is not assigned, so it keeps whatever value printjob already had. formSubtype and
        /// oem are not read.
        /// </summary>
        public void SettingsFromForm(TORMENEX.easyPDF.Printer.IEExtendedPrintJob printjob, string formSubtype, bool oem)
        {
            double waitSeconds;
            if (double.TryParse(textBoxWait.Text, out waitSeconds) && (Math.Abs(waitSeconds - 0.2) > 1E-06))
            {
                // e.g. a Wait of 0.5 sets 500, while a Wait of 0.2 or text that does not parse
                // leaves the job's value unchanged.
                printjob.WaitTimeAfterPageIsLoaded = (int) Math.Round(waitSeconds * 1000.0);
            }
            double marginLeft;
            if (double.TryParse(textBoxLeft.Text, out marginLeft))
            {
                printjob.MarginLeft = PaperUtils.ConvertToPt(marginLeft, comboBoxLeftUnit.SelectedIndex) / 72.0;
            }
            double marginRight;
            if (double.TryParse(textBoxRight.Text, out marginRight))
            {
                printjob.MarginRight = PaperUtils.ConvertToPt(marginRight, comboBoxRightUnit.SelectedIndex) / 72.0;
            }
            double marginTop;
            if (double.TryParse(textBoxTop.Text, out marginTop))
            {
                printjob.MarginTop = PaperUtils.ConvertToPt(marginTop, comboBoxTopUnit.SelectedIndex) / 72.0;
            }
            double marginBottom;
            if (double.TryParse(textBoxBottom.Text, out marginBottom))
            {
                printjob.MarginBottom = PaperUtils.ConvertToPt(marginBottom, comboBoxBottomUnit.SelectedIndex) / 72.0;
            }
            if (checkBoxResumeOnError.IsChecked == false)
            {
                printjob.ResumeOnError = (bool) checkBoxResumeOnError.IsChecked;
            }
            if (checkBoxAutoAdjustPaperSize.IsChecked == true)
            {
                printjob.AutoAdjustPaperSize = (bool) checkBoxAutoAdjustPaperSize.IsChecked;
            }
            if (comboBoxContentOrientation.SelectedIndex > 0)
            {
                // Indexed directly by SelectedIndex, as in GenerateCode, but into the library enum
                // instead of name strings.
                prnContentOrientation[] orientations = new prnContentOrientation[] { prnContentOrientation.PRN_CONTENT_ORIENT_HORIZONTAL, prnContentOrientation.PRN_CONTENT_ORIENT_VERTICAL };
                printjob.ContentOrientation = orientations[comboBoxContentOrientation.SelectedIndex];
            }
            if (checkBoxBGColor.IsChecked == true)
            {
                printjob.ApplyBGColorToPaper = (bool) checkBoxBGColor.IsChecked;
            }
            int widthUnit = comboBoxWidthUnit.SelectedIndex;
            double width = 0.0;
            if (!double.TryParse(textBoxWidth.Text, out width))
            {
                width = 0.0;
            }
            double height = 0.0;
            if (!double.TryParse(textBoxHeight.Text, out height))
            {
                height = 0.0;
            }
            if ((width <= 0.0) || (height <= 0.0))
            {
                width = 612.0;
                height = 792.0;
                widthUnit = 0;
            }
            PaperSize paperSize = (comboBoxPaper.SelectedIndex > 0) ? MainWindow.GetPaperSize(comboBoxPaper.Text) : new PaperSize(width, height, widthUnit);
            if (comboBoxOrientation.SelectedIndex == 0)
            {
                if (paperSize.width > paperSize.height)
                {
                    paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
                }
            }
            else if (paperSize.height > paperSize.width)
            {
                paperSize = new PaperSize(paperSize.height, paperSize.width, paperSize.unit);
            }
            // The unit comes from paperSize: it is 0 for the fallback size, comboBoxWidthUnit's
            // index for a custom size, and whatever GetPaperSize returned for a listed paper.
            printjob.PageWidth = PaperUtils.ConvertToPt(paperSize.width, paperSize.unit) / 72.0;
            printjob.PageHeight = PaperUtils.ConvertToPt(paperSize.height, paperSize.unit) / 72.0;
            double resolution;
            if (checkBoxResolution.IsChecked == true && double.TryParse(comboBoxResolution.Text, out resolution))
            {
                // Stored as parsed, with no unit conversion, unlike the lengths above.
                printjob.Resolution = resolution;
            }
            if (checkBoxHStitch.IsChecked == true)
            {
                printjob.HorizontalStitching = (bool) checkBoxHStitch.IsChecked;
            }
            if (checkBox64bit.IsChecked == false)
            {
                printjob.Use64bitIE = (bool) checkBox64bit.IsChecked;
            }
        }

    /// <summary>
    /// Revalidates in Highlight mode on each edit, with no close callback, so the highlighting
    /// follows the text as it is typed.
    /// </summary>
    private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
    {
      this.ValidateControls(ValidationMode.Highlight, (OnCloseCodeView) null);
    }

    /// <summary>
    /// Copies this box's index to the other three margin unit boxes; the handlers those assignments
    /// raise write the same index back, so all four end up equal.
    /// </summary>
    private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.comboBoxRightUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
    }

    private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex;
    }

    private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.comboBoxRightUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex;
    }

    private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.comboBoxRightUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex;
    }

    /// <summary>
    /// Keeps the height unit equal to the width unit, which GenerateCode and SettingsFromForm read
    /// for both page dimensions.
    /// </summary>
    private void comboBoxWidthUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.comboBoxHeightUnit.SelectedIndex = this.comboBoxWidthUnit.SelectedIndex;
    }

    private void comboBoxHeightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      this.comboBoxWidthUnit.SelectedIndex = this.comboBoxHeightUnit.SelectedIndex;
    }
  }
}
