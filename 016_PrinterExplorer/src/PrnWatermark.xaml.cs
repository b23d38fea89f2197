/*
 * A WPF dialog edits one watermark: its text, a page-range choice, alignment, offsets with one
 * shared unit, font, size, angle, outline, color and opacity. WriteToForm fills the controls from
 * a FuncReadStream, and ReadFromForm writes them back to a FuncWriteStream in the same field
 * order, so the two methods must change together. On load, the window either applies default
 * selections or highlights invalid loaded values. Edits call ValidateControls in highlight mode,
 * and callers can run it in message-box mode before accepting the dialog.
 */
namespace PrinterExplorer
{
    using System;
    using System.Windows;
    using System.Windows.Forms;
    using System.Windows.Controls;
    using System.Windows.Media;
    using System.Globalization;
    using TORMENEX.easyPDF.Printer;
    using MessageBox = System.Windows.MessageBox;

    public partial class PrnWatermark : Window
    {
        /// <summary>
        /// Brush captured from textBoxHOffset on load and reused to restore every highlighted text
        /// box, so all checked text boxes are assumed to share that default background.
        /// </summary>
        private Brush normalTextBoxBackground;
        /// <summary>
        /// Stays true until WriteToForm loads stored values. Window_Loaded reads it to choose
        /// between defaults and validation, so WriteToForm must run before the window loads or the
        /// stored selections are overwritten.
        /// </summary>
        private bool initNeeded = true;

        public PrnWatermark()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Captured here, before this method's own validation can paint any box pink.
            this.normalTextBoxBackground = this.textBoxHOffset.Background;

            // A new watermark gets default selections; a loaded one keeps what WriteToForm set.
            if (this.initNeeded)
            {
                this.comboBoxHUnit.SelectedIndex = 1;       // default: 1 inch
                this.comboBoxVUnit.SelectedIndex = 1;       // default: 1 inch
                this.comboBoxHAlign.SelectedIndex = 0;      // default: left      
                this.comboBoxVAlign.SelectedIndex = 0;      // default: top
                this.comboBoxZOrder.SelectedIndex = 0;      // default: foreground
                this.comboBoxAlignment.SelectedIndex = 0;   // default: left

                UpdateControls();
                // Returning here skips validation, so the empty text fields of a new watermark are
                // not shown in pink when the dialog opens.
                return;
            }

            // Loaded values are checked at once; for example, a stored color above 0xFFFFFF
            // formats to more than six digits and is highlighted.
            this.ValidateControls(ValidationMode.Highlight, null);
        }

        /// <summary>
        /// Update all dependent controls if something has been changed
        /// </summary>
        private void UpdateControls()
        {
            string s;

            // Index 1 maps to center and 2 to right; any other index, including -1 for no
            // selection, falls to left. The SelectionChanged handlers repeat this mapping, so
            // label text must be changed in both places.
            switch (this.comboBoxHAlign.SelectedIndex)
            {
                case 1:   // center
                    s = "center";
                    break;
                case 2:   // right
                    s = "right";
                    break;
                default:
                    s = "left";
                    break;
            }
            this.labelFromH.Content = string.Format("(from page {0})", s);

            // Same mapping for the vertical axis, with top as the fallback.
            switch (this.comboBoxVAlign.SelectedIndex)
            {
                case 1:   // center
                    s = "center";
                    break;
                case 2:   // bottom
                    s = "bottom";
                    break;
                default:
                    s = "top";
                    break;
            }
            this.labelFromV.Content = string.Format("(from page {0})", s);
        }

        /// <summary>
        /// Accepts exactly six characters, each a hex digit in either case. For example, "00ff7F"
        /// passes, "#00FF00" fails on length, and "0xFF00" fails on the 'x'.
        /// </summary>
        private bool ValidateColor(string s)
        {
            if (s.Length != 6) return false;

            foreach (char c in s)
                if ((c < '0' || c > '9') && (c < 'A' || c > 'F') && (c < 'a' || c > 'f'))
                    return false;

            return true;
        }

        /// <summary>
        /// Validate controls
        /// </summary>
        /// <param name="validationMode">Validation mode</param>
        /// <param name="closeCodeView">Delegate called before message box is shown. It is called only when
        /// validation mode is ValidationMode.MessageBox</param>
        /// <returns>true if validation passed successfully; otherwise, false</returns>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            // Before loading, this returns true without checking anything, and the normal
            // background has not been captured yet.
            if (!this.IsLoaded) return true;

