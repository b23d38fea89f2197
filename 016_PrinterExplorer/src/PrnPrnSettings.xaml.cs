/*
 * Backs a WPF page that moves printer layout settings (paper size or a custom paper, orientation,
 * graphic resolution, scaling and color type) between the form's controls and a PrinterSetting
 * object. ValidateControls checks the numeric fields: it either stops at the first bad one with a
 * message box or marks each bad one in place, and the text-changed handler runs it in highlight
 * mode. SettingsFromForm writes the controls into a live PrinterSetting, and GenerateCode emits
 * matching statements through an ICodeGenerator. SettingsToForm reads a PrinterSetting back into
 * the controls. The save button validates, applies, saves and then reloads the form from the same
 * object.
 */
using TORMENEX.easyPDF.Printer;
using System;
using System.Dynamic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer
{
	public partial class PrnPrnSettings : Page
	{
		/// <summary>
		/// Guards Page_Loaded so that its setup runs once, because the Loaded event can fire again
		/// each time the page is shown.
		/// </summary>
		bool loaded = false;
		PaperUtils paperUtils;
		/// <summary>
		/// Original background of the width box, captured on first load so that highlight mode can
		/// restore a field that is valid again after being turned pink.
		/// </summary>
		Brush normalTextBoxBackground;

		public PrnPrnSettings()
		{
			this.InitializeComponent();
		}

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			if (!loaded)
			{
				loaded = true;
				normalTextBoxBackground = this.textBoxWidth.Background;
				paperUtils = new PaperUtils(this);
			}
		}

		public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
		{
			// Before the page has loaded, validation reports success without reading or changing
			// any control.
			if (!this.IsLoaded)
				return true;

			double dVal;
			int iVal;
			// Starts true and is cleared by any failing field. In modes other than MessageBox,
			// every field is checked and the method returns false if any one failed. MessageBox
			// mode returns false at the first failure instead.
			bool showError = true;

			// is 'width' valid?
			if (!double.TryParse(this.textBoxWidth.Text, out dVal))
			{
				showError = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					// Lets the caller close its code view before the message box appears; a null
					// callback is skipped.
					if (closeCodeView != null)
						closeCodeView();
					System.Windows.MessageBox.Show("'Width' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					this.textBoxWidth.Background = Brushes.Pink;
				}
			}
			else
			{
				// Restoring the saved background clears pink left by an earlier failed check.
				if (validationMode == ValidationMode.Highlight)
					this.textBoxWidth.Background = this.normalTextBoxBackground;
			}

			// is 'height' valid?
			if (!double.TryParse(this.textBoxHeight.Text, out dVal))
			{
				showError = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
						closeCodeView();
					System.Windows.MessageBox.Show("'Height' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					this.textBoxHeight.Background = Brushes.Pink;
				}
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					this.textBoxHeight.Background = this.normalTextBoxBackground;
			}

			// is 'resolution' valid?
			if (!int.TryParse(this.comboBoxRes.Text, out iVal))
			{
				showError = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
						closeCodeView();
					System.Windows.MessageBox.Show("'Resolution' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					// The resolution combo box is not tinted; a separate validation element is
					// shown instead, and it is hidden again once the text parses.
					this.validationResolution.Visibility = Visibility.Visible;
				}
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					this.validationResolution.Visibility = Visibility.Hidden;
			}

			// is 'scaling' valid?
			if (!int.TryParse(this.textBoxScaling.Text, out iVal))
			{
				showError = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
						closeCodeView();
					System.Windows.MessageBox.Show("'Scaling' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					this.textBoxScaling.Background = Brushes.Pink;
				}
			}
			else
			{
				if (validationMode == ValidationMode.Highlight)
					this.textBoxScaling.Background = this.normalTextBoxBackground;
			}

			return showError;
		}

		/// <summary>
		/// Emits statements that declare a printerSettings variable from the printer's
		/// PrinterSetting property and then configure it from the current control values; every
		/// later call refers to that variable by name. formSubtype and oem are not read here.
		/// </summary>
		public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
		{
			// printer setting
			code.DeclareAndAssign("PrinterSetting", "printerSettings");
			code.MemberProperty("printer", "PrinterSetting");
			code.End();

			int iVal;

			// paper size
			if (this.comboBoxPaper.SelectedIndex > 0)
			{
				// use pre-defined paper
				string[] paper = new string[]
				{
					null,
					"PRN_PAPER_A3",
					"PRN_PAPER_A4",
					"PRN_PAPER_A5",
					"PRN_PAPER_B4",
					"PRN_PAPER_B5",
					"PRN_PAPER_LETTER",
					"PRN_PAPER_TABLOID",
					"PRN_PAPER_LEGAL",
					"PRN_PAPER_STATEMENT"
				};

				// Combo box index 0 means user-defined paper and takes the else branch, so the
				// leading null entry is never looked up; entries 1 to 9 follow the combo box
				// order, so index 2, for example, emits PRN_PAPER_A4.
				code.SetProperty("printerSettings", "LayoutPaperSize");
				code.ArgEnumToInt("prnPaperSize", paper[this.comboBoxPaper.SelectedIndex]);
				code.End();

				string[] orient = new string[]
				{
					"PRN_PAPER_ORIENT_PORTRAIT",
					"PRN_PAPER_ORIENT_LANDSCAPE"
				};

				code.SetProperty("printerSettings", "LayoutPaperOrientation");
				// Orientation index 0 maps to portrait and index 1 to landscape.
				code.ArgEnum("prnPaperOrientation", orient[this.comboBoxOrientation.SelectedIndex]);
				code.End();
			}
			else
			{
				// use user-defined paper

				// delete old user-defined paper
				code.If();
				// The generated code repeats SettingsFromForm: delete any old TORMENEXPaper, create it,
				// then read its id back.
				code.Call("printerSettings", "IsPaperAvailable");
				code.ArgString("TORMENEXPaper");
				code.End();
				code.Then();
				code.Call("printerSettings", "DeletePaper");
				code.ArgString("TORMENEXPaper");
				code.End();
				code.EndIf();

				// create paper with exact size
				code.Call("printerSettings", "CreatePaper");
				code.ArgString("TORMENEXPaper");
				int widthUnit = this.comboBoxWidthUnit.SelectedIndex;
				double width;
				double height;
				// If either size field fails to parse, both fall back to 612 by 792 with unit
				// index 0, so the emitted call never depends on unparsed text.
				if (!double.TryParse(this.textBoxWidth.Text, out width) || !double.TryParse(this.textBoxHeight.Text, out height))
				{
					width = 612.0;    // 8.5 inches
					height = 792.0;   // 11 inches
					widthUnit = 0;
				}
				
				// Each size is divided by 72 and emitted together with the width unit index; with
				// the fallback, 612 becomes 8.5. The height unit box is not read because the two
				// unit boxes are kept in step.
				code.ArgDimension(width / 72.0, widthUnit);
				code.ArgDimension(height / 72.0, widthUnit);
				code.End();

				// The generated code reads back the id of the custom paper by name and assigns it
				// as the layout paper size, with orientation fixed to portrait.
				code.DeclareAndAssign("int", "size");
				code.Call("printerSettings", "GetPaperSize");
				code.ArgString("TORMENEXPaper");
				code.End();
				
				code.SetProperty("printerSettings", "LayoutPaperSize");
				code.ArgVariable("size");
				code.End();

				code.SetProperty("printerSettings", "LayoutPaperOrientation");
				code.ArgEnum("prnPaperOrientation", "PRN_PAPER_ORIENT_PORTRAIT");
				code.End();
			}

			// resolution
			code.SetProperty("printerSettings", "LayoutGraphicResolution");
			// Unparsable resolution text is emitted as 300 and unparsable scaling as 100, whereas
			// SettingsFromForm leaves those properties untouched in the same case.
			if (!int.TryParse(this.comboBoxRes.Text, out iVal))
				iVal = 300;
			code.ArgInt(iVal);
			code.End();

			// scaling
			code.SetProperty("printerSettings", "LayoutScaling");
			if (!int.TryParse(this.textBoxScaling.Text, out iVal))
				iVal = 100;
			code.ArgInt(iVal);
			code.End();

			// color type
			string[] colorTypes = new string[]
			{
				"PRN_PRINT_COLOR_COLOR",
				"PRN_PRINT_COLOR_GRAYSCALE"
			};
			code.SetProperty("printerSettings", "LayoutPrintColorType");
			code.ArgEnum("prnPrintColorType", colorTypes[this.comboBoxColorType.SelectedIndex]);
			code.End();
		}

		/// <summary>
		/// Applies the controls directly to printerSettings; nothing is persisted here, so the
		/// caller still has to call Save. formSubtype and oem are not read.
		/// </summary>
		public void SettingsFromForm(PrinterSetting printerSettings, string formSubtype, bool oem)
		{
			int iVal;
			double dVal;

			// paper size
			if (this.comboBoxPaper.SelectedIndex > 0)
			{
				// use pre-defined paper
				prnPaperSize[] paper = new prnPaperSize[]
				{
					prnPaperSize.PRN_PAPER_LETTER,
					prnPaperSize.PRN_PAPER_A3,
					prnPaperSize.PRN_PAPER_A4,
					prnPaperSize.PRN_PAPER_A5,
					prnPaperSize.PRN_PAPER_B4,
					prnPaperSize.PRN_PAPER_B5,
					prnPaperSize.PRN_PAPER_LETTER,
					prnPaperSize.PRN_PAPER_TABLOID,
					prnPaperSize.PRN_PAPER_LEGAL,
					prnPaperSize.PRN_PAPER_STATEMENT
				};
				// Index 0 takes the user-defined branch, so the leading entry is never used;
				// indexes 1 to 9 follow the same combo box order that SettingsToForm sets.
				printerSettings.LayoutPaperSize = (int)paper[this.comboBoxPaper.SelectedIndex];

				prnPaperOrientation[] orient = new prnPaperOrientation[]
				{
					prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT,
					prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE
				};
				printerSettings.LayoutPaperOrientation = orient[this.comboBoxOrientation.SelectedIndex];
			}
			else
			{
				// use user-defined paper
				int widthUnit = this.comboBoxWidthUnit.SelectedIndex;
				double width;
				double height;
				if (!double.TryParse(this.textBoxWidth.Text, out width) || !double.TryParse(this.textBoxHeight.Text, out height))
				{
					width = 612.0;    // 8.5 inches
					height = 792.0;   // 11 inches
					widthUnit = 0;
				}

				// Sizes are converted to points by unit index: 0 keeps points, 1 multiplies inches
				// by 72, and 2 multiplies millimetres by 72/25.4. For example, 210 mm becomes
				// about 595.3 points, and dividing by 72 below passes about 8.27 inches to
				// CreatePaper.
				if (widthUnit == 1)
				{
					width *= 72.0;      // 1 inch to 1 point
					height *= 72.0;
				}
				else if (widthUnit == 2)
				{
					width *= 2.834645669291339;    // 1 mm to 1 point
					height *= 2.834645669291339;
				}

				// delete old user-defined paper
				if (printerSettings.IsPaperAvailable("TORMENEXPaper"))
					printerSettings.DeletePaper("TORMENEXPaper");

				// create paper with exact size
				printerSettings.CreatePaper("TORMENEXPaper", width / 72.0, height / 72.0);
				// Deleting any existing paper of that name before CreatePaper lets repeated saves
				// replace it. The numeric size id is not known to this code until it is read back
				// by name here.
				printerSettings.LayoutPaperSize = printerSettings.GetPaperSize("TORMENEXPaper");
				printerSettings.LayoutPaperOrientation = prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT;
			}

			// resolution
			if (int.TryParse(this.comboBoxRes.Text, out iVal))
				printerSettings.LayoutGraphicResolution = iVal;

			// scaling
			if (int.TryParse(this.textBoxScaling.Text, out iVal))
				printerSettings.LayoutScaling = iVal;

			// color type
			prnPrintColorType[] colorTypes = new prnPrintColorType[]
			{
				prnPrintColorType.PRN_PRINT_COLOR_COLOR,
				prnPrintColorType.PRN_PRINT_COLOR_GRAYSCALE
			};
			// Index 0 is color and 1 is grayscale; SettingsToForm casts the enum straight back to
			// an index, so the two orders have to agree.
			printerSettings.LayoutPrintColorType = colorTypes[this.comboBoxColorType.SelectedIndex];
		}

		/// <summary>
		/// Reads printerSettings into the controls. A known paper-size id selects its combo box
		/// entry and fills width and height from MainWindow.GetPaperSize, putting the shorter side
		/// in width for portrait and the longer side in width otherwise. Any other id, such as a
		/// custom paper, leaves the paper combo box and the size fields unchanged.
		/// </summary>
		public void SettingsToForm(PrinterSetting printerSettings)
		{
			// paper size
			int iVal = printerSettings.LayoutPaperSize;
			PaperSize paper;
			bool userDefined = false;
			if (iVal == (int)prnPaperSize.PRN_PAPER_A3)
			{
				this.comboBoxPaper.SelectedIndex = 1;
				paper = MainWindow.GetPaperSize("A3");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_A4)
			{
				this.comboBoxPaper.SelectedIndex = 2;
				paper = MainWindow.GetPaperSize("A4");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_A5)
			{
				this.comboBoxPaper.SelectedIndex = 3;
				paper = MainWindow.GetPaperSize("A5");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_B4)
			{
				this.comboBoxPaper.SelectedIndex = 4;
				paper = MainWindow.GetPaperSize("B4");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_B5)
			{
				this.comboBoxPaper.SelectedIndex = 5;
				paper = MainWindow.GetPaperSize("B5");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_LETTER)
			{
				this.comboBoxPaper.SelectedIndex = 6;
				paper = MainWindow.GetPaperSize("Letter");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_TABLOID)
			{
				this.comboBoxPaper.SelectedIndex = 7;
				paper = MainWindow.GetPaperSize("Tabloid");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_LEGAL)
			{
				this.comboBoxPaper.SelectedIndex = 8;
				paper = MainWindow.GetPaperSize("Legal");
			}
			else if (iVal == (int)prnPaperSize.PRN_PAPER_STATEMENT)
			{
				this.comboBoxPaper.SelectedIndex = 9;
				paper = MainWindow.GetPaperSize("Statement");
			}
			else
			{
				// user defined paper size
				paper = MainWindow.GetPaperSize("Letter");
				// Letter is loaded only so that paper has a value; it is never shown, because
				// userDefined skips the size fields.
				userDefined = true;
			}

			if (!userDefined)
			{
				// width and height
				if (printerSettings.LayoutPaperOrientation == prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT)
				{
					this.textBoxWidth.Text = Math.Min(paper.width, paper.height).ToString();
					this.textBoxHeight.Text = Math.Max(paper.width, paper.height).ToString();
				}
				else
				{
					this.textBoxWidth.Text = Math.Max(paper.width, paper.height).ToString();
					this.textBoxHeight.Text = Math.Min(paper.width, paper.height).ToString();
				}
				// Both unit boxes are set together; each selection handler also copies its index
				// to the other box.
				this.comboBoxWidthUnit.SelectedIndex = this.comboBoxHeightUnit.SelectedIndex = paper.unit;
			}

			// orientation
			this.comboBoxOrientation.SelectedIndex = (int)printerSettings.LayoutPaperOrientation;

			// resolution
			this.comboBoxRes.Text = printerSettings.LayoutGraphicResolution.ToString();

			// scaling
			this.textBoxScaling.Text = printerSettings.LayoutScaling.ToString();

			// color type
			this.comboBoxColorType.SelectedIndex = (int)printerSettings.LayoutPrintColorType;
		}

		/// <summary>
		/// Settings come from a new Printer object that is disposed after the save; the reload then
		/// shows the values as read back from that object.
		/// </summary>
		private void buttonSave_Click(object sender, RoutedEventArgs e)
		{
			// make sure control values are valid
			if (!ValidateControls(ValidationMode.MessageBox, null))
				return;

			using ( Printer printer = new Printer() ) 
			{
				PrinterSetting printerSettings = printer.PrinterSetting;

				SettingsFromForm( printerSettings, "", false );
			
				// save printer settings
				printerSettings.Save();

				// reload the form from the saved settings
				SettingsToForm( printerSettings );
			}
		}

		private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight, null);
		}

		private void comboBoxWidthUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// Setting the other box raises its handler, which assigns the same index back; WPF
			// raises SelectionChanged only on an actual change, so the exchange stops after one
			// round.
			this.comboBoxHeightUnit.SelectedIndex = this.comboBoxWidthUnit.SelectedIndex;
		}

		private void comboBoxHeightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			this.comboBoxWidthUnit.SelectedIndex = this.comboBoxHeightUnit.SelectedIndex;
		}

		/// <summary>
		/// Shows a modal notes window owned by the main window, filled with fixed HTML about how
		/// the paper-size settings behave.
		/// </summary>
		private void buttonNotes_Click(object sender, RoutedEventArgs e)
		{
			WindowNotes wnd = new WindowNotes();
			wnd.Owner = Application.Current.MainWindow;
			wnd.Html =
@"<!DOCTYPE html>
<html>
<head>
<style type=""text/css"">
html{overflow:auto;}
body{background-color:#FFFFCC; font-family:Arial, sans-serif; font-size: 10pt;}
</style>
</head>
<body>
<h2>Notes on paper size</h3>
<p>There are two types of documents: those that carry a predefined paper size inside, such as Word, and those that are flexible and
paper-independent, such as HTML.
easyPDF Printer handles these two cases completely differently.</p>
<p>For example, when you are printing a Word document, the paper size is governed largely by the input document itself, and the printer paper size settings
have very little to no effect on the output PDF file. That is because Word itself is responsible for setting the paper size, overruling the user's
choice to a large degree.</p>
<p>On the other hand, when you are printing an HTML document, the paper size is exclusively controlled by the printer settings. That is because
web browsers do not change the paper size, they always go by the user's choice.</p>
<p>In short, a 3rd party application may respect the user's choice, or completely override it. This depends on the 3rd party application alone, and
not on easyPDF Printer.</p>
<p>When an application such as Word overrules the paper size, the easyPDF printer settings control the <b>maximum</b> paper size, instead of the actual
paper size.
For example, if the biggest paper that you expect is U.S. Tabloid / Ledger (11 x 17""), or metric A3 (297 x 420 mm), you should set the
printer paper size to 17 x 17"", to cover both landscape and portrait orientation in a single setting.</p>
<p>Changing the paper size cannot be done in a thread-safe way. The paper size is stored in the Windows registry, and its value cannot be
changed unless you wait for all printing threads to finish, completely delaying any more threads from starting until the settings
are fully written to the registry.</p>
</body>
</html>";
			wnd.ShowDialog();
		}
	}
}
