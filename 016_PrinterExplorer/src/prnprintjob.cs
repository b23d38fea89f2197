/*
 * Holds a print-job options page whose text boxes, check box and combo boxes are read in two
 * parallel ways: GenerateCode writes matching property assignments through an ICodeGenerator, and
 * SettingsFromForm sets the same values on a live PrintJob object. Both apply identical parsing
 * fallbacks and skip any value left at its default, so the generated code and the direct settings
 * stay in step. ValidateControls checks that five numeric boxes hold integers, either by
 * highlighting them as the user types or by stopping at the first bad one with a message box.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.IO;
using TORMENEX.easyPDF.Printer;


namespace PrinterExplorer
{
	public partial class PrnPrintJob : Page
	{
		/// <summary>
		/// Background captured from textBoxFrom at construction and used to restore all five
		/// numeric boxes once their text parses again.
		/// </summary>
		Brush normalTextBoxBackground;

		/// <summary>
		/// Version 6.1 or higher counts as Win7 or newer: 6.0 gives false, 6.1 gives true, and any
		/// major above 6 (such as 10.0) gives true.
		/// </summary>
		static bool IsWin7OrNewer()
			{
			int ver_major = Environment.OSVersion.Version.Major;
			int ver_minor=Environment.OSVersion.Version.Minor;
			if(ver_major>6 || (ver_major==6 && ver_minor>=1))
				return true;
			return false;
			}

		public PrnPrintJob()
			{
			InitializeComponent();
			normalTextBoxBackground = textBoxFrom.Background;

			comboBoxOfficePreference.SelectedIndex=0;
			comboBoxWebBrowserPreference.SelectedIndex=0;
			// The temp-copy option starts checked only on systems older than that version check.
			checkBoxTemp.IsChecked = IsWin7OrNewer()?false:true;
			}

		public void SetDefaultPrintJob(bool b)
			{
			// One flag shows or collapses both preference panels together.
			panelOfficePreference.Visibility=panelWebBrowserPreference.Visibility=b?Visibility.Visible:Visibility.Collapsed;
			}

		public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
			{
			// Before the page is loaded the controls are not checked and the form is reported
			// valid.
			if(!IsLoaded)
				return true;

			int n;
			bool result=true;

			// Start: "page from"
			if(!int.TryParse(textBoxFrom.Text, out n))
				{
				result=false;
				// In MessageBox mode the first failing field closes the code view if a callback
				// was given, shows its message and returns at once, so later fields are not
				// checked; in Highlight mode every field is checked and marked.
				if(validationMode==ValidationMode.MessageBox)
					{
					if(closeCodeView!=null)
						closeCodeView();
					MessageBox.Show("'Page from' must be an integer number");
					return false;
					}
				else
					if(validationMode==ValidationMode.Highlight)
						textBoxFrom.Background=Brushes.Pink;
				}
			else
				if(validationMode==ValidationMode.Highlight)
					textBoxFrom.Background=normalTextBoxBackground;
			// End: "page from"

			// Start: "page to"
			if(!int.TryParse(textBoxTo.Text, out n))
				{
				result=false;
				if(validationMode==ValidationMode.MessageBox)
					{
					if(closeCodeView!=null)
						closeCodeView();
					MessageBox.Show("'Page to' must be an integer number");
					return false;
					}
				else
					if(validationMode==ValidationMode.Highlight)
						textBoxTo.Background=Brushes.Pink;
				}
			else
				if(validationMode==ValidationMode.Highlight)
					textBoxTo.Background=normalTextBoxBackground;
			// End: "page to"

			// Start: "file timeout"
			if(!int.TryParse(textBoxFileTimeout.Text, out n))
				{
				result=false;
				if(validationMode==ValidationMode.MessageBox)
					{
					if(closeCodeView!=null)
						closeCodeView();
					MessageBox.Show("'File conversion timeout' must be an integer number");
					return false;
					}
				else
					if(validationMode==ValidationMode.Highlight)
						textBoxFileTimeout.Background=Brushes.Pink;
				}
			else
				if(validationMode==ValidationMode.Highlight)
					textBoxFileTimeout.Background=normalTextBoxBackground;
			// End: "file timeout"

			// Start: "page timeout"
			if(!int.TryParse(textBoxPageTimeout.Text, out n))
				{
				result=false;
				if(validationMode==ValidationMode.MessageBox)
					{
					if(closeCodeView!=null)
						closeCodeView();
					MessageBox.Show("'Page conversion timeout' must be an integer number");
					return false;
					}
				else
					if(validationMode==ValidationMode.Highlight)
						textBoxPageTimeout.Background=Brushes.Pink;
				}
			else
				if(validationMode==ValidationMode.Highlight)
					textBoxPageTimeout.Background=normalTextBoxBackground;
			// End: "page timeout"

			// Start: "init timeout"
			if(!int.TryParse(textBoxInitTimeout.Text, out n))
				{
				result=false;
				if(validationMode==ValidationMode.MessageBox)
					{
					if(closeCodeView!=null)
						closeCodeView();
					MessageBox.Show("'Initialization timeout' must be an integer number");
					return false;
					}
				else
					if(validationMode==ValidationMode.Highlight)
						textBoxInitTimeout.Background=Brushes.Pink;
				}
			else
				if(validationMode==ValidationMode.Highlight)
					textBoxInitTimeout.Background=normalTextBoxBackground;
			// End: "init timeout"

			return result;
			}

		public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
			{
			int pageFrom, pageTo;

			// Text that does not parse falls back to a value that emits nothing: pageFrom 0 is
			// skipped, and pageTo -1 fails the >= 0 test.
			if(!int.TryParse(textBoxFrom.Text, out pageFrom))
				pageFrom=0;

			if(!int.TryParse(textBoxTo.Text, out pageTo))
				pageTo=-1;

			if(pageFrom!=0)
				{
				code.SetProperty("printjob", "PageFrom");
				code.ArgInt(pageFrom);
				code.End();
				}

			// Zero counts as a real PageTo, so "0" is emitted, while "-5" parses but is skipped
			// like unparsable text.
			if(pageTo>=0)
				{
				code.SetProperty("printjob", "PageTo");
				code.ArgInt(pageTo);
				code.End();
				}

			int fileTimeout, pageTimeout, initTimeout;

			// The property is emitted only when checked, so its argument is always true; an
			// unchecked box leaves the library setting untouched.
			if(checkBoxTemp.IsChecked==true)
				{
				code.SetProperty("printjob", "MakeTempCopyOfInput");
				code.ArgBool(checkBoxTemp.IsChecked==true);
				code.End();
				}

			// An unparsable timeout falls back to its default and so emits nothing; defaults are
			// 300 for the file timeout and 60 for the page and initialization timeouts.
			if(!int.TryParse(textBoxFileTimeout.Text, out fileTimeout))
				fileTimeout=300;

			if(fileTimeout!=300)
				{
				code.SetProperty("printjob", "FileConversionTimeout");
				// The box value is multiplied by 1000 for the property, so "120" becomes 120000.
				code.ArgInt(fileTimeout*1000);
				code.End();
				}

			if(!int.TryParse(textBoxPageTimeout.Text, out pageTimeout))
				pageTimeout=60;

			if(pageTimeout!=60)
				{
				code.SetProperty("printjob", "PageConversionTimeout");
				code.ArgInt(pageTimeout*1000);
				code.End();
				}

			if(!int.TryParse(textBoxInitTimeout.Text, out initTimeout))
				initTimeout=60;

			if(initTimeout!=60)
				{
				code.SetProperty("printjob", "InitializationTimeout");
				code.ArgInt(initTimeout*1000);
				code.End();
				}

			// Office preference
			if(comboBoxOfficePreference.SelectedIndex>0)
				{
				string[] array=
					{
					"PRN_MSOFFICE_DIRECT_PRINT",
					"PRN_MSOFFICE_EXTENDED_PRINT",
					"PRN_MSOFFICE_NATIVE_PDF",
					"PRN_OPENOFFICE_NATIVE_PDF"
					};

				code.SetProperty("printjob", "OfficePreference");
				code.ArgEnum("prnOfficePreference", array[comboBoxOfficePreference.SelectedIndex]);
				code.End();
				}

			// WebBrowser preference
			if(comboBoxWebBrowserPreference.SelectedIndex>0)
				{
				string[] array=
					{
					"PRN_IE_DIRECT_PRINT",
					"PRN_IE_EXTENDED_PRINT",
					"PRN_HTML_PRINT"
					};

				code.SetProperty("printjob", "WebBrowserPreference");
				code.ArgEnum("prnWebBrowserPreference", array[comboBoxWebBrowserPreference.SelectedIndex]);
				code.End();
				}
			}

		/// <summary>
		/// Mirrors GenerateCode step by step, with the same fallbacks, default skips and factor of
		/// 1000, but assigns to the PrintJob instead of emitting code.
		/// </summary>
		public void SettingsFromForm(TORMENEX.easyPDF.Printer.Printer printer, TORMENEX.easyPDF.Printer.PrintJob printjob, string formSubtype, bool oem)
			{
			int pageFrom, pageTo;

			if(!int.TryParse(textBoxFrom.Text, out pageFrom))
				pageFrom=0;

			if(!int.TryParse(textBoxTo.Text, out pageTo))
				pageTo=-1;

			if(pageFrom!=0)
				printjob.PageFrom=pageFrom;

			if(pageTo>=0)
				printjob.PageTo=pageTo;

			int fileTimeout, pageTimeout, initTimeout;

			if(checkBoxTemp.IsChecked==true)
				printjob.MakeTempCopyOfInput=checkBoxTemp.IsChecked==true;

			if(!int.TryParse(textBoxFileTimeout.Text, out fileTimeout))
				fileTimeout=300;

			if(fileTimeout!=300)
				printjob.FileConversionTimeout=fileTimeout*1000;

			if(!int.TryParse(textBoxPageTimeout.Text, out pageTimeout))
				pageTimeout=60;

			if(pageTimeout!=60)
				printjob.PageConversionTimeout=pageTimeout*1000;

			if(!int.TryParse(textBoxInitTimeout.Text, out initTimeout))
				initTimeout=60;

			if(initTimeout!=60)
				printjob.InitializationTimeout=initTimeout*1000;
	
			// Office Preference
			if(comboBoxOfficePreference.SelectedIndex>0)
				{
				// Must list the enum values in the same order as the strings in GenerateCode so
				// both paths pick the same preference for a given index.
				prnOfficePreference[] array=
					{
					prnOfficePreference.PRN_MSOFFICE_DIRECT_PRINT,
					prnOfficePreference.PRN_MSOFFICE_EXTENDED_PRINT,
					prnOfficePreference.PRN_MSOFFICE_NATIVE_PDF,
					prnOfficePreference.PRN_OPENOFFICE_NATIVE_PDF
					};

				printjob.OfficePreference=array[comboBoxOfficePreference.SelectedIndex];
				}

			// WebBrowser Preference
			if(comboBoxWebBrowserPreference.SelectedIndex>0)
				{
				prnWebBrowserPreference[] array=
					{
					prnWebBrowserPreference.PRN_IE_DIRECT_PRINT,
					prnWebBrowserPreference.PRN_IE_EXTENDED_PRINT,
					prnWebBrowserPreference.PRN_HTML_PRINT
					};

				printjob.WebBrowserPreference=array[comboBoxWebBrowserPreference.SelectedIndex];
				}
			}

		void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
			{
			// Runs the full highlight pass on each edit with no close callback, so only
			// backgrounds change and no message box appears.
			ValidateControls(ValidationMode.Highlight, null);
			}
		}
	}