            double doubleValue;
            int intValue;
            // Failures are collected in ret rather than returned at once, so highlight mode marks
            // every bad field in one pass.
            bool ret = true;            // returned value

            // double.TryParse uses the current culture, which matches how WriteToForm formats
            // offsets with ToString.
            if (!double.TryParse(this.textBoxHOffset.Text, out doubleValue))
            {
                ret = false;

                // For any mode other than MessageBox or Highlight, a failure only clears ret and
                // changes no control.
                switch (validationMode)
                {
                    case ValidationMode.MessageBox:

                        // MessageBox mode stops at the first bad field, in this order: horizontal
                        // offset, vertical offset, size, angle, color and opacity. The delegate
                        // runs before the message box appears.
                        if (closeCodeView != null) closeCodeView();
                        MessageBox.Show("'Horizontal position' must be a number");
                        return false;

                    case ValidationMode.Highlight:
                        this.textBoxHOffset.Background = Brushes.Pink;
                        break;
                }
            }
            else
            {
                // input is valid
                // undo Highlight mode changes if any
                if (validationMode == ValidationMode.Highlight)
                    this.textBoxHOffset.Background = this.normalTextBoxBackground;
            }

            if (!double.TryParse(this.textBoxVOffset.Text, out doubleValue))
            {
                ret = false;

                switch (validationMode)
                {
                    case ValidationMode.MessageBox:

                        if (closeCodeView != null) closeCodeView();
                        MessageBox.Show("'Vertical position' must be a number");
                        return false;

                    case ValidationMode.Highlight:
                        this.textBoxVOffset.Background = Brushes.Pink;
                        break;
                }
            }
            else
            {
                // input is valid
                // undo Highlight mode changes if any
                if (validationMode == ValidationMode.Highlight)
                    this.textBoxVOffset.Background = this.normalTextBoxBackground;
            }

            // Font size comes from the combo box's edited text. Its error is shown by toggling the
            // validationSize marker rather than by a background color.
            if (!int.TryParse(this.comboBoxSize.Text, out intValue))
            {
                ret = false;

                switch (validationMode)
                {
                    case ValidationMode.MessageBox:

                        if (closeCodeView != null) closeCodeView();
                        MessageBox.Show("'Font size' must be an integer number");
                        return false;

                    case ValidationMode.Highlight:
                        this.validationSize.Visibility = Visibility.Visible;
                        break;
                }
            }
            else
            {
                // input is valid
                // undo Highlight mode changes if any
                if (validationMode == ValidationMode.Highlight)
                    this.validationSize.Visibility = Visibility.Hidden;
            }

            // Only the integer format is checked; any angle value is accepted.
            if (!int.TryParse(this.textBoxAngle.Text, out intValue))
            {
                ret = false;

                switch (validationMode)
                {
                    case ValidationMode.MessageBox:

                        if (closeCodeView != null) closeCodeView();
                        MessageBox.Show("'Angle' must be an integer number");
                        return false;

                    case ValidationMode.Highlight:
                        this.textBoxAngle.Background = Brushes.Pink;
                        break;
                }
            }
            else
            {
                // input is valid
                // undo Highlight mode changes if any
                if (validationMode == ValidationMode.Highlight)
                    this.textBoxAngle.Background = this.normalTextBoxBackground;
            }

            // The same check used by ValidateColor; a leading '#' or a seventh digit fails.
            if (!ValidateColor(this.textBoxColor.Text))
            {
                ret = false;

                switch (validationMode)
                {
                    case ValidationMode.MessageBox:

                        if (closeCodeView != null) closeCodeView();
                        MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
                        return false;

                    case ValidationMode.Highlight:
                        this.textBoxColor.Background = Brushes.Pink;
                        break;
                }
            }
            else
            {
                // input is valid
                // undo Highlight mode changes if any
                if (validationMode == ValidationMode.Highlight)
                    this.textBoxColor.Background = this.normalTextBoxBackground;
            }

