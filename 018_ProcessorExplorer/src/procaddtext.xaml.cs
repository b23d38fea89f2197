using System.Windows;
using System.Windows.Controls;      // for ComboBox
using System.Windows.Media;         // for Brushes
using System.Globalization;         // for NumberStyles
using TORMENEX.easyPDF.PDFProcessor;     // for text adding via TORMENEX.easyPDF.PDFProcessor

namespace ProcessorExplorer {
	/// <summary>
	/// This is a procedure which supports adding text of a common TrueType font type
    /// to a single page or a range of pages of a PDF document.
	/// </summary>
	public partial class ProcAddText : FunctionForm
    {
        public const string FunctionName = "Add Text Content";

		Brush normalTextBoxBackground;

		/// <summary>
		/// This class takes care of its own GUI initialization.
		/// </summary>
        public ProcAddText() {
			InitializeComponent();
			normalTextBoxBackground = textBoxFrom.Background;

			comboBoxHUnit.SelectedIndex = 0;
			comboBoxVUnit.SelectedIndex = 0;

			// Index 1 selects Subset embedding.
			comboBoxEmbed.SelectedIndex = 1;

			UpdateControls();
        }

		/// <summary>
		/// Set up controls according to current settings; in this case, this is pretty simple.
		/// </summary>
		private void UpdateControls() {
			//nothing here
		}

		/// <summary>
		/// This function returns true if the parameter is a valid HTML-style 
		/// color identifier, else returns false.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		private bool ValidateColor(string s) {
			// The colour must be exactly six hex digits, in either letter case, with no '#'
			// prefix.
			if (s.Length != 6) return false;
			foreach (char c in s) {
				if ((c < '0' || c > '9') && 
					(c < 'A' || c > 'F') && 
					(c < 'a' || c > 'f')) return false;
			}
			return true;
		}

		/// <summary>
		/// Validate the user's input for obvious errors.
		/// </summary>
		/// <param name="validationMode"> The caller may wish to be notified of problems with a message box, or with
		/// via highlighted background colors, or without any notification at all.</param>
		/// <returns></returns>
		public override bool ValidateControls(ValidationMode validationMode) 
        {
			// Before the form is loaded, input is not checked and is reported as valid.
			if (!IsLoaded) return true;

			double doubleValue;
			int intValue;

			bool ok = true;

			if (!int.TryParse(textBoxFrom.Text, out intValue)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					MessageBox.Show("'Page from' must be an integer number");
					// In MessageBox mode only the first problem is shown, so the method returns at
					// once. In Highlight mode every field is marked before the result is returned.
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					textBoxFrom.Background = Brushes.Pink;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				textBoxFrom.Background = normalTextBoxBackground;
			}

			if (!int.TryParse(textBoxTo.Text, out intValue)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					MessageBox.Show("'Page to' must be an integer number");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					textBoxTo.Background = Brushes.Pink;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				textBoxTo.Background = normalTextBoxBackground;
			}

			if (!double.TryParse(textBoxLeft.Text, out doubleValue)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					MessageBox.Show("'Horizontal position' must be a number");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					textBoxLeft.Background = Brushes.Pink;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				textBoxLeft.Background = normalTextBoxBackground;
			}

			if (!double.TryParse(textBoxTop.Text, out doubleValue)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					MessageBox.Show("'Vertical position' must be a number");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					textBoxTop.Background = Brushes.Pink;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				textBoxTop.Background = normalTextBoxBackground;
			}

			if (!double.TryParse(comboBoxSize.Text, out doubleValue)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					MessageBox.Show("'Font size' must be a number");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					// The editable size box is flagged with a separate marker label, not with a
					// background colour.
					validationSize.Visibility = Visibility.Visible;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				validationSize.Visibility = Visibility.Collapsed;
			}

			if (!ValidateColor(textBoxColor.Text)) {
				ok = false;
				if (validationMode == ValidationMode.MessageBox) {
					MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
					return false;
				} else if (validationMode == ValidationMode.Highlight) {
					textBoxColor.Background = Brushes.Pink;
				}
			} else if (validationMode == ValidationMode.Highlight) {
				textBoxColor.Background = normalTextBoxBackground;
			}

			return ok;
        }

