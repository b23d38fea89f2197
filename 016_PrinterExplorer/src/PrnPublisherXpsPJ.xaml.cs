/*
 * Turns the publisher print-job options page into print-job properties, either as emitted calls
 * through an ICodeGenerator (GenerateCode) or set directly on a PublisherPrintJobEx
 * (SettingsFromForm). Both methods test the same controls in the same order under the same
 * conditions, so a change to one must be copied to the other or the generated code stops matching
 * what is applied. A formSubtype of "Native" selects the native-Office branch, whose check boxes
 * SetNativeOffice shows. Timeout edits are re-validated with highlighting on each text change.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrinterExplorer
{
	public partial class PrnPublisherXpsPJ : Page
	{
		System.Windows.Media.Brush normalTextBoxBackground;

		public PrnPublisherXpsPJ()
		{
			InitializeComponent();
			// Captured after InitializeComponent so Highlight mode can restore it once the timeout
			// text parses again.
			normalTextBoxBackground = textBoxTimeout.Background;
		}

		public void SetNativeOffice(bool value)
		{
			// Native mode shows the document-structure and PDF/A boxes with their info elements
			// and hides the hyperlinks box; otherwise the reverse.
			checkBoxDocStructure.Visibility = infoDocStructure.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			checkBoxPdfA.Visibility = infoPdfA.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
			checkBoxHyperlinks.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
		}

		public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
		{
			// Before the page loads this reports valid and touches nothing, so text set while the
			// page is being built raises no highlight or message box.
			if (!IsLoaded) return true;

			int timeout;

			bool valid = true;

			if (!int.TryParse(textBoxTimeout.Text, out timeout))
			{
				valid = false;
				// MessageBox mode calls the optional closeCodeView callback, shows the error and
				// returns at once; Highlight mode paints the box pink; any other mode only reports
				// false.
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
					MessageBox.Show("'Timeout' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
					textBoxTimeout.Background = System.Windows.Media.Brushes.Pink;
			}
			else if (validationMode == ValidationMode.Highlight)
				textBoxTimeout.Background = normalTextBoxBackground;

			return valid;
		}

		public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
		{
			int timeout;

			{
				if (formSubtype == "Native")
				{
					code.SetProperty("printjob", "NativeOfficePDF");
					code.ArgBool(true);
					code.End();

					// Doc-structure tags are emitted only when unchecked and PDF/A only when
					// checked, each with the box's current value, so these calls always pass false
					// and true respectively.
					if (checkBoxDocStructure.IsChecked == false)
					{
						code.SetProperty("printjob", "NativeOfficeDocStructureTags");
						code.ArgBool(checkBoxDocStructure.IsChecked == true);
						code.End();
					}

					if (checkBoxPdfA.IsChecked == true)
					{
						code.SetProperty("printjob", "NativeOfficeStandardPDFA");
						code.ArgBool(checkBoxPdfA.IsChecked == true);
						code.End();
					}
				}
				else
				{
					if (checkBoxHyperlinks.IsChecked == false)
					{
						code.SetProperty("printjob", "ConvertHyperlinks");
						code.ArgBool(checkBoxHyperlinks.IsChecked == true);
						code.End();
					}
				}

				if (checkBoxDocProperties.IsChecked == true)
				{
					code.SetProperty("printjob", "IncludeDocProps");
					code.ArgBool(checkBoxDocProperties.IsChecked == true);
					code.End();
				}

				// BitmapFonts is written only when unchecked, as SettingsFromForm does.
				if (checkBoxBitmapFonts.IsChecked == false)
				{
					code.SetProperty("printjob", "BitmapNonEmbeddableFonts");
					code.ArgBool(checkBoxBitmapFonts.IsChecked == true);
					code.End();
				}

				// Written only when the text parses and is not 120, multiplied by 1000: an entry
				// of 30 becomes 30000, and non-numeric text writes nothing.
				if (int.TryParse(textBoxTimeout.Text, out timeout) && timeout != 120)
				{
					code.SetProperty("printjob", "PublisherTimeout");
					code.ArgInt(timeout * 1000);
					code.End();
				}

				if (checkBoxMacros.IsChecked == true)
				{
					code.SetProperty("printjob", "EnableMacros");
					code.ArgBool(checkBoxMacros.IsChecked == true);
					code.End();
				}
			}
		}

		public void SettingsFromForm(TORMENEX.easyPDF.Printer.PublisherPrintJobEx printjob, string formSubtype, bool oem)
		{
			int timeout;

			{
				if (formSubtype == "Native")
				{
					printjob.NativeOfficePDF = true;

					if (checkBoxDocStructure.IsChecked == false)
						printjob.NativeOfficeDocStructureTags = checkBoxDocStructure.IsChecked == true;

					if (checkBoxPdfA.IsChecked == true)
						printjob.NativeOfficeStandardPDFA = checkBoxPdfA.IsChecked == true;
				}
				else
				{
					if (checkBoxHyperlinks.IsChecked == false)
						printjob.ConvertHyperlinks = checkBoxHyperlinks.IsChecked == true;
				}

				if (checkBoxDocProperties.IsChecked == true)
					printjob.IncludeDocProps = checkBoxDocProperties.IsChecked == true;

				if (checkBoxBitmapFonts.IsChecked == false)
					printjob.BitmapNonEmbeddableFonts = checkBoxBitmapFonts.IsChecked == true;

				if (int.TryParse(textBoxTimeout.Text, out timeout) && timeout != 120)
					printjob.PublisherTimeout = timeout * 1000;

				if (checkBoxMacros.IsChecked == true)
					printjob.EnableMacros = checkBoxMacros.IsChecked == true;
			}
		}

		private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight, null);
		}
	}
}
