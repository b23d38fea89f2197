/*
 * Settings page for a Publisher print job that can set the graphics printing mode and turn on
 * macros, either directly on a PublisherPrintJob or as generated statements through an
 * ICodeGenerator. ValidateControls always returns true.
 */
using TORMENEX.easyPDF.Printer;
using System.Windows;
using System.Windows.Controls;

namespace PrinterExplorer
{
	public partial class PrnPublisherPJ : Page
	{
		bool loaded = false;

		public PrnPublisherPJ()
		{
			this.InitializeComponent();
		}

		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			if (!loaded)
			{
				loaded = true;

				// Index 0 is selected on first load; GenerateCode and SettingsFromForm both act
				// only on an index above 0, so at this index the graphics mode is not written.
				this.comboBoxPrintGraphics.SelectedIndex = 0;
			}
		}

		public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
		{
			return true;
		}

		public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
		{
			if (this.comboBoxPrintGraphics.SelectedIndex > 0)
			{
				string[] graphics = new string[]
				{
					"PRN_PB_PRINT_GRAPHICS_LOWRES",
					"PRN_PB_PRINT_GRAPHICS_HIGHRES",
					"PRN_PB_PRINT_GRAPHICS_NONE"
				};
				code.SetProperty("printjob", "PrintGraphics");
				code.ArgEnum("prnPbPrintGraphics", graphics[this.comboBoxPrintGraphics.SelectedIndex]);
				code.End();
			}

			// EnableMacros is written only when the box is checked, so it is only ever set to
			// true; an unchecked box leaves the job's existing value as it is.
			if (this.checkBoxMacros.IsChecked == true)
			{
				code.SetProperty("printjob", "EnableMacros");
				code.ArgBool(this.checkBoxMacros.IsChecked == true);
				code.End();
			}
		}

		public void SettingsFromForm(PublisherPrintJob printjob, string formSubtype, bool oem)
		{
			if (this.comboBoxPrintGraphics.SelectedIndex > 0)
			{
				prnPbPrintGraphics[] graphics = new prnPbPrintGraphics[]
				{
					prnPbPrintGraphics.PRN_PB_PRINT_GRAPHICS_LOWRES,
					prnPbPrintGraphics.PRN_PB_PRINT_GRAPHICS_HIGHRES,
					prnPbPrintGraphics.PRN_PB_PRINT_GRAPHICS_NONE
				};
				printjob.PrintGraphics = graphics[this.comboBoxPrintGraphics.SelectedIndex];
			}

			if (this.checkBoxMacros.IsChecked == true)
				printjob.EnableMacros = this.checkBoxMacros.IsChecked == true;
		}
	}
}
