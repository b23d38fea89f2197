/*
 * Provides a form for setting up one note annotation step, and an interpreter that turns its saved
 * settings into generated source code or a direct AddNote call on a PDF processor handle. The form
 * validates its text boxes, writes its fields to a function stream in a fixed order and reads them
 * back. GenerateCode and Run read that same sequence, so adding or moving a field means changing
 * WriteToStream, ReadFromStream, GenerateCode and Run together. A negative page number stands for
 * the last page.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ProcessorExplorer
{
	/// <summary>
	/// Interaction logic for ProcAddNoteAnnot.xaml
	/// </summary>
	public partial class ProcAddNoteAnnot : FunctionForm
	{
		public const string FunctionName = "Add Note Annotation";

		/// <summary>
		/// Background of textBoxLeft as loaded; ValidateControls uses it to restore all five
		/// validated boxes, so they are assumed to share this background.
		/// </summary>
		private Brush normalTextBoxBackground;

		public ProcAddNoteAnnot()
		{
			InitializeComponent();
			normalTextBoxBackground = textBoxLeft.Background;
			comboBoxLeftUnit.SelectedIndex = 0;
			comboBoxTopUnit.SelectedIndex = 0;
			comboBoxIcon.SelectedIndex = 0;
			UpdateControls();
		}

		private void UpdateControls()
		{
		}

		/// <summary>
		/// Accepts exactly six characters, each 0-9, A-F or a-f: "00ffFF" passes, while "0x00FF"
		/// fails on the 'x'.
		/// </summary>
		bool ValidateColor(string s)
		{
			if (s.Length != 6)
				return false;
			foreach (char c in s)
			{
				if (((c < '0') || (c > '9')) &&
					((c < 'A') || (c > 'F')) &&
					((c < 'a') || (c > 'f')))
					return false;
			}
			return true;
		}

		/// <summary>
		/// MessageBox mode stops at the first bad field and shows its message. Highlight mode
		/// checks every field, painting bad ones pink and restoring the saved brush on good ones.
		/// Any other mode only computes the result.
		/// </summary>
		public override bool ValidateControls(ValidationMode validationMode)
		{
			// Until the control is loaded nothing is checked and the form counts as valid.
			if (!IsLoaded)
				return true;
			bool result = true;
			double d;
			int i;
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
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxLeft.Background = normalTextBoxBackground;
			}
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
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxTop.Background = normalTextBoxBackground;
			}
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
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxFrom.Background = normalTextBoxBackground;
			}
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
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxTo.Background = normalTextBoxBackground;
			}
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
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBoxColor.Background = normalTextBoxBackground;
			}
			return result;
		}

		public override void ResetControls()
		{
			// The constructor selects unit index 0, but a reset selects index 1 for both units.
			textBoxFrom.Text = "0";
			textBoxTo.Text = "0";
			textBoxLeft.Text = "1";
			comboBoxLeftUnit.SelectedIndex = 1;
			textBoxTop.Text = "1";
			comboBoxTopUnit.SelectedIndex = 1;
			textBoxColor.Text = "00FFFF";
			comboBoxIcon.SelectedIndex = 0;
			checkBoxOpened.IsChecked = false;
			textBoxText.Text = "";
			textBoxSubject.Text = "";
			textBoxAuthor.Text = "";
		}

		/// <summary>
		/// Reads fields in the order WriteToStream writes them. Only one unit index is stored, so
		/// the top unit copies the left one.
		/// </summary>
		public override void ReadFromStream(FuncReadStream stream)
		{
			textBoxFrom.Text = stream.ReadInt().ToString();
			textBoxTo.Text = stream.ReadInt().ToString();
			textBoxLeft.Text = stream.ReadDouble().ToString();
			comboBoxLeftUnit.SelectedIndex = stream.ReadInt();
			textBoxTop.Text = stream.ReadDouble().ToString();
			comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
			// Pads the color to six hex digits, so 0xFFFF becomes "00FFFF" and passes
			// ValidateColor.
			textBoxColor.Text = String.Format("{0:X6}", stream.ReadInt());
			comboBoxIcon.SelectedIndex = stream.ReadInt();
			checkBoxOpened.IsChecked = stream.ReadBool();
			textBoxText.Text = stream.ReadString();
			textBoxSubject.Text = stream.ReadString();
			textBoxAuthor.Text = stream.ReadString();
		}

		/// <summary>
		/// Text that does not parse is written as 0, so the stream always holds a full record even
		/// when validation was skipped.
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
				d = 0.0;
			stream.WriteDouble(d);
			stream.WriteInt(comboBoxLeftUnit.SelectedIndex);
			if (!double.TryParse(textBoxTop.Text, out d))
				d = 0.0;
			stream.WriteDouble(d);
			// Parses the six hex digits as one integer: "00FFFF" gives 0x00FFFF.
			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, 
					System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
				i = 0;
			stream.WriteInt(i);
			stream.WriteInt(comboBoxIcon.SelectedIndex);
			stream.WriteBool(checkBoxOpened.IsChecked == true);
			stream.WriteString(textBoxText.Text);
			stream.WriteString(textBoxSubject.Text);
			stream.WriteString(textBoxAuthor.Text);
		}

		public override string GetFunctionName()
		{
			return FunctionName;
		}

		public override IProgramInterpreter NewInterpreter()
		{
			return new AddNoteAnnotInterpreter();
		}

		/// <summary>
		/// Shared TextChanged handler, so every edit repaints the validated boxes.
		/// </summary>
		private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight);
		}

		/// <summary>
		/// Keeps both unit boxes on the same unit. Setting the other box fires its handler, which
		/// assigns the index it already has, so no further SelectionChanged follows.
		/// </summary>
		private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
		}

		private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
		}

		private void buttonColor_Click(object sender, RoutedEventArgs e)
		{
			var colorDiag = new System.Windows.Forms.ColorDialog();
			int i;
			if (!int.TryParse(textBoxColor.Text,
				System.Globalization.NumberStyles.HexNumber,
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
				i = 0;
			// Swaps the low and high bytes of the text value before building the dialog color. For
			// "00FFFF", i is 0x00FFFF and the swapped value is 0xFFFF00, so the dialog opens with
			// red FF, green FF and blue 00.
			colorDiag.Color = System.Drawing.Color.FromArgb(((i & 0xff) << 16) | (i & 0xff00) | ((i & 0xff0000) >> 16));
			if (colorDiag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				// Keeps only the RGB bytes, then swaps them back so the text uses the same byte
				// order it was read with.
				i = colorDiag.Color.ToArgb() & 0xffffff;
				textBoxColor.Text = String.Format("{0:X6}", ((i & 0xff) << 16) | (i & 0xff00) | ((i & 0xff0000) >> 16));
			}
		}
	}

	class AddNoteAnnotInterpreter : IProgramInterpreter
	{
		/// <summary>
		/// Checks nothing and consumes nothing from the stream.
		/// </summary>
		public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
		{
			return true;
		}

		/// <summary>
		/// Emits one AddNote call. pageCountKnown is shared across steps, so the pageCount
		/// declaration is emitted only by the first step that needs it.
		/// </summary>
		public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
		{
			int pageFrom = stream.ReadInt();
			int pageTo = stream.ReadInt();
			double left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double top = stream.ReadDouble();
			uint color = (uint) stream.ReadInt();
			int icon = stream.ReadInt();
			bool initiallyOpened = stream.ReadBool();
			string text = stream.ReadString();
			string subject = stream.ReadString();
			string author = stream.ReadString();

			// A pageCount variable is needed only when one of the page numbers is negative.
			if ((pageFrom < 0) || (pageTo < 0))
			{
				if (!pageCountKnown)
				{
					code.DeclareAndAssign("int", "pageCount");
					code.Call("handle", "GetPageCount");
					code.End();
					pageCountKnown = true;
				}
			}

			// An icon index selects one of these seven names. The order must match Run's list and
			// the icon combo box.
			string[] iconList = new string[] { "PRC_NOTEICON_COMMENT", "PRC_NOTEICON_HELP", "PRC_NOTEICON_INSERT",
					"PRC_NOTEICON_KEY", "PRC_NOTEICON_NEWPARAGRAPH", "PRC_NOTEICON_NOTE", "PRC_NOTEICON_PARAGRAPH" };
			code.Call("handle", "AddNote");
			if (pageFrom < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(pageFrom);
			if (pageTo < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(pageTo);
			// The unit index is passed through to the generator, and the top value uses the left
			// unit.
			code.ArgDimension(left, leftUnit);
			code.ArgDimension(top, leftUnit);
			// AddNote takes author before subject, the reverse of their order in the stream.
			code.ArgString(text);
			code.ArgString(author);
			code.ArgString(subject);
			code.ArgEnum("prcNoteIcon", iconList[icon]);
			code.ArgColor(color);
			code.ArgBool(initiallyOpened);
			code.End();
			return code.ToString();
		}

		public void Run(FuncReadStream stream, TORMENEX.easyPDF.PDFProcessor.PDFProcessorHandle handle)
		{
			int pageFrom = stream.ReadInt();
			int pageTo = stream.ReadInt();
			double left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double top = stream.ReadDouble();
			uint color = (uint)stream.ReadInt();
			int icon = stream.ReadInt();
			bool initiallyOpened = stream.ReadBool();
			string text = stream.ReadString();
			string subject = stream.ReadString();
			string author = stream.ReadString();

			// A negative page number becomes the last page: with 10 pages, -1 becomes 9.
			if (pageFrom < 0)
				pageFrom = handle.GetPageCount() - 1;
			if (pageTo < 0)
				pageTo = handle.GetPageCount() - 1;

			// Converts to points. Unit 1 multiplies by 72 per inch, so 1 becomes 72. Unit 2
			// multiplies by 72/25.4, so 1 becomes about 2.83. Any other unit leaves the values
			// unchanged.
			if (leftUnit == 1)
			{
				left *= 72.0;
				top *= 72.0;
			}
			else if (leftUnit == 2)
			{
				left *= 72.0 / 25.4;
				top *= 72.0 / 25.4;
			}
			TORMENEX.easyPDF.PDFProcessor.prcNoteIcon[] iconList = new TORMENEX.easyPDF.PDFProcessor.prcNoteIcon[]
			{
				TORMENEX.easyPDF.PDFProcessor.prcNoteIcon.prcNoteIconComment,
				TORMENEX.easyPDF.PDFProcessor.prcNoteIcon.prcNoteIconHelp,
				TORMENEX.easyPDF.PDFProcessor.prcNoteIcon.prcNoteIconInsert,
				TORMENEX.easyPDF.PDFProcessor.prcNoteIcon.prcNoteIconKey,
				TORMENEX.easyPDF.PDFProcessor.prcNoteIcon.prcNoteIconNewParagraph,
				TORMENEX.easyPDF.PDFProcessor.prcNoteIcon.prcNoteIconNote,
				TORMENEX.easyPDF.PDFProcessor.prcNoteIcon.prcNoteIconParagraph
			};
			// The color goes to the processor as the byte-swapped integer that was stored in the
			// stream.
			handle.AddNote(pageFrom, pageTo, left, top, text, author, subject, iconList[icon], color, initiallyOpened);
		}
	}
}
