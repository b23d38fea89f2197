/*
 * A page for setting up the "Stamp PDF on PDF" step. The user picks a stamp file, password, stamp
 * and destination page numbers, a left/top position with a unit, a zoom percentage and a
 * white-fill flag. The form checks these fields and saves them to a stream in a fixed order.
 * StampPDFonPDFInterpreter reads them back in that same order, either to emit source code through
 * ICodeGenerator or to call StampPDFonPDF on a PDFProcessorHandle. FunctionForm supplies the
 * virtual contract that each function page must override.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Reflection;
using Microsoft.Win32;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
	/// <summary>
	/// Base page for function editors. Every member throws at call time, so a subclass that forgets
	/// an override fails only when that member is used.
	/// </summary>
	public class FunctionForm : Page, IFuncStreamable
	{
		//
		// The functions below must be overridden
		//

		// Check the controls and report problematic ones in the given MessageBox mode or
		// highlight them if requested
		// Return true if all controls are OK to proceed with code generation

		public virtual bool ValidateControls(ValidationMode validationMode)
		{
			throw new Exception("Abstract function");
		}

		// Set controls to default values

		public virtual void ResetControls()
		{
			throw new Exception("Abstract function");
		}

		// Read controls from stream

		public virtual void ReadFromStream(FuncReadStream stream)
		{
			throw new Exception("Abstract function");
		}

		// Write controls to stream

		public virtual void WriteToStream(FuncWriteStream stream)
		{
			throw new Exception("Abstract function");
		}

		// Return the name of the function

		public virtual string GetFunctionName()
		{
			throw new Exception("Abstract function");
		}

		// Return a new interpreter

		public virtual IProgramInterpreter NewInterpreter()
		{
			throw new Exception("Abstract function");
		}

	};

	public partial class ProcStampPDFonPDF : FunctionForm
	{
		// The name of the function
		public const String FunctionName = "Stamp PDF on PDF";

		// Normal text box background
		Brush normalTextBoxBackground;

		public ProcStampPDFonPDF()
		{
			InitializeComponent();

			// Captured before any highlighting runs, so fields that become valid again can get
			// their original background back.
			normalTextBoxBackground = textBoxStamp.Background;

			// Both unit combos start on the same index; the handlers below mirror each change, so
			// one index describes both coordinates.
			comboBoxLeftUnit.SelectedIndex = 0;
			comboBoxTopUnit.SelectedIndex = 0;

			UpdateControls();
		}

		// Location unit changed

		private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Keep these in sync
			comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
		}

		/// <summary>
		/// Setting an index the combo already holds raises no further change, so the two mirror
		/// handlers do not bounce back and forth.
		/// </summary>
		private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Keep these in sync
			comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
		}

		// Update controls

		void UpdateControls()
		{
		}

		// FunctionForm methods

		public override bool ValidateControls(ValidationMode validationMode)
		{
			// Before the page is loaded no check runs and the form counts as valid.
			if (!this.IsLoaded)
				return true;

			bool allFine = true;

			// Check controls

			// Make sure stamp file exists

			if (textBoxStamp.Text.Length == 0 || !System.IO.File.Exists(textBoxStamp.Text))
			{
				allFine = false;
				// In MessageBox mode the first failing field ends validation; in Highlight mode
				// checking goes on so every bad field is marked pink.
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Stamp PDF file' does not exist");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxStamp.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxStamp.Background = normalTextBoxBackground;
			}

			// Make sure page numbers are numbers

			double dummyDouble;
			int dummyInt;
			// Only integer parsing is checked here, so negative numbers pass; the interpreter
			// treats them as the last page.
			if (!Int32.TryParse(textBoxStampPageNo.Text, out dummyInt))
			{
				allFine = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Stamp page number' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxStampPageNo.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxStampPageNo.Background = normalTextBoxBackground;
			}

			if (!Int32.TryParse(textBoxDestPageNum.Text, out dummyInt))
			{
				allFine = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Destination page number' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxDestPageNum.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxDestPageNum.Background = normalTextBoxBackground;
			}


			// Make sure position is a number

			if (!Double.TryParse(textBoxLeft.Text, out dummyDouble))
			{
				allFine = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Left position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxLeft.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxLeft.Background = normalTextBoxBackground;
			}

			// Make sure position is a number

			if (!Double.TryParse(textBoxTop.Text, out dummyDouble))
			{
				allFine = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Top position' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxTop.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxTop.Background = normalTextBoxBackground;
			}

			// Make sure Rescale percentage is a number

			if (!Double.TryParse(textBoxZoom.Text, out dummyDouble))
			{
				allFine = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					MessageBox.Show("'Zoom' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxZoom.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxZoom.Background = normalTextBoxBackground;
			}

			// False if any check failed, even in Highlight mode where nothing returned early.
			return allFine;
		}

		public override void ResetControls()
		{
			// Default stamp is stamp.pdf beside the entry assembly; Validate compares against the
			// same path to detect a user-chosen file.
			textBoxStamp.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "stamp.pdf");
			textBoxPassword.Password = "";
			textBoxStampPageNo.Text = "0";
			textBoxDestPageNum.Text = "0";
			textBoxLeft.Text = "1";
			// The selection-changed handler mirrors this index into the top combo as well.
			comboBoxLeftUnit.SelectedIndex = 1; // inch
			textBoxTop.Text = "1";
			comboBoxTopUnit.SelectedIndex = 1; // inch
			textBoxZoom.Text = "100";
			checkBoxWhiteFill.IsChecked = false;
		}

		/// <summary>
		/// Reads must follow WriteToStream's order exactly. Only the left unit is stored; the top
		/// unit follows it through the sync handler.
		/// </summary>
		public override void ReadFromStream(FuncReadStream stream)
		{
			textBoxStamp.Text = stream.ReadString();
			textBoxPassword.Password = stream.ReadString();
			textBoxStampPageNo.Text = stream.ReadInt().ToString();
			textBoxDestPageNum.Text = stream.ReadInt().ToString();
			textBoxLeft.Text = stream.ReadDouble().ToString();
			comboBoxLeftUnit.SelectedIndex = stream.ReadInt();
			textBoxTop.Text = stream.ReadDouble().ToString();
			textBoxZoom.Text = stream.ReadDouble().ToString();
			checkBoxWhiteFill.IsChecked = stream.ReadBool();
		}

		public override void WriteToStream(FuncWriteStream stream)
		{
			// Stamp file

			stream.WriteString(textBoxStamp.Text);

			// Password

			stream.WriteString(textBoxPassword.Password);

			// Page numbers
			int pageNumber;

            // Unparsable text is written as 0 so the stream always holds a value at each position;
            // for example "abc" becomes 0.
            if (!Int32.TryParse(textBoxStampPageNo.Text, out pageNumber))
			    pageNumber = 0;
            stream.WriteInt(pageNumber);
            
            if (!Int32.TryParse(textBoxDestPageNum.Text, out pageNumber))
				pageNumber = 0;
			stream.WriteInt(pageNumber);

			// Position and rescale

			double left, top;
			if (!Double.TryParse(textBoxLeft.Text, out left))
				left = 0;
			stream.WriteDouble(left);

			stream.WriteInt(comboBoxLeftUnit.SelectedIndex);

			if (!Double.TryParse(textBoxTop.Text, out top))
				top = 0;
			stream.WriteDouble(top);

			double percentage;
			// Zoom falls back to 100, while the positions fall back to 0.
			if (!Double.TryParse(textBoxZoom.Text, out percentage))
				percentage = 100;
			stream.WriteDouble(percentage);

			// IsChecked is nullable; comparing with true turns null into false.
			stream.WriteBool(checkBoxWhiteFill.IsChecked == true);
		}

		public override string GetFunctionName()
		{
			return FunctionName;
		}

		public override IProgramInterpreter NewInterpreter()
		{
			return new StampPDFonPDFInterpreter();
		}

		private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
		{
			// Runs on each text change, so highlighting tracks the fields as the user types.
			ValidateControls(ValidationMode.Highlight);
		}

		private void buttonStamp_Click(object sender, EventArgs e)
		{
			// Create an OpenFileDialog.

			OpenFileDialog dlg = new OpenFileDialog();

			// Set file filters

			dlg.Filter = "PDF files|*.pdf";

			// Set file name

			dlg.FileName = textBoxStamp.Text;

			// Show the dialog

			if (dlg.ShowDialog()==true)
			{
				textBoxStamp.Text = dlg.FileName;
			}
		}
	}

	// Interpreter
	class StampPDFonPDFInterpreter : IProgramInterpreter
	{
		public StampPDFonPDFInterpreter()
		{
		}

		// Validate protected (aka not negotiable) stream items (return false if we can't proceed)
		public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
		{
			// Input files

			String stampFileName = stream.ReadString();


			// Check if we're using the example input file

			if (stampFileName != System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "stamp.pdf"))
				hardcodedFilenamesPresent = true;

			// Reads only the stamp file name; the result is false when that name is empty or no
			// such file exists.
			return (stampFileName.Length > 0 && System.IO.File.Exists(stampFileName));
		}

		// Generate source code

        public String GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
		{
			// Input files

			String stampFileName = stream.ReadString();
			String passwd = stream.ReadString();

			// Pages

			int stampPageNo = stream.ReadInt();
			int destPageNum = stream.ReadInt();

			// Position and zoom

			double pos_left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double pos_top = stream.ReadDouble();
			double percentage = stream.ReadDouble();
            bool fWhiteFill = stream.ReadBool();

			// The pageCount variable is emitted at most once per generated program. The flag is
			// passed by ref so later steps reuse the declaration instead of declaring it again.
			if (stampPageNo < 0 || destPageNum < 0)
			{
				if (!pageCountKnown)
				{
					code.DeclareAndAssign("int", "pageCount");
					code.Call("handle", "GetPageCount");
					code.End();
					pageCountKnown = true;
				}
			}

			code.Call("handle", "StampPDFonPDF");
			code.ArgString(stampFileName);
			code.ArgString(passwd);

			// Any negative page number becomes the expression "pageCount - 1", so -1 and -5 both
			// pick the last page.
			if (stampPageNo < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(stampPageNo);

			if (destPageNum < 0)
				code.ArgVariable("pageCount - 1");
			else
				code.ArgInt(destPageNum);

			code.ArgDimension(pos_left, leftUnit);
			// The top coordinate also uses the left unit, since the two combos are kept in sync
			// and only one unit is stored.
			code.ArgDimension(pos_top, leftUnit);

			code.ArgDouble(percentage);

			code.ArgBool(fWhiteFill);

			code.End();

			return code.ToString();
		}

		// Run the program
		public void Run(FuncReadStream stream, PDFProcessorHandle handle)
		{
			// Input files

			String stampFileName = stream.ReadString();
			String passwd = stream.ReadString();

			// Pages

			int stampPageNo = stream.ReadInt();
			int destPageNum = stream.ReadInt();

			// Negative page numbers are resolved here against the handle's page count; with 12
			// pages, -1 becomes 11.
			if (stampPageNo < 0)
				stampPageNo = handle.GetPageCount() - 1;

			if (destPageNum < 0)
				destPageNum = handle.GetPageCount() - 1;

			// Position and zoom

			double pos_left = stream.ReadDouble();
			int leftUnit = stream.ReadInt();
			double pos_top = stream.ReadDouble();
			double percentage = stream.ReadDouble();

			// Convert position to points

			if (leftUnit == (int)Unit.Inch)
			{
				// Inches to points at 72 per inch, so 1 inch gives 72.
				pos_left *= 72.0;
				pos_top *= 72.0;
			}
			else if (leftUnit == (int)Unit.Millimeter)
			{
				// Millimetres to points, so 25.4 mm gives 72 and 10 mm gives about 28.35. Any
				// other unit value is passed through unchanged.
				pos_left *= 72.0 / 25.4;
				pos_top *= 72.0 / 25.4;
			}

            // Read after the conversion, but still last, which matches the order WriteToStream
            // used.
            bool fWhiteFill = stream.ReadBool();

			// Stamp

			handle.StampPDFonPDF(stampFileName, passwd, stampPageNo, destPageNum, pos_left, pos_top, percentage, fWhiteFill);
		}
	}
}