		/// <summary>
		/// Populate GUI fields with default values.
		/// </summary>
		public override void ResetControls(){
			textBoxText.Text = "Hello, World!";

			// Page number 0 is the first page. The negative value -1 selects the last page.
			textBoxFrom.Text = "0";
			textBoxTo.Text = "0";

			textBoxLeft.Text = "1";

			comboBoxHUnit.SelectedIndex = 1;

			textBoxTop.Text = "1";

			comboBoxVUnit.SelectedIndex = 1;

			comboBoxFont.Text = "Arial";
			comboBoxSize.Text = "11";
			comboBoxEmbed.SelectedIndex = 1;

			textBoxColor.Text = "000000";
		}

        public override void ReadFromStream(FuncReadStream stream)
        {
			textBoxText.Text = stream.ReadString();
            
			textBoxFrom.Text = stream.ReadInt().ToString();
			textBoxTo.Text = stream.ReadInt().ToString();
            
			textBoxLeft.Text = stream.ReadDouble().ToString();
			comboBoxHUnit.SelectedIndex = stream.ReadInt();

			textBoxTop.Text = stream.ReadDouble().ToString();
			// The vertical unit is not stored, so it is copied from the horizontal unit just read.
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;

			comboBoxFont.Text = stream.ReadString();
			comboBoxSize.Text = stream.ReadDouble().ToString();
			comboBoxEmbed.SelectedIndex = stream.ReadInt();

			// The colour is stored as an integer and is shown again as six upper-case hex digits.
			// For example, 255 becomes "0000FF".
			textBoxColor.Text = string.Format("{0:X6}", stream.ReadInt());
        }
        /// <summary>
        /// The field order written here is the stored format and must match ReadFromStream,
        /// GenerateCode and Run. The vertical unit is not stored, because it always equals the
        /// horizontal unit.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
			double doubleValue;
			int intValue;

			stream.WriteString(textBoxText.Text);

			// Fields that do not parse are stored as 0, so a saved step can always be read back.
			if (!int.TryParse(textBoxFrom.Text, out intValue)) {
				intValue = 0;
			}
			stream.WriteInt(intValue);

			if (!int.TryParse(textBoxTo.Text, out intValue)) {
				intValue = 0;
			}
			stream.WriteInt(intValue);

			if (!double.TryParse(textBoxLeft.Text, out doubleValue)) {
				doubleValue = 0;
			}
			stream.WriteDouble(doubleValue);
			stream.WriteInt(comboBoxHUnit.SelectedIndex);

			if (!double.TryParse(textBoxTop.Text, out doubleValue)) {
				doubleValue = 0;
			}
			stream.WriteDouble(doubleValue);

			stream.WriteString(comboBoxFont.Text);

			if (!double.TryParse(comboBoxSize.Text, out doubleValue)) {
				// A size that does not parse falls back to 11, which is the same as the default in
				// ResetControls.
				doubleValue = 11;
			}
			stream.WriteDouble(doubleValue);
			stream.WriteInt(comboBoxEmbed.SelectedIndex);

