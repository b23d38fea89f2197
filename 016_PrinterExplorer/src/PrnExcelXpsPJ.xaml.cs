/*
 * Turns the Excel print-job form into settings. Page_Loaded fills in defaults once. The text and
 * unit handlers keep the input checked and keep the four margin units equal. Callers then read the
 * form through ValidateControls, GenerateCode and SettingsFromForm. GenerateCode writes each
 * chosen setting as a "printjob" property through an ICodeGenerator, while SettingsFromForm
 * assigns the same settings directly to an ExcelPrintJobEx. Both walk the controls in the same
 * order under the same conditions, so a change to one needs the matching change in the other.
 */
using System.Windows.Controls;
using TORMENEX.easyPDF.Printer;
using System.Windows;
using System.Windows.Media;

namespace PrinterExplorer
{
	public partial class PrnExcelXpsPJ : Page
	{
		/// <summary>
		/// Set on the first Page_Loaded so defaults are applied only once; WPF can raise Loaded
		/// again when the page is re-attached to the visual tree, and without this guard the user's
		/// choices would be reset to the defaults.
		/// </summary>
		private bool loaded = false;
		/// <summary>
		/// Background a text box has before any validation marks it; ValidateControls in Highlight
		/// mode puts it back on each box that becomes valid again after being shown pink.
		/// </summary>
		private Brush normalTextBoxBackground;
		
		public PrnExcelXpsPJ()
		{
			InitializeComponent();
		}
		
		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			if (loaded == false)
			{
				loaded = true;
				// Captured before any validation can paint a box pink, so this is the unmarked
				// brush.
				normalTextBoxBackground = textBoxZoom.Background;
				
				// All four margin units start at the second item. Assigning them fires the unit
				// SelectionChanged handlers, which copy the index around and leave all four equal.
				comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
					 comboBoxBottomUnit.SelectedIndex = 1;
				comboBoxSheets.SelectedIndex = 0;
				comboBoxOptimize.SelectedIndex = 0;
				// Letter is found by matching item text rather than a fixed index. The loop has no
				// break, so if several items read Letter the last one wins, and if none does the
				// paper selection stays as it was.
				for (int i = 0; i < comboBoxPaper.Items.Count; i++)
				{
					if ((string)(((System.Windows.Controls.ComboBoxItem)comboBoxPaper.Items[i]).Content) == "Letter")
					{
						comboBoxPaper.SelectedIndex = i;
					}
				}
				comboBoxOrientation.SelectedIndex = 0;
			}
		}
		
		/// <summary>
		/// Hides the hyperlink option when native conversion is chosen, in line with GenerateCode
		/// and SettingsFromForm, which ignore that box for the Native subtype.
		/// </summary>
		public void SetNativeOffice(bool value)
		{
			checkBoxHyperlinks.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
		}
		
