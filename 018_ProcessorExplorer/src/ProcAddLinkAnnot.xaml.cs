/*
 * Collects the settings for a hyperlink annotation over a page range and turns them into either
 * generated code or a direct call on a PDF processor handle. The form checks its text fields and
 * writes them to a function stream in a fixed order: from, to, left, left unit, right, top,
 * bottom, URL, border style, colour. The interpreter reads the same stream back in that order, so
 * a field must be added or moved in the writer and in every reader together. Only the left unit is
 * stored, so the four unit combo boxes are kept in step with each other.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace ProcessorExplorer
{
	/// <summary>
	/// Sample form for parameters of the program function.
	/// </summary>
	public partial class ProcAddLinkAnnot : FunctionForm
	{
		#region Predefined Constants

		/// <summary>
		/// Name which is displayed in the treeview in the main window
		/// and identifies the program function.
		/// </summary>
		public const string FunctionName = "Add Hyperlink Annotation";

		#endregion

		#region Private Fields

		/// <summary>
		/// Background captured at construction so that Highlight validation can undo the pink error
		/// colour.
		/// </summary>
		private Brush normalTextBoxBackground;

		#endregion

		#region Constructor

		/// <summary>
		/// Constructor, initializes the form.
		/// </summary>
		public ProcAddLinkAnnot()
		{
			InitializeComponent();
			// Read before any validation has run, so it holds the text box's own default brush
			// rather than pink.
			normalTextBoxBackground = textBoxLeft.Background;
			
			comboBoxLeftUnit.SelectedIndex = 0;
			comboBoxRightUnit.SelectedIndex = 0;
			comboBoxTopUnit.SelectedIndex = 0;
			comboBoxBottomUnit.SelectedIndex = 0;
			// Index 0 of the border style list maps to PRC_BORDERSTYLE_INVISIBLE in the
			// interpreter's tables.
			comboBoxBorderStyle.SelectedIndex = 0;
			// Brings the colour controls into line with the border style just set; with index 0
			// they start disabled.
			UpdateControls();
		}

		#endregion

		#region Helper Methods

		private void UpdateControls()
		{
			// Colour controls are enabled only for border styles other than index 0, the invisible
			// style.
			bool isEnabled = comboBoxBorderStyle.SelectedIndex > 0;
			labelColor1.IsEnabled = isEnabled;
			labelColor2.IsEnabled = isEnabled;
			textBoxColor.IsEnabled = isEnabled;
			buttonColor.IsEnabled = isEnabled;
		}

		/// <summary>
		/// True only for exactly six characters, each 0-9, A-F or a-f. For example "0645AD" passes,
		/// while "#0645A" fails on '#' and "645AD" fails on length.
		/// </summary>
		private bool ValidateColor(string s)
		{
			if (s.Length != 6)
				return false;

			foreach (char p in s)
				if ((p < '0' || p > '9') && (p < 'A' || p > 'F') && (p < 'a' || p > 'f'))
					return false;

			return true;
		}

		#endregion

		#region Validation Methods

		/// <summary>
		/// MessageBox mode stops at the first bad field and shows one message. Highlight mode
		/// checks every field and paints each one pink or back to normal. Any other mode only
		/// returns the combined result.
		/// </summary>
		public override bool ValidateControls(ValidationMode validationMode)
		{
			// Before the page is loaded, every check passes and no background is touched.
			if (!IsLoaded)
				return true;

			bool result = true;
			double d;
			int i;

			// double.TryParse uses the current culture, so the decimal separator follows the
			// user's settings.
			if (!double.TryParse(textBoxLeft.Text, out d))
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Left position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxLeft.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxLeft.Background = normalTextBoxBackground;

			if (!double.TryParse(textBoxRight.Text, out d))
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Right position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxRight.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxRight.Background = normalTextBoxBackground;

			if (!double.TryParse(textBoxTop.Text, out d))
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Top position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxTop.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxTop.Background = normalTextBoxBackground;
			
			if (!double.TryParse(textBoxBottom.Text, out d))
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Bottom position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxBottom.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxBottom.Background = normalTextBoxBackground;

			// Negative page numbers pass here; the interpreter reads them as the last page.
			if (!int.TryParse(textBoxFrom.Text, out i))
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Page from' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxFrom.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxFrom.Background = normalTextBoxBackground;

			if (!int.TryParse(textBoxTo.Text, out i))
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Page to' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxTo.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxTo.Background = normalTextBoxBackground;

			if (!ValidateColor(textBoxColor.Text))
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxColor.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxColor.Background = normalTextBoxBackground;

			// The only check on the URL is that it is not empty, which matches the interpreter's
			// Validate.
			if (textBoxURL.Text.Length == 0)
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'URL' must be a valid URL");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxURL.Background = Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxURL.Background = normalTextBoxBackground;

			return result;
		}
		#endregion

		#region Serialization Methods

		/// <summary>
		/// Unit index 1 is the one Run scales by 72 as inches. The bottom default of 1.25 therefore
		/// becomes 90 there.
		/// </summary>
		public override void ResetControls()
		{
			textBoxFrom.Text = "0";
			textBoxTo.Text = "0";
			textBoxLeft.Text = "1";
			comboBoxLeftUnit.SelectedIndex = 1;
			textBoxRight.Text = "2";
			comboBoxRightUnit.SelectedIndex = 1;
			textBoxTop.Text = "1";
			comboBoxTopUnit.SelectedIndex = 1;
			textBoxBottom.Text = "1.25";
			comboBoxBottomUnit.SelectedIndex = 1;
			textBoxURL.Text = "http://www.sample-site.example";
			comboBoxBorderStyle.SelectedIndex = 0;
			textBoxColor.Text = "0645AD";
		}

		/// <summary>
		/// The reads must follow WriteToStream's order exactly. A single unit index was stored, so
		/// the right, top and bottom boxes copy the left one.
		/// </summary>
		public override void ReadFromStream(FuncReadStream stream)
		{
			textBoxFrom.Text = stream.ReadInt().ToString();
			textBoxTo.Text = stream.ReadInt().ToString();
			textBoxLeft.Text = stream.ReadDouble().ToString();
			comboBoxLeftUnit.SelectedIndex = stream.ReadInt();
			textBoxRight.Text = stream.ReadDouble().ToString();
			comboBoxRightUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
			textBoxTop.Text = stream.ReadDouble().ToString();
			comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
			textBoxBottom.Text = stream.ReadDouble().ToString();
			comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
			textBoxURL.Text = stream.ReadString();
			comboBoxBorderStyle.SelectedIndex = stream.ReadInt();
			// X6 pads to at least six upper-case hex digits; for example 0x0645AD is shown as
			// "0645AD".
			textBoxColor.Text = string.Format("{0:X6}", stream.ReadInt());
		}

		/// <summary>
		/// Text that cannot be parsed is written as 0, so the stream always has the same fields in
		/// the same order even when the form is invalid.
		/// </summary>
		public override void WriteToStream(FuncWriteStream stream)
		{
			int i;
			double d;

			if (!int.TryParse(textBoxFrom.Text, out i))
				i = 0;
			stream.WriteInt(i);
			
			if (!int.TryParse(textBoxTo.Text, out i))
				i = 0;
			stream.WriteInt(i);
			
			if (!double.TryParse(textBoxLeft.Text, out d))
				d = 0;
			stream.WriteDouble(d);
			
			stream.WriteInt(comboBoxLeftUnit.SelectedIndex);
			
			if (!double.TryParse(textBoxRight.Text, out d))
				d = 0;
			stream.WriteDouble(d);
			
			if (!double.TryParse(textBoxTop.Text, out d))
				d = 0;
			stream.WriteDouble(d);
			
			if (!double.TryParse(textBoxBottom.Text, out d))
				d = 0;
			stream.WriteDouble(d);
			
			stream.WriteString(textBoxURL.Text);
			stream.WriteInt(comboBoxBorderStyle.SelectedIndex);

			// The colour text is parsed as plain hex without a prefix; text that cannot be parsed
			// is stored as 0.
			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, 
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
				i = 0;
			stream.WriteInt(i);
		}

		public override string GetFunctionName()
		{
			return FunctionName;
		}

		#endregion

		#region Interpreter Class

		/// <summary>
		/// The interpreter consumes the stream laid out by WriteToStream.
		/// </summary>
		public override IProgramInterpreter NewInterpreter()
		{
			return new AddLinkAnnotInterpreter();
		}

		#endregion

		#region Events

		/// <summary>
		/// Re-validates on every edit so that bad fields turn pink as the user types.
		/// </summary>
		private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight);
		}

		private void comboBoxUpdate_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			UpdateControls();
		}

		#endregion

		#region Attribute Unification

		/// <summary>
		/// One unit applies to all four coordinates, because only the left unit is serialised and
		/// Run scales all of them by it.
		/// </summary>
		private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxRightUnit.SelectedIndex =
				comboBoxTopUnit.SelectedIndex =
				comboBoxBottomUnit.SelectedIndex =
				comboBoxLeftUnit.SelectedIndex;
		}

		private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxLeftUnit.SelectedIndex =
				comboBoxTopUnit.SelectedIndex =
				comboBoxBottomUnit.SelectedIndex =
				comboBoxRightUnit.SelectedIndex;
		}

		private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxLeftUnit.SelectedIndex =
				comboBoxRightUnit.SelectedIndex =
				comboBoxBottomUnit.SelectedIndex =
				comboBoxTopUnit.SelectedIndex;
		}

		private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxLeftUnit.SelectedIndex =
				comboBoxRightUnit.SelectedIndex =
				comboBoxTopUnit.SelectedIndex =
				comboBoxBottomUnit.SelectedIndex;
		}

		#endregion

		#region Windows Methods

		/// <summary>
		/// Edits the colour with the Windows Forms colour dialog, converting between the text value
		/// and System.Drawing.Color.
		/// </summary>
		private void buttonColor_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
			int i;

			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber,
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
				i = 0;

			// Swaps the lowest and highest bytes of the text value. For example, "0645AD" becomes
			// 0xAD4506, which gives the dialog red AD, green 45 and blue 06.
			dlg.Color = System.Drawing.Color.FromArgb((i & 0xff) << 16 | i & 0xff00 | (i & 0xff0000) >> 16);
			if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Drops the alpha byte; the next line applies the same byte swap in reverse to
				// restore the text's layout.
				i = dlg.Color.ToArgb() & 0xffffff;
				textBoxColor.Text = string.Format("{0:X6}", (i & 0xff) << 16 | (i & 0xff00) | (i & 0xff0000) >> 16);
			}
		}

		#endregion
	}

	/// <summary>
	/// Each method here reads the form's stream from its start, in the order WriteToStream used.
	/// </summary>
	class AddLinkAnnotInterpreter : IProgramInterpreter
	{
		#region Validation

		/// <summary>
		/// Skips the page and coordinate fields and accepts the function only when the URL is
		/// non-empty; fields after the URL are not read. hardcodedFilenamesPresent is left
		/// unchanged.
		/// </summary>
		public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
		{
			stream.ReadInt();
			stream.ReadInt();
			stream.ReadDouble();
			stream.ReadInt();
			stream.ReadDouble();
			stream.ReadDouble();
			stream.ReadDouble();
			string url = stream.ReadString();
			return url.Length > 0;
		}


		#endregion

		#region Code Generation

		/// <summary>
		/// Emits an AddHyperlink call on "handle" with the values from the stream. A negative page
		/// number becomes the expression "pageCount - 1", and the coordinates are emitted in the
		/// order left, top, right, bottom.
		/// </summary>
		public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
		{
			// read stream

			int from = stream.ReadInt();
			int to = stream.ReadInt();
			double left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double right = stream.ReadDouble();
			double top = stream.ReadDouble();
			double bottom = stream.ReadDouble();
			string url = stream.ReadString();
			int borderStyle = stream.ReadInt();
			uint color = (uint)stream.ReadInt();

			// generate code

			if (from < 0 || to < 0)
			{
				// pageCountKnown is passed by reference so that the pageCount variable is declared
				// at most once across the generated program.
				if (!pageCountKnown)
				{
					code.DeclareAndAssign("int", "pageCount");
					code.Call("handle", "GetPageCount");
					code.End();
					pageCountKnown = true;
				}
			}

			// Indexed by the stored border style, so the order must stay the same as the enum
			// table in Run.
			string[] borderStyles = {
				"PRC_BORDERSTYLE_INVISIBLE",
				"PRC_BORDERSTYLE_SOLIDLINE_THIN",
				"PRC_BORDERSTYLE_SOLIDLINE_MEDIUM",
				"PRC_BORDERSTYLE_SOLIDLINE_THICK",
				"PRC_BORDERSTYLE_DASHLINE_THIN",
				"PRC_BORDERSTYLE_DASHLINE_MEDIUM",
				"PRC_BORDERSTYLE_DASHLINE_THICK",
				"PRC_BORDERSTYLE_UNDERLINE_THIN",
				"PRC_BORDERSTYLE_UNDERLINE_MEDIUM",
				"PRC_BORDERSTYLE_UNDERLINE_THICK"
			};

			code.Call("handle", "AddHyperlink");
			if (from < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(from);
			if (to < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(to);
			// All four coordinates are emitted with the single stored unit.
			code.ArgDimension(left, leftUnit);
			code.ArgDimension(top, leftUnit);
			code.ArgDimension(right, leftUnit);
			code.ArgDimension(bottom, leftUnit);
			code.ArgString(url);
			code.ArgEnum("prcAnnotBorderStyle", borderStyles[borderStyle]);
			code.ArgColor(color);
			code.End();

			// return generated code

			return code.ToString();
		}

		#endregion

		#region Run

		/// <summary>
		/// Applies the annotation directly through the handle, using the same stream layout as
		/// GenerateCode.
		/// </summary>
		public void Run(FuncReadStream stream, TORMENEX.easyPDF.PDFProcessor.PDFProcessorHandle handle)
		{
			// read stream
			int from = stream.ReadInt();
			int to = stream.ReadInt();
			double left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double right = stream.ReadDouble();
			double top = stream.ReadDouble();
			double bottom = stream.ReadDouble();
			string url = stream.ReadString();
			int borderStyle = stream.ReadInt();
			uint color = (uint)stream.ReadInt();

			// a negative page number means the last page
			if (from < 0)
				from = handle.GetPageCount() - 1;
			// A negative page number means the last page; GetPageCount is called once for each
			// negative bound.
			if (to < 0)
				to = handle.GetPageCount() - 1;

			// correct units

			if (leftUnit == 1)  // inch
			{
				// Unit 1 scales by 72; for example, the defaults of left 1 and bottom 1.25 become
				// 72 and 90.
				left *= 72.0;
				right *= 72.0;
				top *= 72.0;
				bottom *= 72.0;
			}
			else if (leftUnit == 2) // centimeter
			{
				// Unit 2 scales by this factor; any other unit index leaves the values unchanged.
				left *= 2.834645669291339;
				right *= 2.834645669291339;
				top *= 2.834645669291339;
				bottom *= 2.834645669291339;
			}

			// add hyperlink
			TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle[] borderStyles = {
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_INVISIBLE,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_SOLIDLINE_THIN,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_SOLIDLINE_MEDIUM,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_SOLIDLINE_THICK,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_DASHLINE_THIN,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_DASHLINE_MEDIUM,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_DASHLINE_THICK,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_UNDERLINE_THIN,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_UNDERLINE_MEDIUM,
				TORMENEX.easyPDF.PDFProcessor.prcAnnotBorderStyle.PRC_BORDERSTYLE_UNDERLINE_THICK,
			};

			// The argument order here is left, top, right, bottom, not the order in which the
			// values were stored in the stream.
			handle.AddHyperlink(from, to, left, top, right, bottom, url, borderStyles[borderStyle], color);
		}

		#endregion
	}
}
