/*
 * Edits the parameters of one watermark command in a WPF form and moves them to and from a
 * function stream. WriteToStream writes text, range, positions, offsets with one shared unit, font
 * settings, angle, outline, color, opacity and three visibility flags in a fixed order.
 * ReadFromStream and AddWatermarkInterpreter read that order back field for field.
 * ValidateControls either stops at the first bad field with a message box or marks every field,
 * and text changes rerun the marking. Selection handlers keep the two unit boxes on one index and
 * relabel the offset reference points to match the chosen alignment.
 */
using System;
using TORMENEX.easyPDF.PDFProcessor;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ProcessorExplorer {
	/// <summary>
	/// The <c>FunctionForm</c> specialisation for the Add Watermark processor function.
	/// </summary>
	public partial class ProcAddWatermark : FunctionForm {

		/// <summary>
		/// The processor function display name.
		/// </summary>
		public const string FunctionName = "Add Watermark";

		/// <summary>
		/// The normal text box background brush.
		/// </summary>
		private System.Windows.Media.Brush normalTextBoxBackground;
		
		/// <summary>
		/// Builds the controls from XAML, then sets the starting selections; embedding index 1 is
		/// the second entry, which the interpreter maps to PRC_FONT_EMBED_SUBSET.
		/// </summary>
		public ProcAddWatermark() {
			InitializeComponent();

			// Taken from the horizontal offset box but used to restore every text box after a pink
			// highlight, so it serves as the normal look for all of them.
			normalTextBoxBackground = textBoxHOffset.Background;

			comboBoxHUnit.SelectedIndex = 0;
			comboBoxVUnit.SelectedIndex = 0;
			comboBoxHAlign.SelectedIndex = 0;
			comboBoxVAlign.SelectedIndex = 0;
			comboBoxZOrder.SelectedIndex = 0;
			comboBoxAlignment.SelectedIndex = 0;
			comboBoxEmbed.SelectedIndex = 1;

			// Update control settings.

			UpdateControls();
		}

		/// <summary>
		/// Updates control settings related 
		/// to advanced parameters.
		/// </summary>
		private void UpdateControls() {
			String pageRef;

			// Index 1 reads "center", 2 reads "right", and anything else, including -1 when
			// nothing is selected, reads "left"; choosing index 2 gives the label "(from page
			// right)".
			switch (comboBoxHAlign.SelectedIndex) {
			case 1:
				pageRef = "center";
				break;
			case 2:
				pageRef = "right";
				break;
			default:
				pageRef = "left";
				break;
			}
			labelFromH.Content = String.Format("(from page {0})", pageRef);

			// The vertical label follows the same mapping with "top" and "bottom".
			switch (comboBoxVAlign.SelectedIndex) {
			case 1:
				pageRef = "center";
				break;
			case 2:
				pageRef = "bottom";
				break;
			default:
				pageRef = "top";
				break;
			}
			labelFromV.Content = String.Format("(from page {0})", pageRef);

		}

		/// <summary>
		/// Validates the specified color value.
		/// </summary>
		/// <param name="s">String containing the color value.</param>
		/// <returns>true/false depending on whether a valid color was specified.</returns>
		private bool ValidateColor(string s)
		{
			// Requires exactly six characters, each a hex digit in either case, so "00ff7A" passes
			// and "#00FF7" fails at '#'.
			if (s.Length != 6)
				return false;

			foreach (char c in s) {
				if (c >= '0' && c <= '9') 
					continue;
				if (c >= 'A' && c <= 'F') 
					continue;
				if (c >= 'a' && c <= 'f') 
					continue;
				return false;
			}
			return true;
		}

		public override bool ValidateControls(ValidationMode validationMode) {

			// Before the form has loaded nothing is checked and true is returned, so text-change
			// calls that arrive earlier have no effect.
			if (!this.IsLoaded)
				return true;

			// In MessageBox mode the first bad field shows a message and returns false at once; in
			// Highlight mode every field is checked and either marked pink or restored; in any
			// other mode only the result is computed.
			bool ok = true;

			double d;

			// double.TryParse without a culture argument uses the current culture, the same one
			// ReadFromStream formats numbers with.
			if (!double.TryParse(textBoxHOffset.Text, out d)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					System.Windows.MessageBox.Show("'Horizontal position' must be a number");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					textBoxHOffset.Background = System.Windows.Media.Brushes.Pink;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				textBoxHOffset.Background = normalTextBoxBackground;
			}

			if (!double.TryParse(textBoxVOffset.Text, out d)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					System.Windows.MessageBox.Show("'Vertical position' must be a number");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					textBoxVOffset.Background = System.Windows.Media.Brushes.Pink;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				textBoxVOffset.Background = normalTextBoxBackground;
			}

			if (!double.TryParse(comboBoxSize.Text, out d)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					System.Windows.MessageBox.Show("'Font size' must be a number");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					// Font size is marked by showing validationSize rather than by tinting the
					// combo box.
					this.validationSize.Visibility = Visibility.Visible;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				this.validationSize.Visibility = Visibility.Hidden;
			}

            if (!double.TryParse(textBoxAngle.Text, out d))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Angle' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxAngle.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxAngle.Background = normalTextBoxBackground;
            }
            
            if (!ValidateColor(textBoxColor.Text))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxColor.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxColor.Background = normalTextBoxBackground;
            }

            if (!double.TryParse(textBoxOpacity.Text, out d))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Opacity' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxOpacity.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBoxOpacity.Background = normalTextBoxBackground;
            }

			return ok;
		}

		public override void ResetControls() {
			// Restores the defaults: range 1, offsets of 1 at unit index 1, Arial 11 with subset
			// embedding, black at opacity 100, and all three visibility flags on, which selects
			// the short AddWatermark call in the interpreter.
			textBoxText.Text = "Hello, World!";
			radioButtonRange1.IsChecked = true;
			comboBoxHAlign.SelectedIndex = 0;
			comboBoxVAlign.SelectedIndex = 0;
			comboBoxZOrder.SelectedIndex = 0;
			comboBoxAlignment.SelectedIndex = 0;
			textBoxHOffset.Text = "1";
			comboBoxHUnit.SelectedIndex = 1;
			textBoxVOffset.Text = "1";
			comboBoxVUnit.SelectedIndex = 1;
			comboBoxFont.Text = "Arial";
			comboBoxSize.Text = "11";
			comboBoxEmbed.SelectedIndex = 1;
			textBoxAngle.Text = "0";
			checkBoxOutline.IsChecked = false;
			textBoxColor.Text = "000000";
			textBoxOpacity.Text = "100";
			checkBoxScreen.IsChecked = checkBoxPrint.IsChecked = checkBoxExport.IsChecked = true;
		}

		/// <summary>
		/// Reads the fields in exactly the order WriteToStream writes them; a misplaced read shifts
		/// every later field.
		/// </summary>
		public override void ReadFromStream(FuncReadStream stream) {
			textBoxText.Text = stream.ReadString();
			int range = stream.ReadInt();
			// Any stored value other than 1 checks the second range button.
			if (range==1)
				radioButtonRange1.IsChecked = true;
			else 
				radioButtonRange2.IsChecked = true;

			// Setting these indices raises the alignment selection handlers, so the "from page"
			// labels follow the loaded values.
			comboBoxHAlign.SelectedIndex = stream.ReadInt();
			comboBoxVAlign.SelectedIndex = stream.ReadInt();
			comboBoxZOrder.SelectedIndex = stream.ReadInt();
			comboBoxAlignment.SelectedIndex = stream.ReadInt();

			// Numbers become text in the current culture, which is the culture the later TryParse
			// calls expect.
			textBoxHOffset.Text = ("" + stream.ReadDouble());
			comboBoxHUnit.SelectedIndex = stream.ReadInt();
			textBoxVOffset.Text = ("" + stream.ReadDouble());
			// Only one unit is stored, so the vertical box copies the horizontal index.
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
			comboBoxFont.Text = stream.ReadString();
			comboBoxSize.Text = ("" + stream.ReadDouble());
			comboBoxEmbed.SelectedIndex = stream.ReadInt();
			textBoxAngle.Text = ("" + stream.ReadDouble());
			checkBoxOutline.IsChecked = stream.ReadBool();
			// X6 pads to six uppercase hex digits, so a stored 255 shows as "0000FF".
			textBoxColor.Text = String.Format("{0:X6}",stream.ReadInt());
			textBoxOpacity.Text = ("" + stream.ReadDouble());

			checkBoxScreen.IsChecked = stream.ReadBool();
			checkBoxPrint.IsChecked = stream.ReadBool();
			checkBoxExport.IsChecked = stream.ReadBool();
		}

		/// <summary>
		/// Writes the layout that ReadFromStream and AddWatermarkInterpreter read; fields that do
		/// not parse fall back to 0 for offsets and angle, 11 for font size, 0 for color and 100
		/// for opacity instead of failing.
		/// </summary>
		public override void WriteToStream(FuncWriteStream stream) {
			stream.WriteString(textBoxText.Text);
			// Writes 1 when the first range button is checked and 2 otherwise, including when
			// IsChecked is null.
			stream.WriteInt(radioButtonRange1.IsChecked == true ? 1:2);
			stream.WriteInt(comboBoxHAlign.SelectedIndex);
			stream.WriteInt(comboBoxVAlign.SelectedIndex);
			stream.WriteInt(comboBoxZOrder.SelectedIndex);
			stream.WriteInt(comboBoxAlignment.SelectedIndex);

			double d;
			if (!double.TryParse(textBoxHOffset.Text, out d)) {
				d = 0;
			}
			stream.WriteDouble(d);
			// Only the horizontal unit index is written, and the vertical box is kept equal to it.
			stream.WriteInt(comboBoxHUnit.SelectedIndex);

			if (!double.TryParse(textBoxVOffset.Text, out d)) {
				d = 0;
			}
			stream.WriteDouble(d);

			stream.WriteString(comboBoxFont.Text);

			if (!double.TryParse(comboBoxSize.Text, out d)) {
				d = 11;
			}
			stream.WriteDouble(d);

			stream.WriteInt(comboBoxEmbed.SelectedIndex);

			if (!double.TryParse(textBoxAngle.Text, out d)) {
				d = 0;
			}
			stream.WriteDouble(d);

			stream.WriteBool(checkBoxOutline.IsChecked == true);

			int i;
			// HexNumber reads the text as hexadecimal, so "00FF7A" is written as 65402.
			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
            {
                i = 0;                
			} 
            stream.WriteInt(i);

			if (!double.TryParse(textBoxOpacity.Text, out d)) 
            {
				d = 100;
			}            
			stream.WriteDouble(d);

			stream.WriteBool(checkBoxScreen.IsChecked == true);
			stream.WriteBool(checkBoxPrint.IsChecked == true);
			stream.WriteBool(checkBoxExport.IsChecked == true);
		}

		public override string GetFunctionName() {
			return FunctionName;
		}

        /// <summary>
        /// Supplies the interpreter that turns this form's stream into generated code or a library
        /// call.
        /// </summary>
        public override IProgramInterpreter NewInterpreter()
        {
            return new AddWatermarkInterpreter();
        }

		/// <summary>
		/// Reruns highlight validation on every text change so the marks follow typing.
		/// </summary>
		private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e) {
			ValidateControls(ValidationMode.Highlight);
		}

		private void comboBoxHAlign_SelectedIndexChanged(object sender, SelectionChangedEventArgs e) {
			UpdateControls();
		}

		private void comboBoxVAlign_SelectedIndexChanged(object sender, SelectionChangedEventArgs e) {
			UpdateControls();
		}

		/// <summary>
		/// Each unit box copies its index into the other, so both always match the single unit the
		/// stream stores.
		/// </summary>
		private void comboBoxHUnit_SelectedIndexChanged(object sender, SelectionChangedEventArgs e) {
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
		}

		private void comboBoxVUnit_SelectedIndexChanged(object sender, SelectionChangedEventArgs e) {
			comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex;
		}

		/// <summary>
		/// Opens a Windows Forms color dialog preset from the text box, treating text that does not
		/// parse as 0, and writes the chosen color back only when OK is pressed.
		/// </summary>
		private void buttonColor_Click(Object sender, RoutedEventArgs e) {
			System.Windows.Forms.ColorDialog colorDlg = new System.Windows.Forms.ColorDialog();
            int i;
			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
            {
                i = 0;
			} 
            // Swaps the red and blue bytes between the stored 0xBBGGRR value and the order the
            // dialog's Color uses. For example 0x112233 becomes 0x332211.
            colorDlg.Color = System.Drawing.Color.FromArgb(((i&0xff)<<16)|(i&0xff00)|((i&0xff0000)>>16));

			if (colorDlg.ShowDialog() == System.Windows.Forms.DialogResult.OK) 
            {
				// Drops the alpha byte before swapping back into BBGGRR text.
				i = (colorDlg.Color.ToArgb() & 0xffffff);
				// Picking pure red in the dialog gives 0xFF0000 after masking, which is written as
				// "0000FF".
				textBoxColor.Text = String.Format("{0:X6}",((i&0xff)<<16)|(i&0xff00)|((i&0xff0000)>>16));
			}
		}
	}
}