		/// <summary>
		/// Checks every numeric field, whether or not its checkbox is ticked, and returns false if
		/// any field fails. In MessageBox mode it stops at the first bad field: it calls
		/// closeCodeView when one is given, shows a message and returns. In Highlight mode it goes
		/// through all fields, marking bad ones and restoring good ones. In any other mode it only
		/// computes the result, with no visible change.
		/// </summary>
		public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
		{
			// may be called before UI load, nothing to do
			if (this.IsLoaded == false)
				return true;

			double numVal;
			int intVal;
			bool res = true;

			if (int.TryParse(textBoxZoom.Text, out intVal) == false)
			{
				res = false;

				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
					{
						closeCodeView();
					}
					MessageBox.Show("'Zoom' must be an integer number");
					// Returning here leaves every later field unchecked and its highlight
					// untouched.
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

			// The fit values come from combo boxes, so errors show through separate validation
			// indicators rather than a pink background; wide and tall share one message text.
			if (int.TryParse(comboBoxFitWide.Text, out intVal) == false)
			{
				res = false;

				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
					{
						closeCodeView();
					}
					MessageBox.Show("'Fit content' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					validationFitWide.Visibility = Visibility.Visible;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				validationFitWide.Visibility = Visibility.Hidden;
			}

			if (int.TryParse(comboBoxFitTall.Text, out intVal) == false)
			{
				res = false;

				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
					{
						closeCodeView();
					}
					MessageBox.Show("'Fit content' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					validationFitTall.Visibility = Visibility.Visible;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				validationFitTall.Visibility = Visibility.Hidden;
			}

			if (double.TryParse(textBoxLeft.Text, out numVal) == false)
			{
				res = false;

				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
					{
						closeCodeView();
					}
					MessageBox.Show("'Left margin' must be a number");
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

			if (double.TryParse(textBoxRight.Text, out numVal) == false)
			{
				res = false;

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
				{
					textBoxRight.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxRight.Background = normalTextBoxBackground;
			}

			if (double.TryParse(textBoxTop.Text, out numVal) == false)
			{
				res = false;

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
				{
					textBoxTop.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxTop.Background = normalTextBoxBackground;
			}

			if (double.TryParse(textBoxBottom.Text, out numVal) == false)
			{
				res = false;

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
				{
					textBoxBottom.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxBottom.Background = normalTextBoxBackground;
			}

			if (double.TryParse(textBoxWidth.Text, out numVal) == false)
			{
				res = false;

				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
					{
						closeCodeView();
					}
					MessageBox.Show("'Width' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxWidth.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxWidth.Background = normalTextBoxBackground;
			}

			if (double.TryParse(textBoxHeight.Text, out numVal) == false)
			{
				res = false;

				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
					{
						closeCodeView();
					}
					MessageBox.Show("'Height' must be a number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxHeight.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxHeight.Background = normalTextBoxBackground;
			}

			// Timeout is entered in whole seconds here; GenerateCode and SettingsFromForm multiply
			// it by 1000.
			if (int.TryParse(textBoxTimeout.Text, out intVal) == false)
			{
				res = false;

				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null)
					{
						closeCodeView();
					}
					MessageBox.Show("'Timeout' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxTimeout.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxTimeout.Background = normalTextBoxBackground;
			}

			return res;
		}
		
		/// <summary>
		/// Emits one SetProperty, argument, End sequence per setting that differs from its default.
		/// Values are read straight from the controls. Unparseable zoom, fit or timeout text is
		/// skipped, but unparseable margins fall back to 0 and are still emitted, so callers should
		/// run ValidateControls first.
		/// </summary>
		public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
		{
			int intVal;
		
			// Index 0 is the default, so the property is written only for a later index, and its
			// argument is then always true.
			if (comboBoxSheets.SelectedIndex > 0)
			{
				code.SetProperty("printjob", "PrintAllSheets");
				code.ArgBool(comboBoxSheets.SelectedIndex > 0);
				code.End();
			}

			// The raw value divided by 72 goes out together with the unit index, so text 36
			// becomes 0.5; SettingsFromForm instead converts with PaperUtils.ConvertToPt before
			// dividing.
			if (checkBoxLeft.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxLeft.Text, out val) == false)
				{
					val = 0;
				}
				code.SetProperty("printjob", "MarginLeft");
				code.ArgDimension(val / 72, comboBoxLeftUnit.SelectedIndex);			
				code.End();
			}
			
			if (checkBoxRight.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxRight.Text, out val) == false)
				{
					val = 0;
				}
				code.SetProperty("printjob", "MarginRight");
				code.ArgDimension(val / 72, comboBoxRightUnit.SelectedIndex);			
				code.End();
			}
			
			if (checkBoxTop.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxTop.Text, out val) == false)
				{
					val = 0;
				}
				code.SetProperty("printjob", "MarginTop");
				code.ArgDimension(val / 72, comboBoxTopUnit.SelectedIndex);			
				code.End();
			}
			
			if (checkBoxBottom.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxBottom.Text, out val) == false)
				{
					val = 0;
				}
				code.SetProperty("printjob", "MarginBottom");
				code.ArgDimension(val / 72, comboBoxBottomUnit.SelectedIndex);			
				code.End();
			}
			
			// Both arrays map a combo index straight to an enum name, so their order must match
			// the items of comboBoxPaper and comboBoxOrientation. Orientation is written only when
			// the paper box is ticked.
			if (checkBoxPaper.IsChecked == true)
			{
				string[] paperValues = new string[] 
				{
					"PRN_MSO_PAPER_A3",
					"PRN_MSO_PAPER_A4",
					"PRN_MSO_PAPER_A5",
					"PRN_MSO_PAPER_B4",
					"PRN_MSO_PAPER_B5",
					"PRN_MSO_PAPER_LETTER",
					"PRN_MSO_PAPER_TABLOID",
					"PRN_MSO_PAPER_LEGAL",
					"PRN_MSO_PAPER_STATEMENT"
				};
					
				code.SetProperty("printjob", "PaperSize");
				code.ArgEnum("prnMsoPaperSize", paperValues[comboBoxPaper.SelectedIndex]);
				code.End();

				string[] orientationValues = new string[] 
				{
					"PRN_PAPER_ORIENT_PORTRAIT",
					"PRN_PAPER_ORIENT_LANDSCAPE"
				};
				
				code.SetProperty("printjob", "PaperOrientation");
				code.ArgEnum("prnPaperOrientation", orientationValues[comboBoxOrientation.SelectedIndex]);
				code.End();
			}

			// An empty password counts as no password, and nothing is written.
			if (textBoxPassword.Password.Length > 0) 
			{ 
				code.SetProperty("printjob", "DocumentPassword");
				code.ArgString(textBoxPassword.Password);
				code.End();
			}

			if (checkBoxZoom.IsChecked == true)
			{
				if (int.TryParse(textBoxZoom.Text, out intVal))
				{
					code.SetProperty("printjob", "Zoom");
					code.ArgInt(intVal);
					code.End();
				}
			}

			if (checkBoxFitWide.IsChecked == true)
			{
				if (int.TryParse(comboBoxFitWide.Text, out intVal))
				{
					code.SetProperty("printjob", "FitToPagesWide");
					code.ArgInt(intVal);
					code.End();
				}
			}
			
			if (checkBoxFitTall.IsChecked == true)
			{
				if (int.TryParse(comboBoxFitTall.Text, out intVal))
				{
					code.SetProperty("printjob", "FitToPagesTall");
					code.ArgInt(intVal);
					code.End();
				}
			}
			
			// Read-only, macros and document properties are written only when ticked, so their
			// argument is always true.
			if (checkBoxReadOnly.IsChecked == true)
			{
				code.SetProperty("printjob", "ReadOnly");
				code.ArgBool(checkBoxReadOnly.IsChecked == true);			
				code.End();
			}

			if (checkBoxMacros.IsChecked == true)
			{
				code.SetProperty("printjob", "EnableAutoMacros");
				code.ArgBool(checkBoxMacros.IsChecked == true);			
				code.End();
			}

			
			if (checkBoxDocProperties.IsChecked == true)
			{
				code.SetProperty("printjob", "IncludeDocProps");
				code.ArgBool(checkBoxDocProperties.IsChecked == true);			
				code.End();
			}

			
			// For the Native subtype NativeOfficePDF is set and the hyperlink box is ignored,
			// since SetNativeOffice hides it. Otherwise ConvertHyperlinks is written only when the
			// box is cleared, and then always as false.
			if (formSubtype == "Native")
			{
				code.SetProperty("printjob", "NativeOfficePDF");
				code.ArgBool(true);			
				code.End();
			}
			else if (checkBoxHyperlinks.IsChecked == false)
			{
				code.SetProperty("printjob", "ConvertHyperlinks");
				code.ArgBool(checkBoxHyperlinks.IsChecked == true);			
				code.End();
			}

			// A timeout of 120 seconds is treated as the default and not written. Any other parsed
			// value is turned into milliseconds, so 30 becomes 30000.
			if (int.TryParse(textBoxTimeout.Text, out intVal))
			{
				if (intVal != 120)
				{
					code.SetProperty("printjob", "ExcelTimeout");
					code.ArgInt(intVal * 1000);
					code.End();
				}
			}

			// Any optimize choice past the first item turns OptimizeForScreen on.
			if (comboBoxOptimize.SelectedIndex > 0)
			{
				code.SetProperty("printjob", "OptimizeForScreen");
				code.ArgBool(true);
				code.End();
			}
		}
		
		/// <summary>
		/// Applies the same settings as GenerateCode to the given print job, in the same order and
		/// under the same conditions, so the two methods must change together.
		/// </summary>
		public void SettingsFromForm(ExcelPrintJobEx printjob, string formSubtype, bool oem)
		{
			int intVal;
		
			if (comboBoxSheets.SelectedIndex > 0)
			{
				printjob.PrintAllSheets = comboBoxSheets.SelectedIndex > 0;
			}

			if (checkBoxLeft.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxLeft.Text, out val) == false)
				{
					val = 0;
				}
				// Converts the value from the selected unit with PaperUtils.ConvertToPt and
				// divides the result by 72, where GenerateCode passes val / 72 with the unit index
				// instead.
				printjob.MarginLeft = PaperUtils.ConvertToPt(val, comboBoxLeftUnit.SelectedIndex) / 72;
			}
			
