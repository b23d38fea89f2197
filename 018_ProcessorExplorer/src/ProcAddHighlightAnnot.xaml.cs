using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ProcessorExplorer
{
	/// <summary>
	/// Interaction logic for ProcAddHighlightAnnot.xaml
	/// </summary>
	public partial class ProcAddHighlightAnnot : FunctionForm
	{
		public const string FunctionName = "Add Highlight Annotation";

		private Brush normalTextBoxBackground;

		public ProcAddHighlightAnnot()
		{
			InitializeComponent();
			normalTextBoxBackground = textBoxLeft.Background;
			comboBoxLeftUnit.SelectedIndex = 0;
			UpdateControls();
		}

		private void UpdateControls()
		{
		}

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

		bool ValidateField(bool valid, TextBox textBox, string message, ValidationMode validationMode, ref bool result)
		{
			if (!valid)
			{
				result = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show(message);
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBox.Background = Brushes.Pink;
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					textBox.Background = normalTextBoxBackground;
			}
			return true;
		}

		public override bool ValidateControls(ValidationMode validationMode)
		{
			if (!IsLoaded)
				return true;
			bool result = true;
			double d;
			int i;
			// In MessageBox mode only the first failing field is reported. In Highlight mode every
			// field is checked and coloured.
			if (!ValidateField(int.TryParse(textBoxFrom.Text, out i), textBoxFrom, "'Page from' must be an integer number", validationMode, ref result) ||
				!ValidateField(int.TryParse(textBoxTo.Text, out i), textBoxTo, "'Page to' must be an integer number", validationMode, ref result) ||
				!ValidateField(double.TryParse(textBoxLeft.Text, out d), textBoxLeft, "'Left position' must be a number", validationMode, ref result) ||
				!ValidateField(double.TryParse(textBoxTop.Text, out d), textBoxTop, "'Top position' must be a number", validationMode, ref result) ||
				!ValidateField(double.TryParse(textBoxRight.Text, out d), textBoxRight, "'Right position' must be a number", validationMode, ref result) ||
				!ValidateField(double.TryParse(textBoxBottom.Text, out d), textBoxBottom, "'Bottom position' must be a number", validationMode, ref result) ||
				!ValidateField(ValidateColor(textBoxColor.Text), textBoxColor, "'Color' must contain exactly 6 hexadecimal digits", validationMode, ref result))
				return false;
			return result;
		}

		public override void ResetControls()
		{
			// A page value of 0 is the first page, and negative values mean the last page.
			textBoxFrom.Text = "0";
			textBoxTo.Text = "0";
			textBoxLeft.Text = "1";
			textBoxTop.Text = "1";
			textBoxRight.Text = "3";
			textBoxBottom.Text = "1.5";
			comboBoxLeftUnit.SelectedIndex = 1;
			textBoxColor.Text = "00FFFF";
			textBoxText.Text = "";
			textBoxSubject.Text = "";
			textBoxAuthor.Text = "";
		}

		public override void ReadFromStream(FuncReadStream stream)
		{
			// The fields are read in the order WriteToStream writes them.
			textBoxFrom.Text = stream.ReadInt().ToString();
			textBoxTo.Text = stream.ReadInt().ToString();
			textBoxLeft.Text = stream.ReadDouble().ToString();
			// Only one unit is stored; the other unit boxes follow the left one.
			comboBoxLeftUnit.SelectedIndex = stream.ReadInt();
			textBoxTop.Text = stream.ReadDouble().ToString();
			textBoxRight.Text = stream.ReadDouble().ToString();
			textBoxBottom.Text = stream.ReadDouble().ToString();
			textBoxColor.Text = String.Format("{0:X6}", stream.ReadInt());
			textBoxText.Text = stream.ReadString();
			textBoxSubject.Text = stream.ReadString();
			textBoxAuthor.Text = stream.ReadString();
		}

		public override void WriteToStream(FuncWriteStream stream)
		{
			int i;
			double d;
			// Text that does not parse is stored as 0 so the stream layout stays fixed.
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
			if (!double.TryParse(textBoxRight.Text, out d))
				d = 0.0;
			stream.WriteDouble(d);
			if (!double.TryParse(textBoxBottom.Text, out d))
				d = 0.0;
			stream.WriteDouble(d);
			if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber,
					System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
				i = 0;
			stream.WriteInt(i);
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
			return new AddHighlightAnnotInterpreter();
		}

		private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight);
		}

		private void comboBoxUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The four unit boxes are kept in step. Setting the same index again raises no further
			// SelectionChanged, so they do not loop.
			int index = ((ComboBox)sender).SelectedIndex;
			comboBoxLeftUnit.SelectedIndex = index;
			comboBoxTopUnit.SelectedIndex = index;
			comboBoxRightUnit.SelectedIndex = index;
			comboBoxBottomUnit.SelectedIndex = index;
		}

		private void buttonColor_Click(object sender, RoutedEventArgs e)
		{
			var colorDiag = new System.Windows.Forms.ColorDialog();
			int i;
			if (!int.TryParse(textBoxColor.Text,
				System.Globalization.NumberStyles.HexNumber,
				System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
				i = 0;
			// The text holds the colour with red in the low byte; the dialog wants it the other
			// way round, so the bytes are swapped in and out.
			colorDiag.Color = System.Drawing.Color.FromArgb(((i & 0xff) << 16) | (i & 0xff00) | ((i & 0xff0000) >> 16));
			if (colorDiag.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				i = colorDiag.Color.ToArgb() & 0xffffff;
				textBoxColor.Text = String.Format("{0:X6}", ((i & 0xff) << 16) | (i & 0xff00) | ((i & 0xff0000) >> 16));
			}
		}
	}

	class AddHighlightAnnotInterpreter : IProgramInterpreter
	{
		public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
		{
			return true;
		}

		public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
		{
			// The read order must match WriteToStream field for field.
			int pageFrom = stream.ReadInt();
			int pageTo = stream.ReadInt();
			double left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double top = stream.ReadDouble();
			double right = stream.ReadDouble();
			double bottom = stream.ReadDouble();
			uint color = (uint)stream.ReadInt();
			string text = stream.ReadString();
			string subject = stream.ReadString();
			string author = stream.ReadString();

			// A negative page number stands for the last page; pageCount is declared once per
			// generated program.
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

			code.Call("handle", "AddHighlight");
			if (pageFrom < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(pageFrom);
			if (pageTo < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(pageTo);
			code.ArgDimension(left, leftUnit);
			code.ArgDimension(top, leftUnit);
			code.ArgDimension(right, leftUnit);
			code.ArgDimension(bottom, leftUnit);
			code.ArgString(text);
			code.ArgString(author);
			code.ArgString(subject);
			code.ArgColor(color);
			code.End();
			return code.ToString();
		}

		public void Run(FuncReadStream stream, TORMENEX.easyPDF.PDFProcessor.PDFProcessorHandle handle)
		{
			// The read order is the same as in GenerateCode and WriteToStream.
			int pageFrom = stream.ReadInt();
			int pageTo = stream.ReadInt();
			double left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double top = stream.ReadDouble();
			double right = stream.ReadDouble();
			double bottom = stream.ReadDouble();
			uint color = (uint)stream.ReadInt();
			string text = stream.ReadString();
			string subject = stream.ReadString();
			string author = stream.ReadString();

			if (pageFrom < 0)
				pageFrom = handle.GetPageCount() - 1;
			if (pageTo < 0)
				pageTo = handle.GetPageCount() - 1;

			// Inches and millimetres are converted to points; any other unit is taken as points.
			double scale = 1.0;
			if (leftUnit == (int)Unit.Inch)
				scale = 72.0;
			else if (leftUnit == (int)Unit.Millimeter)
				scale = 72.0 / 25.4;
			handle.AddHighlight(pageFrom, pageTo, left * scale, top * scale, right * scale, bottom * scale, text, author, subject, color);
		}
	}
}
