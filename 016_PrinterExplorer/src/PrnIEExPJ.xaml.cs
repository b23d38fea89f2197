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

        /// <summary>
        /// TextChanged handlers fire while InitializeComponent sets the default texts, so
        /// ValidateControls must not rely on anything this constructor would set up after it.
        /// </summary>
        public PrnIEExPJ()
        {
            InitializeComponent();            
            normalTextBoxBackground = textBoxLeft.Background;
        }

        /// <summary>
        /// In WPF, Loaded can fire again each time the page is shown, for example after navigation.
        /// The flag keeps the defaults below from overwriting the user's choices on a later load.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (loaded == false)
            {
                loaded = true;
                // All four margins start in index 1 ("in"), so the XAML default of 0.5 means half
                // an inch. The width and height boxes keep index 0 ("pt"), which matches their 612
                // and 792 defaults.
                comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = 1;
                comboBoxContentOrientation.SelectedIndex = 0;
                paperUtils = new PaperUtils(this);
            }
        }

        /// <summary>
        /// Returns true before the page has loaded, because the controls hold only their XAML
        /// defaults then. In MessageBox mode it stops at the first bad field and checks them in
        /// this order: left, right, top, bottom, width, height, wait, resolution. It closes the
        /// code view first, when one is given, so the message is not hidden behind it. In Highlight
        /// mode it checks every field and marks or clears each one. In any other mode it only
        /// returns the result.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            if (!IsLoaded)
            {
                return true;
            }
            bool success = true;
            double num;
            if (!double.TryParse(textBoxLeft.Text, out num))
            {
                success = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Left margin' must be a number");
                    return false;
                }
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxLeft.Background = Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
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
            // The resolution combo box is editable, so its Text can hold any string. An error here
            // is shown with the "!" label rather than by tinting the box.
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
            return success;
        }

        /// <summary>
        /// This must emit the same properties, under the same conditions, as SettingsFromForm.
        /// Otherwise the sample code and the applied print job drift apart.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            double num;
            // A wait of 0.2 seconds is treated as the default and is left out. The tolerance is
            // there because a parsed double rarely equals 0.2 exactly. Seconds become whole
            // milliseconds, so 1.5 gives 1500.
            if (double.TryParse(textBoxWait.Text, out num) && (Math.Abs((double)(num - 0.2)) > 1E-06))
            {
                code.SetProperty("printjob", "WaitTimeAfterPageIsLoaded");
                code.ArgInt((int) Math.Round((double) (num * 1000.0)));
                code.End();
            }
            double num2;
            if (double.TryParse(textBoxLeft.Text, out num2))
            {
                code.SetProperty("printjob", "MarginLeft");
                code.ArgDimension(num2 / 72.0, comboBoxLeftUnit.SelectedIndex);
                code.End();
            }
            double num3;
            if (double.TryParse(textBoxRight.Text, out num3))
            {
                code.SetProperty("printjob", "MarginRight");
                code.ArgDimension(num3 / 72.0, comboBoxRightUnit.SelectedIndex);
                code.End();
            }
            double num4;
            if (double.TryParse(textBoxTop.Text, out num4))
            {
                code.SetProperty("printjob", "MarginTop");
                code.ArgDimension(num4 / 72.0, comboBoxTopUnit.SelectedIndex);
                code.End();
            }
            double num5;
            if (double.TryParse(textBoxBottom.Text, out num5))
            {
                code.SetProperty("printjob", "MarginBottom");
                code.ArgDimension(num5 / 72.0, comboBoxBottomUnit.SelectedIndex);
                code.End();
            }
            // Each option is written only when it differs from the default. ResumeOnError and
            // Use64bitIE default to checked, so they are written only when unchecked. The other
            // check boxes are written only when checked. An indeterminate (null) check box writes
            // nothing.
            bool? isChecked = checkBoxResumeOnError.IsChecked;
            bool flag = false;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                code.SetProperty("printjob", "ResumeOnError");
                code.ArgBool((bool) checkBoxResumeOnError.IsChecked);
                code.End();
            }
            isChecked = checkBoxAutoAdjustPaperSize.IsChecked;
            flag = true;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                code.SetProperty("printjob", "AutoAdjustPaperSize");
                code.ArgBool((bool) checkBoxAutoAdjustPaperSize.IsChecked);
                code.End();
            }
            // Index 0 (horizontal) counts as the default and is skipped. Index -1, meaning nothing
            // is selected, is skipped too.
            if (comboBoxContentOrientation.SelectedIndex > 0)
            {
                // The order must match the items in comboBoxContentOrientation, because the
                // selected index picks the entry.
                string[] orientations = new string[] { "PRN_CONTENT_ORIENT_HORIZONTAL", "PRN_CONTENT_ORIENT_VERTICAL" };
                code.SetProperty("printjob", "ContentOrientation");
                code.ArgEnum("prnContentOrientation", orientations[comboBoxContentOrientation.SelectedIndex]);
                code.End();
            }
            isChecked = checkBoxBGColor.IsChecked;
            flag = true;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                code.SetProperty("printjob", "ApplyBGColorToPaper");
                code.ArgBool((bool) checkBoxBGColor.IsChecked);
                code.End();
            }
            int index = comboBoxWidthUnit.SelectedIndex;
            double num6 = 0.0;
            if (!double.TryParse(textBoxWidth.Text, out num6))
            {
                num6 = 0.0;
            }
            double num7 = 0.0;
            if (!double.TryParse(textBoxHeight.Text, out num7))
            {
                num7 = 0.0;
            }
            // A missing, non-numeric, zero or negative width or height drops both values. They
            // fall back to 612 x 792 pt, which at 72 pt per inch is 8.5 x 11. The unit is forced
            // back to index 0 together with them.
            if ((num6 <= 0.0) || (num7 <= 0.0))
            {
                num6 = 612.0;
                num7 = 792.0;
                index = 0;
            }
            // Paper index 0 means a custom size taken from the width and height boxes. Any later
            // entry is looked up by its displayed text.
            PaperSize paperSize = (comboBoxPaper.SelectedIndex > 0) ? MainWindow.GetPaperSize((string) comboBoxPaper.Text) : new PaperSize(num6, num7, index);
            // Portrait forces width <= height and landscape forces width >= height. For example,
            // 792 x 612 in portrait becomes 612 x 792. A square size is left unchanged.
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
            code.SetProperty("printjob", "PageWidth");
            code.ArgDimension(paperSize.width / 72.0, paperSize.unit);
            code.End();
            code.SetProperty("printjob", "PageHeight");
            code.ArgDimension(paperSize.height / 72.0, paperSize.unit);
            code.End();
            isChecked = checkBoxResolution.IsChecked;
            flag = true;
            double num8;
            // Resolution is written only when its check box is checked and the text parses. A
            // valid number is ignored while the box is unchecked.
            if ((isChecked.GetValueOrDefault() == flag) && (isChecked.HasValue && double.TryParse(comboBoxResolution.Text, out num8)))
            {
                code.SetProperty("printjob", "Resolution");
                code.ArgDouble(num8);
                code.End();
            }
            isChecked = checkBoxHStitch.IsChecked;
            flag = true;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                code.SetProperty("printjob", "HorizontalStitching");
                code.ArgBool((bool) checkBoxHStitch.IsChecked);
                code.End();
            }
            isChecked = checkBox64bit.IsChecked;
            flag = false;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                code.SetProperty("printjob", "Use64bitIE");
                code.ArgBool((bool) checkBox64bit.IsChecked);
                code.End();
            }
        }

        /// <summary>
        /// Applies the form to a live print job. The property order and skip rules match
        /// GenerateCode.
        /// </summary>
        public void SettingsFromForm(TORMENEX.easyPDF.Printer.IEExtendedPrintJob printjob, string formSubtype, bool oem)
        {
            double num;
            if (double.TryParse(textBoxWait.Text, out num) && (Math.Abs((double)(num - 0.2)) > 1E-06))
            {
                printjob.WaitTimeAfterPageIsLoaded = (int) Math.Round((double) (num * 1000.0));
            }
            double num2;
            if (double.TryParse(textBoxLeft.Text, out num2))
            {
                // The margin is converted to points in its own unit, then divided by 72. With the
                // default 0.5 in, that gives 36 pt and then 0.5.
                printjob.MarginLeft = PaperUtils.ConvertToPt(num2, comboBoxLeftUnit.SelectedIndex) / 72.0;
            }
            double num3;
            if (double.TryParse(textBoxRight.Text, out num3))
            {
                printjob.MarginRight = PaperUtils.ConvertToPt(num3, comboBoxRightUnit.SelectedIndex) / 72.0;
            }
            double num4;
            if (double.TryParse(textBoxTop.Text, out num4))
            {
                printjob.MarginTop = PaperUtils.ConvertToPt(num4, comboBoxTopUnit.SelectedIndex) / 72.0;
            }
            double num5;
            if (double.TryParse(textBoxBottom.Text, out num5))
            {
                printjob.MarginBottom = PaperUtils.ConvertToPt(num5, comboBoxBottomUnit.SelectedIndex) / 72.0;
            }
            bool? isChecked = checkBoxResumeOnError.IsChecked;
            bool flag = false;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                printjob.ResumeOnError = (bool) checkBoxResumeOnError.IsChecked;
            }
            isChecked = checkBoxAutoAdjustPaperSize.IsChecked;
            flag = true;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                printjob.AutoAdjustPaperSize = (bool) checkBoxAutoAdjustPaperSize.IsChecked;
            }
            if (comboBoxContentOrientation.SelectedIndex > 0)
            {
                prnContentOrientation[] orientations = new prnContentOrientation[] { prnContentOrientation.PRN_CONTENT_ORIENT_HORIZONTAL, prnContentOrientation.PRN_CONTENT_ORIENT_VERTICAL };
                printjob.ContentOrientation = orientations[comboBoxContentOrientation.SelectedIndex];
            }
            isChecked = checkBoxBGColor.IsChecked;
            flag = true;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                printjob.ApplyBGColorToPaper = (bool) checkBoxBGColor.IsChecked;
            }
            int index = comboBoxWidthUnit.SelectedIndex;
            double num6 = 0.0;
            if (!double.TryParse(textBoxWidth.Text, out num6))
            {
                num6 = 0.0;
            }
            double num7 = 0.0;
            if (!double.TryParse(textBoxHeight.Text, out num7))
            {
                num7 = 0.0;
            }
            if ((num6 <= 0.0) || (num7 <= 0.0))
            {
                num6 = 612.0;
                num7 = 792.0;
                index = 0;
            }
            PaperSize paperSize = (comboBoxPaper.SelectedIndex > 0) ? MainWindow.GetPaperSize((string) comboBoxPaper.Text) : new PaperSize(num6, num7, index);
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
            // The size is converted to points and then divided by 72. For example, 612 pt gives
            // 8.5 and 792 pt gives 11.
            printjob.PageWidth = PaperUtils.ConvertToPt(paperSize.width, paperSize.unit) / 72.0;
            printjob.PageHeight = PaperUtils.ConvertToPt(paperSize.height, paperSize.unit) / 72.0;
            isChecked = checkBoxResolution.IsChecked;
            flag = true;
            double num8;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue) && double.TryParse(comboBoxResolution.Text, out num8))
            {
                printjob.Resolution = num8;
            }
            isChecked = checkBoxHStitch.IsChecked;
            flag = true;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                printjob.HorizontalStitching = (bool) checkBoxHStitch.IsChecked;
            }
            isChecked = checkBox64bit.IsChecked;
            flag = false;
            if (((isChecked.GetValueOrDefault() == flag) && isChecked.HasValue))
            {
                printjob.Use64bitIE = (bool) checkBox64bit.IsChecked;
            }
        }

    /// <summary>
    /// Every numeric box, and the resolution combo box's text, revalidates the whole form. This
    /// keeps each field's highlight current as the user types.
    /// </summary>
    private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
    {
      this.ValidateControls(ValidationMode.Highlight, (OnCloseCodeView) null);
    }

    /// <summary>
    /// The four margins share one unit. Changing any one of them copies its index to the others.
    /// Setting an index a box already has raises no further SelectionChanged, so this does not
    /// loop.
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
    /// Width and height share one unit in the same way, so PaperSize can carry a single unit for
    /// both.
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