			if (checkBoxRight.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxRight.Text, out val) == false)
				{
					val = 0;
				}
				printjob.MarginRight = PaperUtils.ConvertToPt(val, comboBoxRightUnit.SelectedIndex) / 72;
			}
			
			if (checkBoxTop.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxTop.Text, out val) == false)
				{
					val = 0;
				}
				printjob.MarginTop = PaperUtils.ConvertToPt(val, comboBoxTopUnit.SelectedIndex) / 72;
			}
			
			if (checkBoxBottom.IsChecked == true)
			{
				double val;
				if (double.TryParse(textBoxBottom.Text, out val) == false)
				{
					val = 0;
				}
				printjob.MarginBottom = PaperUtils.ConvertToPt(val, comboBoxBottomUnit.SelectedIndex) / 72;
			}
			
			if (checkBoxPaper.IsChecked == true)
			{
				prnMsoPaperSize[] paperValues = new prnMsoPaperSize[] 
				{
					prnMsoPaperSize.PRN_MSO_PAPER_A3,
					prnMsoPaperSize.PRN_MSO_PAPER_A4,
					prnMsoPaperSize.PRN_MSO_PAPER_A5,
					prnMsoPaperSize.PRN_MSO_PAPER_B4,
					prnMsoPaperSize.PRN_MSO_PAPER_B5,
					prnMsoPaperSize.PRN_MSO_PAPER_LETTER,
					prnMsoPaperSize.PRN_MSO_PAPER_TABLOID,
					prnMsoPaperSize.PRN_MSO_PAPER_LEGAL,
					prnMsoPaperSize.PRN_MSO_PAPER_STATEMENT
				};
					
				// Indexed by SelectedIndex, so the array order must match the combo items, as in
				// GenerateCode.
				printjob.PaperSize = paperValues[comboBoxPaper.SelectedIndex];

				prnPaperOrientation[] orientationValues = new prnPaperOrientation[] 
				{
					prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT,
					prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE
				};
				
				printjob.PaperOrientation = orientationValues[comboBoxOrientation.SelectedIndex];
			}

			if (textBoxPassword.Password.Length > 0) 
			{ 
				printjob.DocumentPassword = textBoxPassword.Password;
			}

			if (checkBoxZoom.IsChecked == true)
			{
				if (int.TryParse(textBoxZoom.Text, out intVal))
				{
					printjob.Zoom = intVal;
				}
			}

			if (checkBoxFitWide.IsChecked == true)
			{
				if (int.TryParse(comboBoxFitWide.Text, out intVal))
				{
					printjob.FitToPagesWide = intVal;
				}
			}
			
			if (checkBoxFitTall.IsChecked == true)
			{
				if (int.TryParse(comboBoxFitTall.Text, out intVal))
				{
					printjob.FitToPagesTall = intVal;
				}
			}
			
			if (checkBoxReadOnly.IsChecked == true)
			{
				printjob.ReadOnly = checkBoxReadOnly.IsChecked == true;
			}

			if (checkBoxMacros.IsChecked == true)
			{
				printjob.EnableAutoMacros = checkBoxMacros.IsChecked == true;
			}

			
			if (checkBoxDocProperties.IsChecked == true)
			{
				printjob.IncludeDocProps = checkBoxDocProperties.IsChecked == true;
			}

			
			// Same rule as GenerateCode: for Native the hyperlink box is ignored; otherwise only a
			// cleared box is applied, as false.
			if (formSubtype == "Native")
			{
				printjob.NativeOfficePDF = true;
			}
			else if (checkBoxHyperlinks.IsChecked == false)
			{
				printjob.ConvertHyperlinks = checkBoxHyperlinks.IsChecked == true;
			}

			if (int.TryParse(textBoxTimeout.Text, out intVal))
			{
				// As in GenerateCode, 120 seconds is left at the job's own setting and other
				// values become milliseconds.
				if (intVal != 120)
				{
					printjob.ExcelTimeout = intVal * 1000;
				}
			}

			if (comboBoxOptimize.SelectedIndex > 0)
			{
				printjob.OptimizeForScreen = true;
			}
		}
		
		/// <summary>
		/// Runs Highlight validation on each text change of the numeric boxes. Before the page is
		/// loaded, ValidateControls returns at once, so text set during InitializeComponent marks
		/// nothing.
		/// </summary>
		private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight, null);
		}

		/// <summary>
		/// Each unit handler copies its selection to the other three so all margins share one unit.
		/// Those assignments fire the other handlers in turn, but they only set indices that are
		/// already equal, so the chain ends.
		/// </summary>
		private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
			comboBoxRightUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
		}
		
		private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex;
			comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex;
		}

		private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxRightUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
			comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
		}

		private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxTopUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex;
			comboBoxLeftUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex;
		}
	}
}
