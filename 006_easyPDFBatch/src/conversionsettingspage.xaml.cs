/*
 * Moves PDF conversion settings between appData.Printer and the controls of a WPF page. WriteToUI
 * fills the controls from the stored settings, and ReadFromUI writes them back, converting slider
 * steps, combo indexes and seconds into the stored values. ValidateUI marks bad input with red
 * borders and enables or hides dependent controls, but only once Page_Loaded has set loaded. The
 * real passwords live in openPw and ownerPw while the boxes show only a mask. A typed password is
 * checked when its box loses focus, and CanClose returns false while an edit is still waiting for
 * that check.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace easyPDF_Batch {
	// Interaction logic for ConversionSettingsPage.xaml
	public partial class ConversionSettingsPage : Page {
		/// <summary>
		/// Shared settings object; its Printer holds every value this page reads and writes.
		/// </summary>
		AppData appData;
		/// <summary>
		/// These two styles mark which unit button is selected, and the MetricPaper getter reads
		/// that choice back from the style reference.
		/// </summary>
		Style styleRadioSelected;
		Style styleRadioReleased;
		/// <summary>
		/// Set once by the first Page_Loaded; until then ValidateUI does nothing, and every
		/// MetricPaper assignment rebuilds the size list.
		/// </summary>
		bool loaded;
		/// <summary>
		/// Set by the password change handlers and cleared once the LostFocus handler has accepted,
		/// rejected or masked the typed text.
		/// </summary>
		bool ownerPwChanged;
		bool openPwChanged;
		/// <summary>
		/// Confirmed password values; ReadFromUI stores these, never the box contents, which may
		/// hold only the mask.
		/// </summary>
		string ownerPw;
		string openPw;
		/// <summary>
		/// Mask shown in a password box in place of a stored password, whatever that password's
		/// length.
		/// </summary>
		static string fakePassword = "******************";

		/// <summary>
		/// Builds the controls only; the settings are copied into them by WriteToUI on the first
		/// Page_Loaded.
		/// </summary>
		public ConversionSettingsPage( AppData a_appData) {
			InitializeComponent();

			styleRadioSelected = FindResource( "RADIO_BUTTON_SEL") as Style;
			styleRadioReleased = FindResource( "RADIO_BUTTON") as Style;

			appData = a_appData;

			expanderPaperSize.IsExpanded = true;
			loaded = false;
		}

		/// <summary>
		/// False while either password box has text that has not yet been handled by its LostFocus
		/// handler.
		/// </summary>
		public bool CanClose() {
			return !openPwChanged && !ownerPwChanged;
		}

		#region Helper functions

		/// <summary>
		/// Setting this swaps the button styles and refills the size combo with only the sizes of
		/// that unit, in AllPaperSizes order. It preselects Letter (imperial) or A4 (metric); if
		/// that size is missing, the index stays at -1, which leaves nothing selected.
		/// </summary>
		bool MetricPaper {
			get { return buttonMetric.Style == styleRadioSelected; }
			set {
				// After loading, setting the unit that is already selected returns at once, so the
				// list and the user's chosen size are kept.
				if (loaded && (buttonMetric.Style == styleRadioSelected) == value)
					return;
				if (!value) {
					buttonImperial.Style = styleRadioSelected;
					buttonMetric.Style = styleRadioReleased;
					comboPaperSize.Items.Clear();
					Int32 selIdx = -1;
					foreach (PaperSize p in appData.AllPaperSizes) {
						if (!p.MetricPaper) {
							comboPaperSize.Items.Add( p.Caption);
							if (p.SizeCode == Constants.PaperLetter)
								selIdx = comboPaperSize.Items.Count - 1;
						}
					}
					comboPaperSize.SelectedIndex = selIdx;
				}
				else {
					buttonMetric.Style = styleRadioSelected;
					buttonImperial.Style = styleRadioReleased;
					comboPaperSize.Items.Clear();
					Int32 selIdx = -1;
					foreach (PaperSize p in appData.AllPaperSizes) {
						if (p.MetricPaper) {
							comboPaperSize.Items.Add( p.Caption);
							if (p.SizeCode == Constants.PaperA4)
								selIdx = comboPaperSize.Items.Count - 1;
						}
					}
					comboPaperSize.SelectedIndex = selIdx;
				}
			}
		}

		#endregion

		#region Public Functions

		/// <summary>
		/// MetricPaper is set first because it rebuilds the size combo, and the stored size caption
		/// can only be picked after that.
		/// </summary>
		public void WriteToUI() {
			// Page Setup
			MetricPaper = appData.Printer.MetricPaper;
			try {
				String sizeCaption = null;
				// If several sizes share the code, the last caption wins; if none matches, the
				// setter's default size stays selected.
				foreach (PaperSize p in appData.AllPaperSizes) {
					if (p.SizeCode == appData.Printer.PaperSizeCode)
						sizeCaption = p.Caption;
				}
				if (sizeCaption != null)
					comboPaperSize.Text = sizeCaption;
			}
			catch {
			}
			// Combo index 0 is portrait and 1 is landscape; ReadFromUI uses the same mapping.
			comboOrientation.SelectedIndex = appData.Printer.PaperPortrait ? 0 : 1;

			// Attributes
			textBoxTitle.Text = appData.Printer.Title;
			textBoxAuthor.Text = appData.Printer.Author;
			textBoxSubject.Text = appData.Printer.Subject;
			textBoxKeywords.Text = appData.Printer.Keywords;

			// General Options
			if (appData.Printer.ImageQuality >= 95)
				sliderImageQuality.Value = 4.0;
			else if (appData.Printer.ImageQuality >= 75)
				sliderImageQuality.Value = 3.0;
			else if (appData.Printer.ImageQuality >= 60)
				sliderImageQuality.Value = 2.0;
			else
				sliderImageQuality.Value = 1.0;

			// Stored values fall into four slider steps by threshold, and ReadFromUI turns the
			// steps back into fixed values (quality 100/85/70/50, resolution 600/192/96/72). For
			// example, quality 80 shows step 3 and is saved as 85, and resolution 300 shows step 3
			// and is saved as 192.
			if (appData.Printer.ImageResolution >= 400)
				sliderImageResolution.Value = 4.0;
			else if (appData.Printer.ImageResolution >= 150)
				sliderImageResolution.Value = 3.0;
			else if (appData.Printer.ImageResolution >= 90)
				sliderImageResolution.Value = 2.0;
			else
				sliderImageResolution.Value = 1.0;

			checkBoxWordMarkups.IsChecked = appData.Printer.WordMarkups;
			comboExcelSheets.SelectedIndex = appData.Printer.ExcelAllSheets ? 1 : 0;
			textBoxExcelZoom.Text = appData.Printer.ExcelZoom.ToString();
			comboExcelFitWidth.Text = appData.Printer.ExcelFitPagesWide.ToString();
			checkBoxExcelFit.IsChecked = appData.Printer.ExcelFit;
			checkBoxHtmlBackground.IsChecked = appData.Printer.HtmlBackground;
			checkBoxHtmlFit.IsChecked = appData.Printer.HtmlFit;

			// Security
			checkOpenPassword.IsChecked = appData.Printer.OpenPassword.Length > 0;
			// The box gets only the mask; the real value goes to openPw, and the changed flag is
			// cleared afterwards so that writing the mask is not taken as a user edit.
			textBoxOpenPassword.Password = string.IsNullOrEmpty( appData.Printer.OpenPassword) ? string.Empty : fakePassword;
			openPw = appData.Printer.OpenPassword;
			openPwChanged = false;

			checkOwnerPassword.IsChecked = appData.Printer.OwnerPassword.Length > 0;
			textBoxOwnerPassword.Password = string.IsNullOrEmpty( appData.Printer.OwnerPassword) ? string.Empty : fakePassword;
			ownerPw = appData.Printer.OwnerPassword;
			ownerPwChanged = false;

			// Stored permission levels are divided back into combo indexes, the reverse of
			// ReadFromUI: PermPrint 2 becomes index 1, and PermModify 4 becomes index 1.
			comboPermPrint.SelectedIndex = appData.Printer.PermPrint / 2;
			comboPermExtract.SelectedIndex = appData.Printer.PermExtract / 2;
			comboPermModify.SelectedIndex = appData.Printer.PermModify / 4;

			// Standards
			comboPDFA.SelectedIndex = appData.Printer.PdfA;
			comboPDFX.SelectedIndex = appData.Printer.PdfX;
			checkCMYK.IsChecked = appData.Printer.IsCMYK;
			comboCMYK.SelectedIndex = appData.Printer.Profile;

			// Error Handling
			textBoxFileTimeout.Text = (appData.Printer.FileTimeout/1000).ToString();
			// Timeouts are stored in milliseconds and shown in whole seconds, and the integer
			// division drops the fraction, so 90500 shows as 90.
			textBoxPageTimeout.Text = (appData.Printer.PageTimeout/1000).ToString();

			// Validation
			textBoxExcelZoom.IsEnabled = !(checkBoxExcelFit.IsChecked ?? false);
			// Fit-to-width and zoom exclude each other, the same rule checkBoxExcelFit_Checked
			// applies.
			comboExcelFitWidth.IsEnabled = checkBoxExcelFit.IsChecked ?? false;
			ValidateUI();
		}

		/// <summary>
		/// Reverse of WriteToUI; fields whose text does not parse get fixed defaults instead of
		/// keeping their old value.
		/// </summary>
		public void ReadFromUI() {
			// Page Setup
			appData.Printer.MetricPaper = MetricPaper;
			Double db;
			try {
				// Looks the size up by caption; if the text matches no caption, PaperSizeCode
				// keeps its previous value.
				String sizeCaption = comboPaperSize.Text;
				foreach (PaperSize p in appData.AllPaperSizes) {
					if (p.Caption == sizeCaption)
						appData.Printer.PaperSizeCode = p.SizeCode;
				}
			}
			catch {
			}
			appData.Printer.PaperPortrait = comboOrientation.SelectedIndex == 0;

			// Attributes
			appData.Printer.Title = textBoxTitle.Text;
			appData.Printer.Author = textBoxAuthor.Text;
			appData.Printer.Subject = textBoxSubject.Text;
			appData.Printer.Keywords = textBoxKeywords.Text;

			// General Options
			if (sliderImageQuality.Value == 4.0)
				appData.Printer.ImageQuality = 100;
			else if (sliderImageQuality.Value == 3.0)
				appData.Printer.ImageQuality = 85;
			else if (sliderImageQuality.Value == 2.0)
				appData.Printer.ImageQuality = 70;
			else
				appData.Printer.ImageQuality = 50;

			// Only the exact step values 2, 3 and 4 are matched; any other slider value falls
			// through to the lowest setting.
			if (sliderImageResolution.Value == 4.0)
				appData.Printer.ImageResolution = 600;
			else if (sliderImageResolution.Value == 3.0)
				appData.Printer.ImageResolution = 192;
			else if (sliderImageResolution.Value == 2.0)
				appData.Printer.ImageResolution = 96;
			else appData.Printer.ImageResolution = 72;

			appData.Printer.WordMarkups = checkBoxWordMarkups.IsChecked ?? false;
			appData.Printer.ExcelAllSheets = comboExcelSheets.SelectedIndex == 1;
			// The number is rounded half up, so "12.6" is saved as 13; text that does not parse
			// gives 100.
			if (Double.TryParse( textBoxExcelZoom.Text, out db))
				appData.Printer.ExcelZoom = (Int32) (db + 0.5);
			else appData.Printer.ExcelZoom = 100;
			appData.Printer.ExcelFit = checkBoxExcelFit.IsChecked ?? false;
			// Text that does not parse gives one page wide.
			if (Double.TryParse( comboExcelFitWidth.Text, out db))
				appData.Printer.ExcelFitPagesWide = (Int32) (db + 0.5);
			else appData.Printer.ExcelFitPagesWide = 1;
			appData.Printer.HtmlBackground = checkBoxHtmlBackground.IsChecked ?? false;
			appData.Printer.HtmlFit = checkBoxHtmlFit.IsChecked ?? false;

			// Security
			if (checkOpenPassword.IsChecked ?? false)
				appData.Printer.OpenPassword = openPw;
			else appData.Printer.OpenPassword = string.Empty;

			// An unchecked box clears the stored password, even when ownerPw still holds a
			// confirmed value.
			if (checkOwnerPassword.IsChecked ?? false)
				appData.Printer.OwnerPassword = ownerPw;
			else appData.Printer.OwnerPassword = string.Empty;

			// Index 0 is not allowed, 1 is allowed: stored as the converter's levels (printing and
			// extraction 2, changes 4 for full permission; 0 for none).
			appData.Printer.PermPrint = comboPermPrint.SelectedIndex * 2;
			appData.Printer.PermExtract = comboPermExtract.SelectedIndex * 2;
			appData.Printer.PermModify = comboPermModify.SelectedIndex * 4;

			// Standards
			appData.Printer.PdfA = comboPDFA.SelectedIndex;
			appData.Printer.PdfX = comboPDFX.SelectedIndex;
			appData.Printer.IsCMYK = checkCMYK.IsChecked ?? false;
			appData.Printer.Profile = comboCMYK.SelectedIndex;

			// Error Handling
			if (Double.TryParse( textBoxFileTimeout.Text, out db) && db >= 0.0)
				appData.Printer.FileTimeout = (Int32) (db*1000 + 0.5);
			else appData.Printer.FileTimeout = 5*60*1000;

			// Seconds are turned into milliseconds with rounding, so "2.5" becomes 2500; negative
			// or unparsable text gives 300000, which is five minutes.
			if (Double.TryParse( textBoxPageTimeout.Text, out db) && db >= 0.0)
				appData.Printer.PageTimeout = (Int32) (db*1000 + 0.5);
			else appData.Printer.PageTimeout = 5*60*1000;
		}

		/// <summary>
		/// Recomputes every validation border and every dependent enable and visibility state from
		/// the current controls.
		/// </summary>
		void ValidateUI() {
			if (!loaded)
				return;
			Int32 value;

			// Validate unsigned integers
			borderExcelZoom.BorderBrush = Int32.TryParse( textBoxExcelZoom.Text, out value) ? null : Brushes.Red;
			// A null brush removes the red border. These fields must parse as Int32, so "1.5" is
			// marked red here even though ReadFromUI would accept it as a double.
			borderExcelFitWidth.BorderBrush = Int32.TryParse( comboExcelFitWidth.Text, out value) ? null : Brushes.Red;
			// Timeouts must also be zero or more.
			borderFileTimeout.BorderBrush = Int32.TryParse( textBoxFileTimeout.Text, out value) && value >= 0 ? null : Brushes.Red;
			borderPageTimeout.BorderBrush = Int32.TryParse( textBoxPageTimeout.Text, out value) && value >= 0 ? null : Brushes.Red;

			// A password is valid when its box is unchecked or when a confirmed value exists. A
			// null IsChecked does not count as unchecked here.
			Boolean openPasswordValid = (checkOpenPassword.IsChecked == false) || (openPw != null && openPw.Length > 0);
			Boolean ownerPasswordValid = (checkOwnerPassword.IsChecked == false) || (ownerPw != null && ownerPw.Length > 0);
			// When both passwords are on and equal, both are marked invalid; this includes the
			// case where both are empty.
			if ((checkOpenPassword.IsChecked ?? false) && (checkOwnerPassword.IsChecked ?? false) &&
				openPw == ownerPw) {
				openPasswordValid = false;
				ownerPasswordValid = false;
			}
			borderOpenPassword.BorderBrush = openPasswordValid ? null : Brushes.Red;
			borderOwnerPassword.BorderBrush = ownerPasswordValid ? null : Brushes.Red;

			// Security
			textBoxOpenPassword.IsEnabled = labelOpenPassword.IsEnabled = checkOpenPassword.IsChecked ?? false;
			// The owner-password checkbox also turns on the three permission combos and their
			// labels.
			textBoxOwnerPassword.IsEnabled = labelOwnerPassword.IsEnabled = labelPermissions.IsEnabled =
			                                 labelPermPrint.IsEnabled = comboPermPrint.IsEnabled = labelPermExtract.IsEnabled =
			                                 comboPermExtract.IsEnabled =
			                                 labelPermModify.IsEnabled = comboPermModify.IsEnabled = checkOwnerPassword.IsChecked ?? false;

			// Standards
			checkCMYK.Visibility = comboPDFX.SelectedIndex > 0 ? Visibility.Collapsed : Visibility.Visible;
			// With PDF/X chosen, the CMYK checkbox is hidden and a label shows in its place.
			labelCMYK.Visibility = comboPDFX.SelectedIndex > 0 ? Visibility.Visible : Visibility.Collapsed;
			checkCMYK.IsEnabled = comboPDFA.SelectedIndex > 0 && comboPDFX.SelectedIndex == 0;
			// && binds before ||, so the profile combo is enabled for PDF/A with CMYK checked, or
			// for any PDF/X choice.
			comboCMYK.IsEnabled = comboPDFA.SelectedIndex > 0 && (checkCMYK.IsChecked ?? false) || comboPDFX.SelectedIndex > 0;
		}

		#endregion

		private void buttonImperial_Click( object sender, RoutedEventArgs e) {
			MetricPaper = false;
		}

		private void buttonMetric_Click( object sender, RoutedEventArgs e) {
			MetricPaper = true;
		}

		/// <summary>
		/// Choosing a page width turns fit-to-width on.
		/// </summary>
		private void comboExcelFitWidth_SelectionChanged( object sender, SelectionChangedEventArgs e) {
			checkBoxExcelFit.IsChecked = true;
		}

		private void textBox_TextChanged( object sender, TextChangedEventArgs e) {
			ValidateUI();
		}

		/// <summary>
		/// The first load copies in the settings. Later loads show the masks again and clear the
		/// changed flags, which throws away any password edit that was never confirmed. Each value
		/// is saved before the box is reset and written back after it.
		/// </summary>
		private void Page_Loaded( object sender, RoutedEventArgs e) {
			if (!loaded) {
				loaded = true;
				WriteToUI();
			}
			else {
				String pw = ownerPw;
				textBoxOwnerPassword.Password = string.IsNullOrEmpty( pw) ? string.Empty : fakePassword;
				ownerPw = pw;
				ownerPwChanged = false;

				pw = openPw;
				textBoxOpenPassword.Password = string.IsNullOrEmpty( pw) ? string.Empty : fakePassword;
				openPw = pw;
				openPwChanged = false;
			}
		}

		private void comboPDFAX_SelectionChanged( object sender, SelectionChangedEventArgs e) {
			ValidateUI();
		}

		private void checkCMYK_Checked( object sender, RoutedEventArgs e) {
			ValidateUI();
		}

		private void password_Checked( object sender, RoutedEventArgs e) {
			ValidateUI();
		}

		/// <summary>
		/// Marks a pending edit, which keeps CanClose false until LostFocus handles it.
		/// </summary>
		private void ownerPassword_Changed( object sender, RoutedEventArgs e) {
			ownerPwChanged = true;
		}

		/// <summary>
		/// Empty text clears and unchecks the owner password. Text equal to the confirmed open
		/// password is refused the same way, with an error message. Any other text must be typed
		/// again in the confirmation dialog; if that succeeds it is stored and masked, otherwise it
		/// is cleared and unchecked.
		/// </summary>
		private void textBoxOwnerPassword_LostFocus( object sender, RoutedEventArgs e) {
			if (ownerPwChanged) {
				String pw = textBoxOwnerPassword.Password;
				if (pw.Length > 0) {
					// Compares against the confirmed openPw, not whatever is in the open-password
					// box.
					if (pw == openPw) {
						MessageBox.Show( "Owner password and open password must be different.", "Invalid Password",
						                MessageBoxButton.OK, MessageBoxImage.Error);
						textBoxOwnerPassword.Password = string.Empty;
						ownerPw = string.Empty;
						ownerPwChanged = false;
						checkOwnerPassword.IsChecked = false;
						ValidateUI();
					}
					else {
						// A null ShowDialog result is treated like a cancel.
						var w = new ConfirmPasswordWindow {ExpectedPassword = pw, Owner = Application.Current.MainWindow};
						if (w.ShowDialog() ?? false) {
							try {
								textBoxOwnerPassword.Password = string.IsNullOrEmpty( pw) ? string.Empty : fakePassword;
							}
							catch {
							}
							ownerPw = pw;
							ownerPwChanged = false;
							ValidateUI();
						}
						else {
							textBoxOwnerPassword.Password = string.Empty;
							ownerPw = string.Empty;
							ownerPwChanged = false;
							checkOwnerPassword.IsChecked = false;
							ValidateUI();
						}
					}
				}
				else {
					textBoxOwnerPassword.Password = string.Empty;
					ownerPw = string.Empty;
					ownerPwChanged = false;
					checkOwnerPassword.IsChecked = false;
					ValidateUI();
				}
			}
		}

		private void openPassword_Changed( object sender, RoutedEventArgs e) {
			openPwChanged = true;
		}

		/// <summary>
		/// Same flow as the owner-password handler, with the two passwords swapped.
		/// </summary>
		private void textBoxOpenPassword_LostFocus( object sender, RoutedEventArgs e) {
			if (openPwChanged) {
				String pw = textBoxOpenPassword.Password;
				if (pw.Length > 0) {
					if (pw == ownerPw) {
						MessageBox.Show( "Owner password and open password must be different.", "Invalid Password",
						                MessageBoxButton.OK, MessageBoxImage.Error);
						textBoxOpenPassword.Password = string.Empty;
						openPw = string.Empty;
						openPwChanged = false;
						checkOpenPassword.IsChecked = false;
						ValidateUI();
					}
					else {
						var w = new ConfirmPasswordWindow {ExpectedPassword = pw, Owner = Application.Current.MainWindow};
						if (w.ShowDialog() ?? false) {
							try {
								textBoxOpenPassword.Password = string.IsNullOrEmpty( pw) ? string.Empty : fakePassword;
							}
							catch {
							}
							openPw = pw;
							openPwChanged = false;
							ValidateUI();
						}
						else {
							textBoxOpenPassword.Password = string.Empty;
							openPw = string.Empty;
							openPwChanged = false;
							checkOpenPassword.IsChecked = false;
							ValidateUI();
						}
					}
				}
				else {
					textBoxOpenPassword.Password = string.Empty;
					openPw = string.Empty;
					openPwChanged = false;
					checkOpenPassword.IsChecked = false;
					ValidateUI();
				}
			}
		}

		/// <summary>
		/// Return moves focus to the next control, so LostFocus runs and starts the confirmation.
		/// Marking the event handled stops Return from being processed further.
		/// </summary>
		private void textBoxOpenPassword_KeyDown( object sender, System.Windows.Input.KeyEventArgs e) {
			if (e.Key == System.Windows.Input.Key.Return) {
				textBoxOpenPassword.MoveFocus( new System.Windows.Input.TraversalRequest( System.Windows.Input.FocusNavigationDirection.Next));
				e.Handled = true;
			}
		}

		private void textBoxOwnerPassword_KeyDown( object sender, System.Windows.Input.KeyEventArgs e) {
			if (e.Key == System.Windows.Input.Key.Return) {
				textBoxOwnerPassword.MoveFocus( new System.Windows.Input.TraversalRequest( System.Windows.Input.FocusNavigationDirection.Next));
				e.Handled = true;
			}
		}

		/// <summary>
		/// Fit-to-width turns the zoom box off and the page-width combo on, and unchecking does the
		/// opposite.
		/// </summary>
		private void checkBoxExcelFit_Checked( object sender, RoutedEventArgs e) {
			textBoxExcelZoom.IsEnabled = !(checkBoxExcelFit.IsChecked ?? false);
			comboExcelFitWidth.IsEnabled = checkBoxExcelFit.IsChecked ?? false;
		}
	}
}