            // Opacity must parse as an integer; no range is enforced here.
            if (!int.TryParse(this.textBoxOpacity.Text, out intValue))
            {
                ret = false;

                switch (validationMode)
                {
                    case ValidationMode.MessageBox:

                        if (closeCodeView != null) closeCodeView();
                        MessageBox.Show("'Opacity' must be an integer number");
                        return false;

                    case ValidationMode.Highlight:
                        this.textBoxOpacity.Background = Brushes.Pink;
                        break;
                }
            }
            else
            {
                // input is valid
                // undo Highlight mode changes if any
                if (validationMode == ValidationMode.Highlight)
                    this.textBoxOpacity.Background = this.normalTextBoxBackground;
            }

            // True only if every field parsed; in highlight mode, any pink box means false.
            return ret;
        }

        /// <summary>
        /// Keeps the horizontal label in step with the selection, using the mapping in
        /// UpdateControls.
        /// </summary>
        private void comboBoxHAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string s;

            switch (this.comboBoxHAlign.SelectedIndex)
            {
                case 1:   // center
                    s = "center";
                    break;
                case 2:   // right
                    s = "right";
                    break;
                default:
                    s = "left";
                    break;
            }
            this.labelFromH.Content = string.Format("(from page {0})", s);
        }

        /// <summary>
        /// Vertical counterpart of comboBoxHAlign_SelectionChanged.
        /// </summary>
        private void comboBoxVAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string s;

            switch (this.comboBoxVAlign.SelectedIndex)
            {
                case 1:   // center
                    s = "center";
                    break;
                case 2:   // bottom
                    s = "bottom";
                    break;
                default:
                    s = "top";
                    break;
            }
            this.labelFromV.Content = string.Format("(from page {0})", s);
        }

        /// <summary>
        /// Opens a Windows Forms color dialog seeded from the text box and writes the chosen color
        /// back as hex.
        /// </summary>
        private void buttonColor_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new ColorDialog();
            int color;

            // The text is parsed as hex; text that does not parse starts the dialog at black.
            if (!int.TryParse(this.textBoxColor.Text, NumberStyles.HexNumber, 
                CultureInfo.CurrentCulture.NumberFormat, out color))
                color = 0;

            // The text box holds the library's BBGGRR value (red in the low byte), while FromArgb
            // reads RRGGBB, so the red and blue bytes are swapped before use. Example: "0000FF"
            // parses to 0x0000FF and becomes 0xFF0000, which FromArgb reads as red 255, green 0,
            // blue 0. The alpha byte stays zero.
            dlg.Color = System.Drawing.Color.FromArgb(
                ((color & 0x000000ff) << 16) | (color & 0x0000ff00) | ((color & 0x00ff0000) >> 16));

            // If the user cancels, the text box keeps its current text.
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The alpha byte is masked off and red and blue are swapped back, so the text box
                // always gets six uppercase hex digits in BBGGRR order. Example: pure green gives
                // 0x00FF00 and the text "00FF00".
                color = dlg.Color.ToArgb() & 0x00ffffff;
                this.textBoxColor.Text = string.Format("{0:X6}", 
                    (((color & 0x000000ff) << 16) | (color & 0x0000ff00) | ((color & 0x00ff0000) >> 16)));
            }
        }

        /// <summary>
        /// Shared by the text inputs; it re-checks every field, not just the sender, so all
        /// highlights stay current.
        /// </summary>
        private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
        {
            this.ValidateControls(ValidationMode.Highlight, null);
        }

        /// <summary>
        /// The two unit boxes mirror each other. The echo from the other handler ends because it
        /// assigns the index that is already selected, so no further change is raised.
        /// </summary>
        private void comboBoxHUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxVUnit.SelectedIndex = this.comboBoxHUnit.SelectedIndex;
        }

        private void comboBoxVUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            this.comboBoxHUnit.SelectedIndex = this.comboBoxVUnit.SelectedIndex;
        }

        /// <summary>
        /// Read watermark description from a stream
        /// </summary>
        /// <param name="stream">Stream to be read from</param>
        public void WriteToForm(FuncReadStream stream)
        {
            // Read order must match ReadFromForm's write order: text, range flag, horizontal and
            // vertical align, z-order, alignment, horizontal offset, unit, vertical offset, font,
            // size, angle, outline, color, opacity.
            this.textBoxText.Text = stream.ReadString();

            // True selects the second range radio button, matching what ReadFromForm writes.
            if (stream.ReadBool())
                this.radioButtonRange2.IsChecked = true;
            else
                this.radioButtonRange1.IsChecked = true;

            this.comboBoxHAlign.SelectedIndex = stream.ReadInt();
            this.comboBoxVAlign.SelectedIndex = stream.ReadInt();
            this.comboBoxZOrder.SelectedIndex = stream.ReadInt();
            this.comboBoxAlignment.SelectedIndex = stream.ReadInt();

            this.textBoxHOffset.Text = stream.ReadDouble().ToString();
            // A single stored unit is applied to both axes, in line with the mirrored unit boxes.
            this.comboBoxHUnit.SelectedIndex = this.comboBoxVUnit.SelectedIndex = stream.ReadInt();
            this.textBoxVOffset.Text = stream.ReadDouble().ToString();

            this.comboBoxFont.Text = stream.ReadString();
            this.comboBoxSize.Text = stream.ReadInt().ToString();
            this.textBoxAngle.Text = stream.ReadInt().ToString();
            this.checkBoxOutline.IsChecked = stream.ReadBool();

            // X6 gives uppercase hex padded to six digits, so 255 shows as "0000FF". This is the
            // BBGGRR form that buttonColor_Click expects.
            this.textBoxColor.Text = string.Format("{0:X6}", stream.ReadInt());
            this.textBoxOpacity.Text = stream.ReadInt().ToString();

            // Marks the form as loaded, so Window_Loaded validates instead of applying defaults.
            this.initNeeded = false;
        }

        /// <summary>
        /// Get watermark description from controls
        /// </summary>
        /// <param name="stream">Stream to be written to</param>
        public void ReadFromForm(FuncWriteStream stream)
        {
            int intValue;
            double doubleValue;

            stream.WriteString(this.textBoxText.Text);
            // IsChecked is nullable; comparing with true turns an unset state into false.
            stream.WriteBool(this.radioButtonRange2.IsChecked == true);
            stream.WriteInt(this.comboBoxHAlign.SelectedIndex);
            stream.WriteInt(this.comboBoxVAlign.SelectedIndex);
            stream.WriteInt(this.comboBoxZOrder.SelectedIndex);
            stream.WriteInt(this.comboBoxAlignment.SelectedIndex);

            // Invalid text is written as a fallback instead of failing: 0 for offsets and angle,
            // 11 for size, 0 for color and 100 for opacity. This lets a stream be written even
            // when validation did not pass.
            if (!double.TryParse(this.textBoxHOffset.Text, out doubleValue))
                doubleValue = 0;
            stream.WriteDouble(doubleValue);

            // Only the horizontal unit is written, because the two unit boxes always hold the same
            // index.
            stream.WriteInt(this.comboBoxHUnit.SelectedIndex);

            if (!double.TryParse(this.textBoxVOffset.Text, out doubleValue))
                doubleValue = 0;
            stream.WriteDouble(doubleValue);

            stream.WriteString(this.comboBoxFont.Text);

            if (!int.TryParse(this.comboBoxSize.Text, out intValue))
                intValue = 11;
            stream.WriteInt(intValue);

            if (!int.TryParse(this.textBoxAngle.Text, out intValue))
                intValue = 0;
            stream.WriteInt(intValue);

            stream.WriteBool(this.checkBoxOutline.IsChecked == true);

            // The color is written as the BBGGRR value read straight from the text, with no byte
            // swap. WriteToForm formats the int back with X6, so the two must stay in step.
            // Invalid text is written as 0, which is black.
            if (!int.TryParse(this.textBoxColor.Text, NumberStyles.HexNumber, 
                CultureInfo.CurrentCulture.NumberFormat, out intValue))
                intValue = 0;
            // Written as the parsed int with no range check; a value wider than six hex digits
            // returns from WriteToForm as longer text that fails validation.
            stream.WriteInt(intValue);

            if (!int.TryParse(this.textBoxOpacity.Text, out intValue))
                intValue = 100;
            stream.WriteInt(intValue);
        }

        /// <summary>
        /// Return watermark's caption based on its description
        /// </summary>
        /// <returns>Watermark's caption</returns>
        public string GetCaption()
        {
            // An empty text gives a placeholder caption; whitespace-only text is returned
            // unchanged.
            int length = this.textBoxText.Text.Length;
            if (length == 0)
                return "<Blank watermark>";

            return this.textBoxText.Text;
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window shown with ShowDialog. No validation runs here,
            // so callers use ValidateControls for that.
            this.DialogResult = true;
        }
    }
}
