/*
 * Exposes a page of Word print-job options (bookmark levels, margins, paper size and orientation,
 * password, add-in timeout and several on/off switches) and carries them out of the form in two
 * ways. GenerateCode writes each option as a SetProperty/Arg/End call sequence on an
 * ICodeGenerator, while SettingsFromForm assigns the same options directly to a WordPrintJob. Both
 * paths read the same controls and share the bookmarks list, which the add, remove and
 * double-click handlers keep in step with listBoxBookmarks. ValidateControls checks the numeric
 * text boxes either by painting them or by stopping at the first bad one with a message box.
 * Page_Loaded must run before validation does any work, since it seeds the controls and records
 * the normal text box background.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
	public partial class PrnWordPJ : Page
	{
		public PrnWordPJ()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Runs its setup only once, guarded by the loaded flag, because a WPF page can raise
		/// Loaded again each time it is shown and repeating the setup would append a second set of
		/// nine bookmark levels.
		/// </summary>
		private void Page_Loaded(object sender, RoutedEventArgs e)
		{
			if (!loaded)
			{
				loaded = true;

				// Seeds the revision mode and the four margin unit lists; the unit lists must
				// share one index because their change handlers keep them equal.
				comboBoxRevisions.SelectedIndex = 0;
				comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex =
					comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = 1;

				// Captured before any highlighting can happen, so that Highlight validation can
				// later put back the original brush instead of a guessed one.
				normalTextBoxBackground = textBoxLeft.Background;

				paperUtils = new PaperUtils(this);

				// Fills nine levels named "Heading 1" to "Heading 9", which is exactly the list
				// the bookmark code compares against to decide whether BookmarkDepth needs to be
				// written.
				for (int n = 1; n <= 9; n++)
				{
					bookmarks.Add(String.Format("Heading {0}", n));
					listBoxBookmarks.Items.Add(String.Format("{0}: Heading {1}", n, n));
				}
			}
		}

		/// <summary>
		/// Returns true before the page has loaded, so no control is read early. Each field is
		/// checked by TryParse in turn; MessageBox mode calls closeCodeView (when given), shows a
		/// message and returns false at the first bad field, whereas Highlight mode paints every
		/// bad field pink, restores valid ones and reports the combined result.
		/// </summary>
		public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
		{
			if (!IsLoaded) return true;

			bool isValid = true;

			double value;
			if (!Double.TryParse(textBoxLeft.Text, out value))
			{
				isValid = false;
				// Any mode other than MessageBox or Highlight only records the failure and goes on
				// to the next field.
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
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

			if (!Double.TryParse(textBoxRight.Text, out value))
			{
				isValid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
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

			if (!Double.TryParse(textBoxTop.Text, out value))
			{
				isValid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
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

			if (!Double.TryParse(textBoxBottom.Text, out value))
			{
				isValid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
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

			if (!Double.TryParse(textBoxWidth.Text, out value))
			{
				isValid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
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

			if (!Double.TryParse(textBoxHeight.Text, out value))
			{
				isValid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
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

			int intValue;
			// The literal text "infinite" is accepted in place of an integer; any other
			// non-integer text fails, including an empty box.
			if (textBoxAddInTimeout.Text != "infinite" && !Int32.TryParse(textBoxAddInTimeout.Text, out intValue))
			{
				isValid = false;
				if (validationMode == ValidationMode.MessageBox)
				{
					if (closeCodeView != null) closeCodeView();
					MessageBox.Show("'Timeout' must be an integer number");
					return false;
				}
				else if (validationMode == ValidationMode.Highlight)
				{
					textBoxAddInTimeout.Background = Brushes.Pink;
				}
			}
			else if (validationMode == ValidationMode.Highlight)
			{
				textBoxAddInTimeout.Background = normalTextBoxBackground;
			}

			return isValid;
		}

		/// <summary>
		/// Writes one property call group per option, and only when its control is in the state
		/// that triggers it. Each group must be SetProperty, then exactly one argument call, then
		/// End. Unchecked boxes and empty fields produce no output, so the generated code can be
		/// empty.
		/// </summary>
		public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
		{
			// -- Bookmarks and Hyperlinks -------------------------------------
			if (checkBoxHyperlinks.IsChecked == true)
			{
				code.SetProperty("printjob", "ConvertHyperlinks");
				code.ArgBool(checkBoxHyperlinks.IsChecked == true);
				code.End();
			}

			// Joins the levels as name|number pairs, for example ["Title", "Heading 1"] gives
			// "Title|1|Heading 1|2". The string is written only when it is non-empty and differs
			// from the nine seeded headings.
			if (checkBoxBookmarks.IsChecked == true)
			{
				code.SetProperty("printjob", "ConvertBookmarks");
				code.ArgBool(checkBoxBookmarks.IsChecked == true);
				code.End();

				StringBuilder s = new StringBuilder();
				for (int j = 0; j < bookmarks.Count; j++)
				{
					if (j > 0) s.Append('|');
					s.Append(bookmarks[j]);
					s.Append('|');
					s.Append(j + 1);
				}

				string result = s.ToString();
				if (result.Length > 0 && result != "Heading 1|1|Heading 2|2|Heading 3|3|Heading 4|4|Heading 5|5|" +
					"Heading 6|6|Heading 7|7|Heading 8|8|Heading 9|9")
				{
					code.SetProperty("printjob", "BookmarkDepth");
					code.ArgString(result);
					code.End();
				}
			}
			// -----------------------------------------------------------------

			// -- Margins ------------------------------------------------------
			if (checkBoxLeft.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxLeft.Text, out margin)) margin = 0;

				code.SetProperty("printjob", "MarginLeft");
				// The raw margin text is divided by 72 and handed over with the unit index; no
				// ConvertToPt call happens here, unlike SettingsFromForm.
				code.ArgDimension(margin / 72, comboBoxLeftUnit.SelectedIndex);
				code.End();
			}

			if (checkBoxRight.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxRight.Text, out margin)) margin = 0;

				code.SetProperty("printjob", "MarginRight");
				code.ArgDimension(margin / 72, comboBoxRightUnit.SelectedIndex);
				code.End();
			}

			if (checkBoxTop.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxTop.Text, out margin)) margin = 0;

				code.SetProperty("printjob", "MarginTop");
				code.ArgDimension(margin / 72, comboBoxTopUnit.SelectedIndex);
				code.End();
			}

			if (checkBoxBottom.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxBottom.Text, out margin)) margin = 0;

				code.SetProperty("printjob", "MarginBottom");
				code.ArgDimension(margin / 72, comboBoxBottomUnit.SelectedIndex);
				code.End();
			}

			if (checkBoxPaper.IsChecked == true)
			{
				// Only an index above 0 reads the named-size table; index 0 takes the custom width
				// and height path below.
				if (comboBoxPaper.SelectedIndex > 0)
				{
					// Entry 0 stands for "Custom Size" and is never read, because this branch needs an
					// index above 0. The remaining order must match the items of comboBoxPaper.
					string[] PaperType = new string[]{"",
				      "PRN_MSO_PAPER_A3", "PRN_MSO_PAPER_A4", "PRN_MSO_PAPER_A5", "PRN_MSO_PAPER_B4",
					  "PRN_MSO_PAPER_B5", "PRN_MSO_PAPER_LETTER", "PRN_MSO_PAPER_TABLOID", "PRN_MSO_PAPER_LEGAL",
					  "PRN_MSO_PAPER_STATEMENT"};

					code.SetProperty("printjob", "PaperSize");
					code.ArgEnum("prnMsoPaperSize", PaperType[comboBoxPaper.SelectedIndex]);
					code.End();
				}
				else
				{
					int unit = comboBoxWidthUnit.SelectedIndex;

					double pageWidth;
					if (!Double.TryParse(textBoxWidth.Text, out pageWidth)) pageWidth = 0;

					double pageHeight;
					if (!Double.TryParse(textBoxHeight.Text, out pageHeight)) pageHeight = 0;

					// If either custom dimension is missing, unparsable, zero or negative, both
					// fall back to 612 by 792 with unit index 0, so the output never holds a
					// non-positive page size.
					if (pageWidth <= 0 || pageHeight <= 0)
					{
						pageWidth = 612;
						pageHeight = 792;
						unit = 0;
					}

					PaperSize paper = new PaperSize(pageWidth, pageHeight, unit);
					// Swaps the sides so they match the chosen orientation: index 0 keeps width
					// not greater than height, any other index keeps height not greater than
					// width. For example 800 by 600 with index 0 becomes 600 by 800.
					if (comboBoxOrientation.SelectedIndex == 0)
					{
						if (paper.width > paper.height) paper = new PaperSize(paper.height, paper.width, paper.unit);
					}
					else
					{
						if (paper.height > paper.width) paper = new PaperSize(paper.height, paper.width, paper.unit);
					}

					code.SetProperty("printjob", "PageWidth");
					code.ArgDimension(paper.width / 72, paper.unit);
					code.End();

					code.SetProperty("printjob", "PageHeight");
					code.ArgDimension(paper.height / 72, paper.unit);
					code.End();
				}

				// Indexed directly by the orientation list, so that list must hold exactly these
				// two entries in this order.
				string[] PaperOrientation = new string[] { "PRN_PAPER_ORIENT_PORTRAIT", // = 0
					  "PRN_PAPER_ORIENT_LANDSCAPE" };                  // = 1

				code.SetProperty("printjob", "PaperOrientation");
				code.ArgEnum("prnPaperOrientation", PaperOrientation[comboBoxOrientation.SelectedIndex]);
				code.End();
			}
			// -----------------------------------------------------------------

			// -- Passwords ----------------------------------------------------
			if (textBoxPassword.Password.Length > 0)
			{
				code.SetProperty("printjob", "DocumentPassword");
				code.ArgString(textBoxPassword.Password);
				code.End();
			}

			// -- AddIn Timeout ------------------------------------------------
			int timeout = 0;

			// With "infinite" no parse happens and timeout stays 0; a typed 0 also stays 0, and
			// both become 86400 seconds. Seconds are multiplied by 1000, so 30 is emitted as
			// 30000, and a value of 120 is not emitted at all. Negative numbers pass through
			// unchanged.
			if (textBoxAddInTimeout.Text == "infinite" ||
				Int32.TryParse(textBoxAddInTimeout.Text, out timeout))
			{
				if (timeout == 0) timeout = 86400;

				if (timeout != 120)
				{
					code.SetProperty("printjob", "AddInTimeout");
					code.ArgInt(timeout * 1000);
					code.End();
				}
			}


			// -- Macros -------------------------------------------------------
			if (checkBoxMacros.IsChecked == true)
			{
				code.SetProperty("printjob", "EnableAutoMacros");
				code.ArgBool(checkBoxMacros.IsChecked == true);
				code.End();
			}

			// -- Background Printing ------------------------------------------
			if (checkBoxBackground.IsChecked == false)
			{
				code.SetProperty("printjob", "PrintInBackground");
				code.ArgBool(checkBoxBackground.IsChecked == true);
				code.End();
			}

			// -- Revisions ----------------------------------------------------
			if (checkBoxRevisions.IsChecked == true)
			{
				code.SetProperty("printjob", "PrintRevisions");
				code.ArgBool(checkBoxRevisions.IsChecked == true);
				code.End();

				// Indexed by the revision list, whose order must match this array; Page_Loaded
				// selects index 0.
				string[] RevisionMode = new string[] { "PRN_DEFAULT_REVISION", "PRN_INLINE_REVISION",
					  "PRN_BALLOON_REVISION" };

				code.SetProperty("printjob", "RevisionMode");
				code.ArgEnum("prnRevisionMode", RevisionMode[comboBoxRevisions.SelectedIndex]);
				code.End();
			}

			// -- Open and Repair ----------------------------------------------
			if (checkBoxRepair.IsChecked == true)
			{
				code.SetProperty("printjob", "OpenAndRepair");
				code.ArgBool(checkBoxRepair.IsChecked == true);
				code.End();
			}

			// -- Read only ----------------------------------------------------
			if (checkBoxReadOnly.IsChecked == true)
			{
				code.SetProperty("printjob", "ReadOnly");
				code.ArgBool(checkBoxReadOnly.IsChecked == true);
				code.End();
			}

			// -- Fit Invalid Margins ------------------------------------------
			if (checkBoxFitMargins.IsChecked == false)
			{
				code.SetProperty("printjob", "FitInvalidMargins");
				code.ArgBool(checkBoxFitMargins.IsChecked == true);
				code.End();
			}

			// -- High Quality Mode for Graphics -------------------------------
			if (checkBoxQualityGraphics.IsChecked == true)
			{
				code.SetProperty("printjob", "HighQualityModeForGraphics");
				code.ArgBool(checkBoxQualityGraphics.IsChecked == true);
				code.End();
			}
		}

		/// <summary>
		/// Mirrors GenerateCode's conditions but assigns the WordPrintJob properties directly,
		/// converting margins and page sizes to inches through PaperUtils.ConvertToPt and a
		/// division by 72. Properties whose trigger condition is not met are left untouched on
		/// printjob.
		/// </summary>
		public void SettingsFromForm(WordPrintJob printjob, string formSubtype, bool oem)
		{
			if (checkBoxHyperlinks.IsChecked == true) printjob.ConvertHyperlinks = (checkBoxHyperlinks.IsChecked == true);

			if (checkBoxBookmarks.IsChecked == true)
			{
				printjob.ConvertBookmarks = (checkBoxBookmarks.IsChecked == true);

				StringBuilder s = new StringBuilder();
				for (int j = 0; j < bookmarks.Count; j++)
				{
					if (j > 0) s.Append('|');
					s.Append(bookmarks[j]);
					s.Append('|');
					s.Append(j + 1);
				}

				string result = s.ToString();
				if (result.Length > 0 && result != "Heading 1|1|Heading 2|2|Heading 3|3|Heading 4|4|Heading 5|5|" +
					"Heading 6|6|Heading 7|7|Heading 8|8|Heading 9|9")
				{
					printjob.BookmarkDepth = result;
				}
			}

			// -- Margins ------------------------------------------------------
			if (checkBoxLeft.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxLeft.Text, out margin)) margin = 0;

				// A margin that does not parse becomes 0, so an invalid field quietly sets a zero
				// margin instead of failing.
				printjob.MarginLeft = PaperUtils.ConvertToPt(margin, comboBoxLeftUnit.SelectedIndex) / 72;
			}

			if (checkBoxRight.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxRight.Text, out margin)) margin = 0;

				printjob.MarginRight = PaperUtils.ConvertToPt(margin, comboBoxRightUnit.SelectedIndex) / 72;
			}

			if (checkBoxTop.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxTop.Text, out margin)) margin = 0;

				printjob.MarginTop = PaperUtils.ConvertToPt(margin, comboBoxTopUnit.SelectedIndex) / 72;
			}

			if (checkBoxBottom.IsChecked == true)
			{
				double margin;
				if (!Double.TryParse(textBoxBottom.Text, out margin)) margin = 0;

				printjob.MarginBottom = PaperUtils.ConvertToPt(margin, comboBoxBottomUnit.SelectedIndex) / 72;
			}

			if (checkBoxPaper.IsChecked == true)
			{
				if (comboBoxPaper.SelectedIndex > 0)
				{
					// Entry 0 is never used because this branch requires an index above 0. Entries
					// 1 and up must follow the item order of comboBoxPaper.
					prnMsoPaperSize[] PaperType = new prnMsoPaperSize[] { prnMsoPaperSize.PRN_MSO_PAPER_LETTER, prnMsoPaperSize.PRN_MSO_PAPER_A3,
					  prnMsoPaperSize.PRN_MSO_PAPER_A4, prnMsoPaperSize.PRN_MSO_PAPER_A5, prnMsoPaperSize.PRN_MSO_PAPER_B4, prnMsoPaperSize.PRN_MSO_PAPER_B5,
					  prnMsoPaperSize.PRN_MSO_PAPER_LETTER, prnMsoPaperSize.PRN_MSO_PAPER_TABLOID, prnMsoPaperSize.PRN_MSO_PAPER_LEGAL, prnMsoPaperSize.PRN_MSO_PAPER_STATEMENT };

					printjob.PaperSize = PaperType[comboBoxPaper.SelectedIndex];
				}
				else
				{
					int unit = comboBoxWidthUnit.SelectedIndex;

					double pageWidth;
					if (!Double.TryParse(textBoxWidth.Text, out pageWidth)) pageWidth = 0;

					double pageHeight;
					if (!Double.TryParse(textBoxHeight.Text, out pageHeight)) pageHeight = 0;

					if (pageWidth <= 0 || pageHeight <= 0)
					{
						pageWidth = 612;
						pageHeight = 792;
						unit = 0;
					}

					PaperSize paper = new PaperSize(pageWidth, pageHeight, unit);
					if (comboBoxOrientation.SelectedIndex == 0)
					{
						if (paper.width > paper.height) paper = new PaperSize(paper.height, paper.width, paper.unit);
					}
					else
					{
						if (paper.height > paper.width) paper = new PaperSize(paper.height, paper.width, paper.unit);
					}

					// ConvertToPt yields points, and 72 pt make one inch. For example, 25.4 mm
					// gives 72 pt, then 1.0.
					printjob.PageWidth = PaperUtils.ConvertToPt(paper.width, paper.unit) / 72;
					printjob.PageHeight = PaperUtils.ConvertToPt(paper.height, paper.unit) / 72;
				}

				prnPaperOrientation[] PaperOrientation = new prnPaperOrientation[] { prnPaperOrientation.PRN_PAPER_ORIENT_PORTRAIT,
					  prnPaperOrientation.PRN_PAPER_ORIENT_LANDSCAPE };

				printjob.PaperOrientation = PaperOrientation[comboBoxOrientation.SelectedIndex];
			}
			// -----------------------------------------------------------------

			// -- Passwords ----------------------------------------------------
			if (textBoxPassword.Password.Length > 0) printjob.DocumentPassword = textBoxPassword.Password;

			// -- AddIn Timeout ----------------------------------------------------           
			int timeout = 0;
			// Same timeout rules as in GenerateCode, except that 120 is assigned like any other
			// value. For example 5 gives 5000, and both "infinite" and 0 give 86400000.
			if (textBoxAddInTimeout.Text == "infinite" ||
				Int32.TryParse(textBoxAddInTimeout.Text, out timeout))
			{
				if (timeout == 0) timeout = 86400;
				printjob.AddInTimeout = timeout * 1000;
			}

			// -- Macros -------------------------------------------------------
			if (checkBoxMacros.IsChecked == true) printjob.EnableAutoMacros = (checkBoxMacros.IsChecked == true);

			// -- Background Printing ------------------------------------------
			if (checkBoxBackground.IsChecked == false) printjob.PrintInBackground = (checkBoxBackground.IsChecked == true);

			// -- Revisions ----------------------------------------------------
			if (checkBoxRevisions.IsChecked == true)
			{
				printjob.PrintRevisions = (checkBoxRevisions.IsChecked == true);

				prnRevisionMode[] RevisionMode = new prnRevisionMode[] { prnRevisionMode.PRN_DEFAULT_REVISION,
					  prnRevisionMode.PRN_INLINE_REVISION, prnRevisionMode.PRN_BALLOON_REVISION };

				printjob.RevisionMode = RevisionMode[comboBoxRevisions.SelectedIndex];
			}

			// -- Open and Repair ----------------------------------------------
			if (checkBoxRepair.IsChecked == true) printjob.OpenAndRepair = (checkBoxRepair.IsChecked == true);

			// -- Read only ----------------------------------------------------
			if (checkBoxReadOnly.IsChecked == true) printjob.ReadOnly = (checkBoxReadOnly.IsChecked == true);

			// -- Fit Invalid Margins ------------------------------------------
			if (checkBoxFitMargins.IsChecked == false) printjob.FitInvalidMargins = (checkBoxFitMargins.IsChecked == true);

			// -- High Quality Mode for Graphics -------------------------------
			if (checkBoxQualityGraphics.IsChecked == true) printjob.HighQualityModeForGraphics = (checkBoxQualityGraphics.IsChecked == true);
		}

		/// <summary>
		/// Shared by the numeric text boxes, so every edit revalidates all fields and updates their
		/// highlight colours.
		/// </summary>
		private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
		{
			ValidateControls(ValidationMode.Highlight, null);
		}

		/// <summary>
		/// Copies the chosen index to the other three margin unit lists. Each copy raises that
		/// list's own handler, but those assign the same value again, so no further change is
		/// raised and the chain stops.
		/// </summary>
		private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex =
				comboBoxLeftUnit.SelectedIndex;
		}

		private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex =
				comboBoxRightUnit.SelectedIndex;
		}

		private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxLeftUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex =
				comboBoxTopUnit.SelectedIndex;
		}

		private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
				comboBoxBottomUnit.SelectedIndex;
		}

		/// <summary>
		/// Keeps the width and height units equal; only comboBoxWidthUnit is read when the custom
		/// size is used.
		/// </summary>
		private void comboBoxWidthUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxHeightUnit.SelectedIndex = comboBoxWidthUnit.SelectedIndex;
		}

		private void comboBoxHeightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			comboBoxWidthUnit.SelectedIndex = comboBoxHeightUnit.SelectedIndex;
		}

		/// <summary>
		/// Caps the list at nine levels. The displayed number is Count + 1, computed before the
		/// add, so a new entry is numbered one past the last existing level.
		/// </summary>
		private void buttonAdd_Click(object sender, RoutedEventArgs e)
		{
			if (bookmarks.Count >= 9)
			{
				MessageBox.Show("You cannot add any more levels.\nThe maximum number of levels is 9.", "Too Many Levels",
					MessageBoxButton.OK, MessageBoxImage.Hand);
			}
			else
			{
				WindowBookmarkLevel w = new WindowBookmarkLevel();
				w.Owner = Application.Current.MainWindow;

				// The dialog receives the live bookmarks list; the new style is appended only when
				// the dialog returns true.
				w.AddNew(bookmarks);
				if (w.ShowDialog() == true)
				{
					int index = bookmarks.Count + 1;

					bookmarks.Add(w.StyleName);
					listBoxBookmarks.Items.Add(String.Format("{0}: {1}", index.ToString(), w.StyleName));
				}
			}
		}

		private void buttonRemove_Click(object sender, RoutedEventArgs e)
		{
			// Exits unless exactly one item is selected, so the reverse loop below removes a
			// single entry.
			if (listBoxBookmarks.SelectedItems.Count != 1) return;

			// -- Always remove from the highest selected index first ----------
			for (int j = listBoxBookmarks.SelectedItems.Count - 1; j >= 0; j--)
			{
				// The position in Items is also the position in bookmarks, because every handler
				// adds, removes and replaces at matching indexes.
				int index = listBoxBookmarks.Items.IndexOf(listBoxBookmarks.SelectedItems[j]);

				bookmarks.RemoveAt(index);
				listBoxBookmarks.Items.RemoveAt(index);
			}

			// -- Need to unselect everything and re-create the numbers --------
			listBoxBookmarks.SelectedIndex = -1;
			// Rewrites every remaining item so that numbering stays contiguous, for example
			// removing level 2 of 3 turns "3: X" into "2: X".
			for (int j = 0; j < bookmarks.Count; j++)
			{
				listBoxBookmarks.Items[j] = String.Format("{0}: {1}", j + 1, bookmarks[j]);
			}
		}

		/// <summary>
		/// Edits one level in place; its number stays index + 1 and no other entry is renumbered.
		/// </summary>
		private void listBoxBookmarks_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
		{
			if (listBoxBookmarks.SelectedItems.Count != 1) return;

			int index = listBoxBookmarks.SelectedIndex;

			WindowBookmarkLevel w = new WindowBookmarkLevel();
			w.Owner = Application.Current.MainWindow;

			// The dialog receives the live bookmarks list and the index being edited; nothing
			// changes unless it returns true.
			w.EditExisting(bookmarks, index);
			if (w.ShowDialog() == true)
			{
				int n = index + 1;
				bookmarks[index] = w.StyleName;
				listBoxBookmarks.Items[index] = String.Format("{0}: {1}", n.ToString(), w.StyleName);
			}
		}

		// -- Private Data ---------------------------------------------------
		private bool loaded = false;
		private PaperUtils paperUtils;
		/// <summary>
		/// The brush to restore on fields that pass Highlight validation; it is null until
		/// Page_Loaded runs.
		/// </summary>
		private Brush normalTextBoxBackground;
		/// <summary>
		/// Style names in bookmark-level order; level n is at index n - 1, and the count is kept
		/// between 0 and 9 by buttonAdd.
		/// </summary>
		private List<string> bookmarks = new List<string>();
		// -------------------------------------------------------------------
	}
}
