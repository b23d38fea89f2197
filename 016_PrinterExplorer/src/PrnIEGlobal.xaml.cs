/*
 * A WPF page for settings used when Internet Explorer content is printed through the easyPDF
 * printer: a header, a footer, four margins with unit choices, and four flags. SettingsToForm
 * fills the controls from an IESetting object. SettingsFromForm writes the controls back to such
 * an object, and GenerateCode emits the same assignments as sample source through an
 * ICodeGenerator. ValidateControls checks that the four margin boxes hold numbers, either by
 * highlighting bad boxes or by showing a message box. The Save button uses these calls in order:
 * read the form, save, then show the saved values again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    public partial class PrnIEGlobal : Page
    {
        #region Instance members

        /// <summary>
        /// Original background of the margin boxes, restored once a box that was shown pink holds a
        /// number again.
        /// </summary>
        private Brush normalTextBoxBackground;

        public PrnIEGlobal()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because the text boxes exist only from
            // that point on; the left box's brush is then reused for all four boxes.
            this.normalTextBoxBackground = this.textBoxLeft.Background;
        }

        #endregion

        #region Interface implementation

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Until the page is loaded, its controls are not checked and the form counts as valid.
            if (!this.IsLoaded)
            {
                return true;
            }
            // In Highlight mode every box is checked so that each one is shown pink or normal;
            // bRet then reports whether any box failed.
            bool bRet = true;
            double dummy;        
            // double.TryParse uses the current culture, so whether text such as "1,5" counts as a
            // number depends on the system settings.
            if (!double.TryParse(this.textBoxLeft.Text, out dummy))
            {
                bRet = false;
                if(validationMode == ValidationMode.MessageBox)
                {
                    if(closeCodeView != null)
                    {
                        // The code view is closed before the message appears.
                        closeCodeView();
                    }
                    MessageBox.Show("'Left margin' must be a number");
                    // In MessageBox mode the check stops at the first bad box, so the user sees at
                    // most one message at a time. In any other mode only the result is computed
                    // and no control is changed.
                    return false;
                }
                else if(validationMode == ValidationMode.Highlight)
                    this.textBoxLeft.Background = Brushes.Pink;
            }
            else if(validationMode == ValidationMode.Highlight)
                this.textBoxLeft.Background = this.normalTextBoxBackground;

            if (!double.TryParse(this.textBoxRight.Text, out dummy))
            {
                bRet = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Right margin' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    this.textBoxRight.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                this.textBoxRight.Background = this.normalTextBoxBackground;

            if (!double.TryParse(this.textBoxTop.Text, out dummy))
            {
                bRet = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Top margin' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    this.textBoxTop.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                this.textBoxTop.Background = this.normalTextBoxBackground;

            if (!double.TryParse(this.textBoxBottom.Text, out dummy))
            {
                bRet = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    if (closeCodeView != null)
                    {
                        closeCodeView();
                    }
                    MessageBox.Show("'Bottom margin' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    this.textBoxBottom.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                this.textBoxBottom.Background = this.normalTextBoxBackground;

            // True only if all four margin texts parse, or in MessageBox mode if no box failed
            // before the method returned.
            return bRet;
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // Emits a local ieSettings that reads the IESetting property from printjob. Each later
            // SetProperty, argument and End sequence forms one statement.
            code.DeclareAndAssign("IESetting", "ieSettings");
            code.MemberProperty("printjob", "IESetting");
            code.End();

            // Header and footer text is emitted even when it is empty.
            code.SetProperty("ieSettings", "Header");
            code.ArgString(this.textBoxHeader.Text);
            code.End();

            code.SetProperty("ieSettings", "Footer");
            code.ArgString(this.textBoxFooter.Text);
            code.End();

            double d;
            // A margin whose text does not parse produces no statement, so the emitted code keeps
            // that property's existing value.
            if(double.TryParse(this.textBoxLeft.Text, out d))
            {
                code.SetProperty("ieSettings", "MarginLeft");
                // The parsed number is divided by 72 and passed with the chosen unit index, so the
                // generator receives, for example, 36 → 0.5.
                code.ArgDimension(d / 72.0, this.comboBoxLeftUnit.SelectedIndex);
                code.End();
            }
            if (double.TryParse(this.textBoxRight.Text, out d))
            {
                code.SetProperty("ieSettings", "MarginRight");
                code.ArgDimension(d / 72.0, this.comboBoxRightUnit.SelectedIndex);
                code.End();
            }
            if (double.TryParse(this.textBoxTop.Text, out d))
            {
                code.SetProperty("ieSettings", "MarginTop");
                code.ArgDimension(d / 72.0, this.comboBoxTopUnit.SelectedIndex);
                code.End();
            }
            if (double.TryParse(this.textBoxBottom.Text, out d))
            {
                code.SetProperty("ieSettings", "MarginBottom");
                code.ArgDimension(d / 72.0, this.comboBoxBottomUnit.SelectedIndex);
                code.End();
            }

            code.SetProperty("ieSettings", "PrintBGColor");
            // IsChecked is a nullable bool, so comparing with true maps both unchecked and
            // indeterminate to false.
            code.ArgBool(this.checkBoxBGColor.IsChecked == true);
            code.End();

            code.SetProperty("ieSettings", "ShrinkToFit");
            code.ArgBool(this.checkBoxShrinkToFit.IsChecked == true);
            code.End();

            code.SetProperty("ieSettings", "DisableScriptDebugger");
            code.ArgBool(this.checkBoxNoDebug.IsChecked == true);
            code.End();

            code.SetProperty("ieSettings", "DisplayErrorDialogOnEveryError");
            code.ArgBool(this.checkBoxErrors.IsChecked == true);
            code.End();
        }

        /// <summary>
        /// formSubtype and oem are not used here.
        /// </summary>
        public void SettingsFromForm(TORMENEX.easyPDF.Printer.IESetting ieSettings, string formSubtype, bool oem)
        {
            ieSettings.Header = this.textBoxHeader.Text;
            ieSettings.Footer = this.textBoxFooter.Text;

            double d;
            if (double.TryParse(this.textBoxLeft.Text, out d))
            {
                // The typed value is converted to points for its unit and then divided by 72. For
                // example, if ConvertToPt returns 36, MarginLeft is set to 0.5. A margin that does
                // not parse leaves the stored value unchanged.
                ieSettings.MarginLeft = PaperUtils.ConvertToPt(d, this.comboBoxLeftUnit.SelectedIndex) / 72.0;
            }
            if (double.TryParse(this.textBoxRight.Text, out d))
            {
                ieSettings.MarginRight = PaperUtils.ConvertToPt(d, this.comboBoxRightUnit.SelectedIndex) / 72.0;
            }
            if (double.TryParse(this.textBoxTop.Text, out d))
            {
                ieSettings.MarginTop = PaperUtils.ConvertToPt(d, this.comboBoxTopUnit.SelectedIndex) / 72.0;
            }
            if (double.TryParse(this.textBoxBottom.Text, out d))
            {
                ieSettings.MarginBottom = PaperUtils.ConvertToPt(d, this.comboBoxBottomUnit.SelectedIndex) / 72.0;
            }

            ieSettings.PrintBGColor = this.checkBoxBGColor.IsChecked == true;
            ieSettings.ShrinkToFit = this.checkBoxShrinkToFit.IsChecked == true;
            ieSettings.DisableScriptDebugger = this.checkBoxNoDebug.IsChecked == true;
            ieSettings.DisplayErrorDialogOnEveryError = this.checkBoxErrors.IsChecked == true;
        }

        public void SettingsToForm(TORMENEX.easyPDF.Printer.IESetting ieSettings)
        {
            this.checkBoxNoDebug.IsChecked = ieSettings.DisableScriptDebugger;
            this.checkBoxErrors.IsChecked = ieSettings.DisplayErrorDialogOnEveryError;
            this.checkBoxBGColor.IsChecked = ieSettings.PrintBGColor;
            this.checkBoxShrinkToFit.IsChecked = ieSettings.ShrinkToFit;

            this.textBoxHeader.Text = ieSettings.Header;
            this.textBoxFooter.Text = ieSettings.Footer;

            // The stored margins are shown as plain numbers with no conversion back to the chosen
            // units, which is why all four unit boxes are reset to index 1 below.
            this.textBoxLeft.Text = ieSettings.MarginLeft.ToString();
            this.textBoxRight.Text = ieSettings.MarginRight.ToString();
            this.textBoxTop.Text = ieSettings.MarginTop.ToString();
            this.textBoxBottom.Text = ieSettings.MarginBottom.ToString();

            // Assigning all four combos here also fires their SelectionChanged handlers, which
            // keep the four combos set to the same index.
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex =
                this.comboBoxTopUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex = 1;
        }

        #endregion

        #region Event handlers

        private void buttonSave_Click(object sender, RoutedEventArgs e)
        {
            // The Printer object is disposed when the block ends, so the settings are saved before
            // that happens.
            using (Printer p = new Printer())
            {
                IESetting ieSettings = p.IEPrintJob.IESetting;
                // An empty subtype and false for oem are passed, because SettingsFromForm ignores
                // both arguments.
                SettingsFromForm(ieSettings, "", false);
                ieSettings.Save();
                // Reloading the form after saving shows the stored margin values and resets the
                // unit boxes to index 1.
                SettingsToForm(ieSettings);
            }
        }

        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Every time the text changes, all four boxes are checked again in Highlight mode. No
            // code view needs closing here, so null is passed.
            this.ValidateControls(ValidationMode.Highlight, null);
        }

        private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changing one unit box sets the other three to the same index. Each handler that this
            // triggers finds its own box already at that index, so no further change follows and
            // the chain ends.
            this.comboBoxTopUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex =
                this.comboBoxLeftUnit.SelectedIndex;
        }

        private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxTopUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex =
                this.comboBoxRightUnit.SelectedIndex;
        }

        private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex = this.comboBoxBottomUnit.SelectedIndex =
                this.comboBoxTopUnit.SelectedIndex;
        }

        private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxLeftUnit.SelectedIndex = this.comboBoxRightUnit.SelectedIndex = this.comboBoxTopUnit.SelectedIndex =
                this.comboBoxBottomUnit.SelectedIndex;
        }

        #endregion
    }
}
