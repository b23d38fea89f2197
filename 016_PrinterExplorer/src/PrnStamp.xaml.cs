/*
 * Edits an image stamp in a dialog: image file, page range choice, alignments, offsets with one
 * shared unit, z-order, optional color and zoom. WriteToForm fills the controls from a
 * FuncReadStream and clears initNeeded, so Window_Loaded keeps those values instead of applying
 * defaults and only re-validates them. ReadFromForm writes the same fields back in the same order,
 * substituting fallbacks for text that does not parse. ValidateControls highlights errors on text
 * changes and after loading, or reports the first one in a message box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer
{
	public partial class PrnStamp : Window
	{
		Brush normalTextBoxBackground;
		/// <summary>
		/// Stays true until WriteToForm loads saved values; Window_Loaded uses it to choose between
		/// defaults and validating what was loaded.
		/// </summary>
		bool initNeeded = true;

		public PrnStamp()
		{
			InitializeComponent();
			normalTextBoxBackground = textBoxImage.Background;
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			if (initNeeded)
			{
				comboBoxHUnit.SelectedIndex = 1;
				comboBoxVUnit.SelectedIndex = 1;
				comboBoxHAlign.SelectedIndex = 0;
				comboBoxVAlign.SelectedIndex = 0;
				comboBoxZOrder.SelectedIndex = 0;
				UpdateControls();
				// The default image is approved.jpg in the entry assembly's folder.
				textBoxImage.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "approved.jpg");
			}
			else
				ValidateControls(ValidationMode.Highlight, null);
		}

		private void UpdateControls()
		{
			bool enabled;

			// The color button, text box and both labels are enabled only when the box is checked;
			// an indeterminate (null) state counts as unchecked.
			buttonColor.IsEnabled = enabled = checkBoxColor.IsChecked == true;
			textBoxColor.IsEnabled = enabled;
			labelColor2.IsEnabled = enabled;
			labelColor1.IsEnabled = enabled;
		}

		private bool ValidateColor(string s)
		{
			// Needs exactly six characters, each a digit or a letter A to F in either case:
			// "1a2B3c" passes, while "#12345" and "12345" fail.
			if (s.Length != 6) return false;

			foreach (char ch in s)
				if ((ch < '0' || ch > '9') && (ch < 'A' || ch > 'F') && (ch < 'a' || ch > 'f')) return false;

			return true;
		}

		/// <summary>
		/// Checks image file, horizontal offset, vertical offset, color and zoom in that order; in
		/// MessageBox mode the first failure returns, so later fields are not checked. The color
		/// text is checked whether or not the color box is ticked.
		/// </summary>
		public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
		{
			if (!IsLoaded) return true;

			bool valid = true;

			if (textBoxImage.Text.Length == 0 || !System.IO.File.Exists(textBoxImage.Text))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
					MessageBox.Show("'Image file' does not exist");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxImage.Background = System.Windows.Media.Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxImage.Background = normalTextBoxBackground;

			// The parsed values are discarded; only whether each text parses matters.
			double x;
			int z;

			// This double.TryParse overload uses the current culture, so whether "1.5" or "1,5" is
			// accepted depends on the system's decimal separator.
			if (!double.TryParse(textBoxHOffset.Text, out x))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
					MessageBox.Show("'Horizontal position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxHOffset.Background = System.Windows.Media.Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxHOffset.Background = normalTextBoxBackground;

			if (!double.TryParse(textBoxVOffset.Text, out x))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
					MessageBox.Show("'Vertical position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxVOffset.Background = System.Windows.Media.Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxVOffset.Background = normalTextBoxBackground;

			if (!ValidateColor(textBoxColor.Text))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
					MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxColor.Background = System.Windows.Media.Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxColor.Background = normalTextBoxBackground;

			if (!int.TryParse(textBoxZoom.Text, out z))
			{
				valid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
					MessageBox.Show("'Zoom' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxZoom.Background = System.Windows.Media.Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxZoom.Background = normalTextBoxBackground;

			return valid;
		}

		private void buttonImage_Click(object sender, RoutedEventArgs e)
		{
			Microsoft.Win32.OpenFileDialog d = new Microsoft.Win32.OpenFileDialog();
			d.Filter = "Image files (JPEG, BMP)|*.jpg;*.jpeg;*.bmp";
			d.FileName = textBoxImage.Text;
			// ShowDialog returns a nullable bool; only true replaces the path, so cancelling keeps
			// the old text.
			if (d.ShowDialog() == true)
				textBoxImage.Text = d.FileName;
		}

		private void comboBoxHAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string hfrom;

			// Index 1 is center and 2 is right; any other index, including -1 for no selection,
			// reads as left. Only the hint label changes.
			switch (comboBoxHAlign.SelectedIndex)
			{
				case 1: hfrom = "center"; break;
				case 2: hfrom = "right"; break;
				default: hfrom = "left"; break;
			}

			labelFromH.Content = string.Format("(from page {0})", hfrom);
		}

		private void comboBoxVAlign_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string vfrom;

			switch (comboBoxVAlign.SelectedIndex)
			{
				case 1: vfrom = "center"; break;
				case 2: vfrom = "bottom"; break;
				default: vfrom = "top"; break;
			}

			labelFromV.Content = string.Format("(from page {0})", vfrom);
		}

		private void buttonColor_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();
			int color = 0;
			// Text that is not valid hex falls back to a color value of 0.
			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out color)) color = 0;
			// The text is the library's BBGGRR while the value passed to FromArgb is built with red and blue
			// swapped: 0x112233 becomes 0x332211. Alpha stays 0.
			cd.Color = System.Drawing.Color.FromArgb(((color & 255) << 16) | (color & 65280) | ((color & 16711680) >> 16));
			if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
			    // Keeps the low 24 bits to drop alpha, then swaps red and blue back so the text
			    // reads BBGGRR again.
			    color = cd.Color.ToArgb() & 16777215;
				textBoxColor.Text = string.Format("{0:X6}", ((color & 255) << 16) | (color & 65280) | ((color & 16711680) >> 16));
			}
		}

		private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight, null);
		}

		private void comboBoxHUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Keeps the two unit boxes in step: the second assignment sets the index already
			// selected, so SelectionChanged does not fire again and the exchange stops.
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
		}

		private void comboBoxVUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex;
		}

		public void WriteToForm(FuncReadStream stream)
		{
			// Reads in exactly the order ReadFromForm writes: string, bool, three ints, double,
			// int, double, bool, int, int; reordering one side misaligns every later read.
			textBoxImage.Text = stream.ReadString();
			if (stream.ReadBool())
				radioButtonRange2.IsChecked = true;
			else
				radioButtonRange1.IsChecked = true;

			comboBoxHAlign.SelectedIndex = stream.ReadInt();
			comboBoxVAlign.SelectedIndex = stream.ReadInt();
			comboBoxZOrder.SelectedIndex = stream.ReadInt();
			textBoxHOffset.Text = stream.ReadDouble().ToString();
			comboBoxHUnit.SelectedIndex = stream.ReadInt();
			textBoxVOffset.Text = stream.ReadDouble().ToString();
			// Only one unit is stored, so the vertical unit is copied from the horizontal one
			// instead of read.
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
			checkBoxColor.IsChecked = stream.ReadBool();
			// The stored color shows as uppercase hex padded to six digits, so 65280 becomes
			// "00FF00".
			textBoxColor.Text = string.Format("{0:X6}", stream.ReadInt());
			textBoxZoom.Text = stream.ReadInt().ToString();

			initNeeded = false;
		}

		public void ReadFromForm(FuncWriteStream stream)
		{
			int color;
			double offset;

			stream.WriteString(textBoxImage.Text);
			// Only radioButtonRange2 is stored; false restores radioButtonRange1 on reading.
			stream.WriteBool(radioButtonRange2.IsChecked == true);
			stream.WriteInt(comboBoxHAlign.SelectedIndex);
			stream.WriteInt(comboBoxVAlign.SelectedIndex);
			stream.WriteInt(comboBoxZOrder.SelectedIndex);
			if (!double.TryParse(textBoxHOffset.Text, out offset)) offset = 0;
			stream.WriteDouble(offset);
			stream.WriteInt(comboBoxHUnit.SelectedIndex);
			if (!double.TryParse(textBoxVOffset.Text, out offset)) offset = 0;
			stream.WriteDouble(offset);
			stream.WriteBool(checkBoxColor.IsChecked == true);
			// Parsed as hex, so "00FF00" is written as 65280; invalid text writes 0.
			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out color)) color = 0;
			stream.WriteInt(color);
			// The color variable is reused for zoom, which falls back to 100 when the text is not
			// an integer.
			if (!int.TryParse(textBoxZoom.Text, out color)) color = 100;
			stream.WriteInt(color);
		}

		public string GetCaption()
		{
			// Returns the path as typed even if the file is missing; only an empty path gets the
			// placeholder.
			return textBoxImage.Text.Length > 0 ? textBoxImage.Text : "<Invalid filename>";
		}

		private void checkBoxColor_Checked(object sender, RoutedEventArgs e)
		{
			UpdateControls();
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			// Setting DialogResult closes a window opened with ShowDialog and makes that call
			// return true.
			DialogResult = true;
		}
	}
}
