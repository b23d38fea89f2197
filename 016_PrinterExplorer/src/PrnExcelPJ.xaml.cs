/*
 * Backs a WPF page of Excel print-job options. It checks the numeric fields, then turns the chosen
 * options either into generated code calls or into properties set on an ExcelPrintJob.
 * ValidateControls runs in highlight mode on every numeric text change, and callers can also run
 * it in message-box mode to stop at the first bad field. GenerateCode and SettingsFromForm read
 * the same controls under the same condition for each option, so the two outputs match, apart from
 * how margin values are converted. Page_Loaded sets the first selections once, and the unit
 * handlers keep the four margin units in step, and the width and height units in step.
 */
namespace PrinterExplorer
{
    using TORMENEX.easyPDF.Printer;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public partial class PrnExcelPJ : Page
    {
        /// <summary>
        /// Set by the first Page_Loaded, so later Loaded events for the same page leave the user's
        /// choices alone.
        /// </summary>
        private bool loaded = false;
        /// <summary>
        /// The zoom box's background as built from XAML, captured right after InitializeComponent.
        /// Every text box gets this brush back when it turns valid again after being highlighted
        /// pink.
        /// </summary>
        private Brush normalTextBoxBackground;

        public PrnExcelPJ()
        {
            this.InitializeComponent();
            this.normalTextBoxBackground = this.textBoxZoom.Background;
        }

        /// <summary>
        /// Checks eight fields in a fixed order. In MessageBox mode, the first bad field closes the
        /// code view if a callback is given, shows a message and returns false at once, so later
        /// fields are not checked. In Highlight mode, every field is visited: bad ones are marked
        /// and good ones are unmarked, so one call refreshes all indicators. Any other mode changes
        /// nothing on screen and only computes the result.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            bool ok = true;
            double dummyDouble;
            int dummyInt;

            // Before the page is loaded the controls are not ready, so validation reports success
            // without touching anything.
            if (!this.IsLoaded)
                return true;

            // Zoom must parse as an int, so empty text or "12.5" fails. Fields are checked whether
            // or not their checkbox is ticked.
            if (!int.TryParse(this.textBoxZoom.Text, out dummyInt))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Zoom' must be an integer number");
                        return false;
                    // Pink marks the bad box. The matching else branch restores the saved
                    // background once the text parses again.
                    case ValidationMode.Highlight:
                        textBoxZoom.Background = Brushes.Pink;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        textBoxZoom.Background = normalTextBoxBackground;
                        break;
                }