			// This parses the BBGGRR text as one hex integer, so "FF0000" is stored as 0xFF0000.
			if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture.NumberFormat, out intValue)) {
				intValue = 0;
			}
			stream.WriteInt(intValue);
        }

        public override string GetFunctionName() 
        {
            return FunctionName;
        }
        public override IProgramInterpreter NewInterpreter()
        {
            return new AddTextInterpreter();
        }

		// Event handlers

		private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e) {
			ValidateControls (ValidationMode.Highlight);
		}

		private void comboBoxHUnit_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// The two unit boxes mirror each other. Setting the same index again raises no further
			// SelectionChanged, so the pair does not loop.
			comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
		}

		private void comboBoxVUnit_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex;
		}

		private void buttonColor_Click(object sender, RoutedEventArgs e) {
			System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();

			int intValue;
			if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture.NumberFormat, out intValue)) {
				intValue = 0;
			}
			// The text holds BBGGRR, and this swaps the low and high bytes before building the
			// dialog colour. For example, "1A2B3C" becomes 0x3C2B1A. A text that does not parse
			// falls back to 0, which is black.
			cd.Color = System.Drawing.Color.FromArgb(
				((intValue & 0x000000FF) << 16) | (intValue & 0x0000FF00) | ((intValue & 0x00FF0000) >> 16));
			if (cd.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
				// The mask drops the alpha byte that ToArgb returns, so six hex digits are enough.
				intValue = cd.Color.ToArgb() & 0x00FFFFFF;
				// This is the same byte swap as above, so reopening the dialog and pressing OK
				// gives back the same text.
				textBoxColor.Text = string.Format("{0:X6}",
					((intValue & 0x000000FF) << 16) | (intValue & 0x0000FF00) | ((intValue & 0x00FF0000) >> 16));
			}
		}
    }

    class AddTextInterpreter : IProgramInterpreter
    {
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;    // nothing to do
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
			string text = stream.ReadString();

			int from = stream.ReadInt();
			int to = stream.ReadInt();

			double x = stream.ReadDouble();
			int hUnit = stream.ReadInt();

			double y = stream.ReadDouble();
			int vUnit = hUnit;

			string font = stream.ReadString();
			double size = stream.ReadDouble();
			int embedding = stream.ReadInt();
			// The stored integer is passed as 0x00BBGGRR to the library call.
			uint color = (uint)stream.ReadInt();

			// A negative page number means the last page. The pageCount variable is declared only
			// once per generated script, and the shared ref flag records that it already exists.
			if (from < 0 || to < 0) {
				if (!pageCountKnown) {
					code.DeclareAndAssign("int", "pageCount");
					code.Call("handle", "GetPageCount");
					code.End();
					pageCountKnown = true;
				}
			}

			code.Call("handle", "AddTrueTypePDFText");
			if (from < 0) {
				code.ArgVariable("pageCount - 1");
			} else {
				code.ArgInt(from);
			}
			if (to < 0) {
				code.ArgVariable("pageCount - 1");
			} else {
				code.ArgInt(to);
			}
			// The value is divided by 72 here and passed with its unit. Run instead converts the
			// value to points first and then divides by 72, so the library receives inches. For
			// example, 25.4 mm becomes 72 pt, which becomes 1.
			code.ArgDimension(x / 72, hUnit);
			code.ArgDimension(y / 72, vUnit);
			code.ArgString(text);
			code.ArgString(font);
			code.ArgDouble(size);
            
			string[] embeddingTxt = { "PRC_FONT_EMBED_NONE", "PRC_FONT_EMBED_SUBSET", "PRC_FONT_EMBED_FULLSET" };
			// The embedding index must be 0 to 2, in the same order as the items of comboBoxEmbed.
			code.ArgEnum("prcFontEmbedding", embeddingTxt[embedding]);
			code.ArgColor(color);
			code.End();
            
			return code.ToString ();
        }

        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
			string text = stream.ReadString();

			int from = stream.ReadInt();
			int to = stream.ReadInt();

			double x = stream.ReadDouble();
			int hUnit = stream.ReadInt();

			double y = stream.ReadDouble();
			int vUnit = hUnit;

			string font = stream.ReadString();
			double size = stream.ReadDouble();
			int embedding = stream.ReadInt();
			uint color = (uint)stream.ReadInt();

			// GetPageCount is called only when a negative page number needs it.
			if (from < 0) {
				from = handle.GetPageCount() - 1;
			}
			if (to < 0) {
				to = handle.GetPageCount() - 1;
			}

			// Unit index 0 is points and stays unchanged. Index 1 is inches, and index 2 is
			// millimetres at 72/25.4 points each.
			if (hUnit == 1) {
				x *= 72;
			} else if (hUnit == 2) {
				x *= (72d / 25.4d);
			}

			if (vUnit == 1) {
				y *= 72;
			} else if (vUnit == 2) {
				y *= (72d / 25.4d);
			}

			// This array follows the same order as comboBoxEmbed and embeddingTxt.
			prcFontEmbedding[] embeddingValues = {prcFontEmbedding.prcFontEmbedNone, prcFontEmbedding.prcFontEmbedSubset, prcFontEmbedding.prcFontEmbedFullset};

			// call the actual procedure being scripted & explored.

			handle.AddTrueTypePDFText(from, to, x/72, y/72, text, font, size, embeddingValues[embedding], color);
		}
    }
}