            // The fit fields do not change colour. Each has its own validation element, shown on
            // failure and collapsed on success, in highlight mode only.
            if (!int.TryParse(this.comboBoxFitWide.Text, out dummyInt))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Fit content' must be an integer number");
                        return false;
                    case ValidationMode.Highlight:
                        validationFitWide.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        validationFitWide.Visibility = Visibility.Collapsed;
                        break;
                }

            if (!int.TryParse(this.comboBoxFitTall.Text, out dummyInt))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Fit content' must be an integer number");
                        return false;
                    case ValidationMode.Highlight:
                        validationFitTall.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        validationFitTall.Visibility = Visibility.Collapsed;
                        break;
                }

            // Margins and size accept decimals. double.TryParse uses the current culture, so which
            // decimal separator is accepted depends on it.
            if (!double.TryParse(this.textBoxLeft.Text, out dummyDouble))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Left margin' must be a number");
                        return false;
                    case ValidationMode.Highlight:
                        textBoxLeft.Background = Brushes.Pink;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        textBoxLeft.Background = normalTextBoxBackground;
                        break;
                }

            if (!double.TryParse(this.textBoxRight.Text, out dummyDouble))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Right margin' must be a number");
                        return false;
                    case ValidationMode.Highlight:
                        textBoxRight.Background = Brushes.Pink;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        textBoxRight.Background = normalTextBoxBackground;
                        break;
                }

            if (!double.TryParse(this.textBoxTop.Text, out dummyDouble))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Top margin' must be a number");
                        return false;
                    case ValidationMode.Highlight:
                        textBoxTop.Background = Brushes.Pink;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        textBoxTop.Background = normalTextBoxBackground;
                        break;
                }

            if (!double.TryParse(this.textBoxBottom.Text, out dummyDouble))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Bottom margin' must be a number");
                        return false;
                    case ValidationMode.Highlight:
                        textBoxBottom.Background = Brushes.Pink;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        textBoxBottom.Background = normalTextBoxBackground;
                        break;
                }

            // Width and height are validated here like the margins.
            if (!double.TryParse(this.textBoxWidth.Text, out dummyDouble))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Width' must be a number");
                        return false;
                    case ValidationMode.Highlight:
                        textBoxWidth.Background = Brushes.Pink;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        textBoxWidth.Background = normalTextBoxBackground;
                        break;
                }

            if (!double.TryParse(this.textBoxHeight.Text, out dummyDouble))
            {
                ok = false;
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:
                        if (closeCodeView != null)
                            closeCodeView();
                        MessageBox.Show("'Height' must be a number");
                        return false;
                    case ValidationMode.Highlight:
                        textBoxHeight.Background = Brushes.Pink;
                        break;
                }
            }
            else
                switch (validationMode)
                {
                    case ValidationMode.Highlight:
                        textBoxHeight.Background = normalTextBoxBackground;
                        break;
                }

            // False if any field failed in a mode that does not return early.
            return ok;
        }

        /// <summary>
        /// Emits one SetProperty / argument / End triple per option the user turned on, always
        /// against the "printjob" object. Options that are off produce nothing, so the generated
        /// code keeps the print job's own values for them.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // PrintAllSheets is written only for a selection past the first entry, and the
            // argument is then always true.
            if (comboBoxSheets.SelectedIndex > 0)
            {
                code.SetProperty("printjob", "PrintAllSheets");
                code.ArgBool(comboBoxSheets.SelectedIndex > 0);
                code.End();
            }

            if (checkBoxLeft.IsChecked == true)
            {
                double leftMargin;

                // Unparseable margin text becomes 0 instead of skipping the option, unlike zoom
                // and fit below.
                if (!double.TryParse(textBoxLeft.Text, out leftMargin))
                    leftMargin = 0;

                code.SetProperty("printjob", "MarginLeft");
                // The raw number is divided by 72 and passed with the unit index, with no unit
                // conversion here. For example, "36" becomes 0.5 together with the selected index.
                code.ArgDimension(leftMargin / 72.0, comboBoxLeftUnit.SelectedIndex);
                code.End();
            }

            if (checkBoxRight.IsChecked == true)
            {
                double rightMargin;

                if (!double.TryParse(textBoxRight.Text, out rightMargin))
                    rightMargin = 0;

                code.SetProperty("printjob", "MarginRight");
                code.ArgDimension(rightMargin / 72.0, comboBoxRightUnit.SelectedIndex);
                code.End();
            }

            if (checkBoxTop.IsChecked == true)
            {
                double topMargin;

                if (!double.TryParse(textBoxTop.Text, out topMargin))
                    topMargin = 0;

                code.SetProperty("printjob", "MarginTop");
                code.ArgDimension(topMargin / 72.0, comboBoxTopUnit.SelectedIndex);
                code.End();
            }

            if (checkBoxBottom.IsChecked == true)
            {
                double bottomMargin;

                if (!double.TryParse(textBoxBottom.Text, out bottomMargin))
                    bottomMargin = 0;

                code.SetProperty("printjob", "MarginBottom");
                code.ArgDimension(bottomMargin / 72.0, comboBoxBottomUnit.SelectedIndex);
                code.End();
            }

            if (checkBoxPaper.IsChecked == true)
            {
                // These names must stay in the same order as the paper combo's items, because the
                // selected index picks the name. A SelectedIndex of -1 would throw.
                string[] paperSizes = new string[] { "PRN_MSO_PAPER_A3", "PRN_MSO_PAPER_A4", "PRN_MSO_PAPER_A5",
                                                    "PRN_MSO_PAPER_B4", "PRN_MSO_PAPER_B5", "PRN_MSO_PAPER_LETTER",
                                                    "PRN_MSO_PAPER_TABLOID", "PRN_MSO_PAPER_LEGAL", "PRN_MSO_PAPER_STATEMENT" };

                code.SetProperty("printjob", "PaperSize");
                code.ArgEnum("prnMsoPaperSize", paperSizes[comboBoxPaper.SelectedIndex]);
                code.End();

                // Orientation is written only together with paper size, under the same checkbox,
                // and is indexed the same way.
                string[] paperOrientations = new string[] { "PRN_PAPER_ORIENT_PORTRAIT", "PRN_PAPER_ORIENT_LANDSCAPE" };

                code.SetProperty("printjob", "PaperOrientation");
                code.ArgEnum("prnPaperOrientation", paperOrientations[comboBoxOrientation.SelectedIndex]);
                code.End();
            }

            // An empty password emits nothing, so there is no way to write an explicit empty
            // password.
            if (textBoxPassword.Password.Length > 0)
            {
                code.SetProperty("printjob", "DocumentPassword");
                code.ArgString(textBoxPassword.Password);
                code.End();
            }

            int dummyInt;

            // Zoom and the fit values are emitted only when their box is checked and the text
            // parses as an int. Bad text is silently skipped.
            if (checkBoxZoom.IsChecked == true && int.TryParse(textBoxZoom.Text, out dummyInt))
            {
                code.SetProperty("printjob", "Zoom");
                code.ArgInt(dummyInt);
                code.End();
            }

            if (checkBoxFitWide.IsChecked == true && int.TryParse(comboBoxFitWide.Text, out dummyInt))
            {
                code.SetProperty("printjob", "FitToPagesWide");
                code.ArgInt(dummyInt);
                code.End();
            }

            if (checkBoxFitTall.IsChecked == true && int.TryParse(comboBoxFitTall.Text, out dummyInt))
            {
                code.SetProperty("printjob", "FitToPagesTall");
                code.ArgInt(dummyInt);
                code.End();
            }

            // When emitted, the argument is always true. An unchecked box emits nothing rather
            // than false.
            if (checkBoxReadOnly.IsChecked == true)
            {
                code.SetProperty("printjob", "ReadOnly");
                code.ArgBool(checkBoxReadOnly.IsChecked == true);
                code.End();
            }

            if (checkBoxMacros.IsChecked == true)
            {
                code.SetProperty("printjob", "EnableAutoMacros");
                code.ArgBool(checkBoxMacros.IsChecked == true);
                code.End();
            }

            if (checkBoxQualityGraphics.IsChecked == true)
            {
                code.SetProperty("printjob", "HighQualityModeForGraphics");
                code.ArgBool(checkBoxQualityGraphics.IsChecked == true);
                code.End();
            }
        }

        /// <summary>
        /// Applies the same options as GenerateCode, with the same conditions, straight to the
        /// given ExcelPrintJob. Properties for options that are off are left untouched.
        /// </summary>
        public void SettingsFromForm(ExcelPrintJob printjob, string formSubtype, bool oem)
        {
            if (comboBoxSheets.SelectedIndex > 0)
                printjob.PrintAllSheets = comboBoxSheets.SelectedIndex > 0;

            if (checkBoxLeft.IsChecked == true)
            {
                double leftMargin;

                if (!double.TryParse(textBoxLeft.Text, out leftMargin))
                    leftMargin = 0;

                // Margins go through PaperUtils.ConvertToPt with the selected unit index, and that
                // result is divided by 72 before it is stored. For example, a conversion result of
                // 36 stores 0.5.
                printjob.MarginLeft = PaperUtils.ConvertToPt(leftMargin, comboBoxLeftUnit.SelectedIndex) / 72.0;
            }

            if (checkBoxRight.IsChecked == true)
            {
                double rightMargin;

                if (!double.TryParse(textBoxRight.Text, out rightMargin))
                    rightMargin = 0;

                printjob.MarginRight = PaperUtils.ConvertToPt(rightMargin, comboBoxRightUnit.SelectedIndex) / 72.0;
            }

            if (checkBoxTop.IsChecked == true)
            {
                double topMargin;

                if (!double.TryParse(textBoxTop.Text, out topMargin))
                    topMargin = 0;

                printjob.MarginTop = PaperUtils.ConvertToPt(topMargin, comboBoxTopUnit.SelectedIndex) / 72.0;
            }

            if (checkBoxBottom.IsChecked == true)
            {
                double bottomMargin;

                if (!double.TryParse(textBoxBottom.Text, out bottomMargin))
                    bottomMargin = 0;

                printjob.MarginBottom = PaperUtils.ConvertToPt(bottomMargin, comboBoxBottomUnit.SelectedIndex) / 72.0;
            }

            if (checkBoxPaper.IsChecked == true)
            {
                // This enum array must match the string array in GenerateCode and the combo's item
                // order.
                prnMsoPaperSize[] paperSizes = new prnMsoPaperSize[] { prnMsoPaperSize.PRN_MSO_PAPER_A3,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_A4,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_A5,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_B4,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_B5,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_LETTER,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_TABLOID,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_LEGAL,
                                                                    prnMsoPaperSize.PRN_MSO_PAPER_STATEMENT };

                printjob.PaperSize = paperSizes[comboBoxPaper.SelectedIndex];

                // Index 0 is portrait and index 1 is landscape. Page_Loaded selects index 0.
                prnPaperOrientation[] paperOrientations = new prnPaperOrientation[] { prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT,
                                                                                     prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE };

                printjob.PaperOrientation = paperOrientations[comboBoxOrientation.SelectedIndex];
            }

            if (textBoxPassword.Password.Length > 0)
                printjob.DocumentPassword = textBoxPassword.Password;

            int dummyInt;

            if (checkBoxZoom.IsChecked == true && int.TryParse(textBoxZoom.Text, out dummyInt))
                printjob.Zoom = dummyInt;

            if (checkBoxFitWide.IsChecked == true && int.TryParse(comboBoxFitWide.Text, out dummyInt))
                printjob.FitToPagesWide = dummyInt;

            if (checkBoxFitTall.IsChecked == true && int.TryParse(comboBoxFitTall.Text, out dummyInt))
                printjob.FitToPagesTall = dummyInt;

            // Only ever sets true. An unchecked box leaves the property as it was.
            if (checkBoxReadOnly.IsChecked == true)
                printjob.ReadOnly = checkBoxReadOnly.IsChecked == true;

            if (checkBoxMacros.IsChecked == true)
                printjob.EnableAutoMacros = checkBoxMacros.IsChecked == true;

            if (checkBoxQualityGraphics.IsChecked == true)
                printjob.HighQualityModeForGraphics = checkBoxQualityGraphics.IsChecked == true;
        }

        /// <summary>
        /// Runs its setup once per page instance. The margin units start at index 1 and the sheets
        /// and orientation combos at index 0.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (!loaded)
            {
                loaded = true;
                // A chained assignment runs right to left, so the left unit is set first. Its
                // SelectionChanged handler then copies the value to the others before they are
                // assigned the same 1.
                this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex = 1;
                this.comboBoxSheets.SelectedIndex = 0;

                // There is no break, so the last item whose content is "Letter" wins. If none
                // matches, the paper selection stays as it was. Every item must be a ComboBoxItem
                // with string content, or the cast fails.
                for (int i = 0; i < this.comboBoxPaper.Items.Count; i++)
                {
                    if ((string)((ComboBoxItem)this.comboBoxPaper.Items[i]).Content == "Letter")
                    {
                        this.comboBoxPaper.SelectedIndex = i;
                    }
                }

                this.comboBoxOrientation.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Shared by the numeric boxes, so every keystroke re-runs full highlight validation across
        /// all fields, not just the edited one.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight, null);
        }

        /// <summary>
        /// Copies the changed unit to the other three margin units. Setting a combo to the index it
        /// already has raises no SelectionChanged, so the handlers stop after one round.
        /// </summary>
        private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxRightUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
        }

        private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex;
        }

        private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex;
        }

        private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex;
        }

        /// <summary>
        /// Width and height share one unit in the same way, independently of the margins.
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
