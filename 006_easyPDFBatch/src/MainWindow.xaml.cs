/*
 * Hosts the batch converter's main window: a tab bar that switches between the directory,
 * conversion-settings and log pages, which all share one AppData. A Start button validates and
 * saves the settings and then starts a Watcher. Settings are loaded from an XML file under the
 * user's application data folder when the window loads. They are saved when conversion starts and
 * when the window closes. The Watcher reports start, end, progress, log lines and stop through
 * callbacks that may arrive on another thread, and each callback re-invokes itself on the UI
 * thread. Progress and end callbacks also carry a flag object through which a Stop or Cancel click
 * is passed back to the watcher.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.IO;

namespace easyPDF_Batch
{
	public partial class MainWindow : Window
	{
		// CONSTANTS
		public enum MainPage
		{
			/// <summary>
			/// Converting shows the log with the progress frame and starts watching; the other
			/// values are ordinary tabs.
			/// </summary>
			Converting, 
			Directories,
			ConversionSettings,
			Log
		}
		
		// MEMBER FIELDS
		string					configFileName;
		AppData					appData;
		/// <summary>
		/// Its name is what ReadFromUI stores in AppData.CurrentPage, e.g. "ConversionSettings".
		/// </summary>
		MainPage				currentPage;
		ConversionSettingsPage	conversionSettingsPage;
		ProgressPage			progressPage;
		DirectoriesPage			directoriesPage;
		LogPage					logPage;
		/// <summary>
		/// Null while idle. StartWatching sets it and WatchStopped clears it, so buttonStart_Click
		/// uses it to choose between starting and stopping.
		/// </summary>
		Watcher					watcher;
		/// <summary>
		/// Set by the Start button while watching and reset by StartWatching. The progress and end
		/// callbacks copy it into the watcher's cancel flag.
		/// </summary>
		volatile bool			cancelClicked;
		/// <summary>
		/// Released and selected looks for the tab and Start buttons. ActivatePage resets all four
		/// buttons to released, then marks one as selected.
		/// </summary>
		Style					styleRadioReleased;
		Style					styleRadioSelected;

		// MEMBER METHODS

		#region Construction
		public MainWindow()
		{
			this.InitializeComponent();
			
			// get style resources
			this.styleRadioSelected = this.FindResource("RADIO_BUTTON_SEL") as Style;
			this.styleRadioReleased = this.FindResource("RADIO_BUTTON") as Style;
			
			// set title
			this.Title = "easyPDF Batch for easyPDF SDK 8";
			
			// get configuration file for reading prefs
			string configDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Contoso Labs\\Contoso easyPDF Batch 8");
		
			// create config directory if it doesn't exist
			if(!Directory.Exists(configDirectory))
			{
				try
				{
					// Failure to create the folder is swallowed so the window still opens.
					Directory.CreateDirectory(configDirectory);
				}
				catch
				{}
			}
		
			// config file name config
			this.configFileName = Path.Combine(configDirectory, "easyPDF-Batch.xml");

			// set the first tab
			this.currentPage = MainPage.Directories;
			
			// instantiate app data
			this.appData = new AppData();

			// instantiate directories tab
			this.directoriesPage = new DirectoriesPage(this.appData);

			// instantiate the log tab
			this.logPage = new LogPage();

			// instantiate the conversion settings page
			this.conversionSettingsPage = new ConversionSettingsPage(this.appData);

			// instantiate the progress page
			this.progressPage = new ProgressPage();
		}
		#endregion

		#region Settings and UI synching
		/// <summary>
		/// Pulls every page's edits into the shared AppData and records the current tab. It must
		/// run before Save so the file reflects what is on screen.
		/// </summary>
		void ReadFromUI()
		{
			// read current page
			this.appData.CurrentPage = this.currentPage.ToString();
			
			// read directories page
			directoriesPage.ReadFromUI();
			
			// read conversion settings page
			conversionSettingsPage.ReadFromUI();
		}

		/// <summary>
		/// Pushes AppData into the pages and reopens the saved tab. A saved "Log", "Converting" or
		/// unknown value falls to the default and opens Directories, so the app never starts
		/// converting or on the log at launch.
		/// </summary>
		void WriteToUI()
		{
			// write directories page
			this.directoriesPage.WriteToUI();
			
			// write conversion settings page
			this.conversionSettingsPage.WriteToUI();

			// write current tab
			switch(this.appData.CurrentPage)
			{
				case "Directories":
					this.ActivatePage(MainPage.Directories);
					break;
				case "ConversionSettings":
					this.ActivatePage(MainPage.ConversionSettings);
					break;
				default:
					this.ActivatePage(MainPage.Directories);
					break;
			}
		}
		#endregion
		
		#region Page and button management
		/// <summary>
		/// Switches the tab and the button styling. For Converting it first reads the UI, then
		/// validates and saves the settings. A failed validation returns before currentPage
		/// changes, and by then ValidateSettings has already moved to the Directories page and
		/// shown an error.
		/// </summary>
		private void ActivatePage(MainPage page)
		{
			if(page == MainPage.Converting)
			{
				this.ReadFromUI();
				if(this.ValidateSettings() == false)
					return;
				
				this.appData.Save(this.configFileName);
			}
			
			// Set before the switch, so StartWatching's failure path sees Converting as the
			// current page.
			this.currentPage = page;
			
			// de-select Start and tab buttons
			this.buttonStart.Style						= this.buttonDirectorySettings.Style = this.buttonConversionSettings.Style = this.buttonLog.Style = this.styleRadioReleased;
			
			// hide tab buttons while converting
			this.buttonDirectorySettings.Visibility		= this.buttonConversionSettings.Visibility = this.buttonLog.Visibility = (page == MainPage.Converting) ? Visibility.Collapsed : Visibility.Visible;
			
			// navigate the page frame to the correct page
			switch(page)
			{
				case MainPage.Converting:
					// select Start button
					this.buttonStart.Style				= this.styleRadioSelected;
					
					// show progress page
					this.frameProgress.Navigate(this.progressPage);
					this.frameProgress.Visibility		= Visibility.Visible;
					// During a run the log fills the main frame, with progress shown in the
					// separate progress frame.
					this.frameMain.Navigate(this.logPage);
					
					// start watching
					this.StartWatching();
					break;
				
				case MainPage.Directories:
					
					// hide progress page
					this.frameProgress.Visibility		= Visibility.Collapsed;
					
					// select button
					this.buttonDirectorySettings.Style	= this.styleRadioSelected;
					
					// navigate to page
					this.frameMain.Navigate(this.directoriesPage);

					break;

				case MainPage.ConversionSettings:
					
					// hide progress page
					this.frameProgress.Visibility		= Visibility.Collapsed;
					
					// select button
					this.buttonConversionSettings.Style	= this.styleRadioSelected;
					
					// navigate to page
					this.frameMain.Navigate(this.conversionSettingsPage);

					break;

				case MainPage.Log:
					
					// hide progress page
					this.frameProgress.Visibility		= Visibility.Collapsed;
					
					// select button
					this.buttonLog.Style	= this.styleRadioSelected;
					
					// navigate to page
					this.frameMain.Navigate(this.logPage);

					break;
				// Not reached by any of the four enum values; it falls back to showing the log.
				default:
					this.frameProgress.Visibility		= Visibility.Collapsed;
					this.buttonLog.Style				= this.styleRadioSelected;
					
					// navigate to page
					this.frameMain.Navigate(this.logPage);
					break;
			}
		}
		
		private void buttonStart_Click(object sender, RoutedEventArgs e)
		{
			// A null watcher means idle, so the click starts a run; otherwise the click becomes a
			// stop request.
			if(this.watcher == null)
				this.ActivatePage(MainPage.Converting);
			else
			{
				// The flag is picked up by the next progress or end callback. The button stays
				// disabled until WatchStopped re-enables it.
				this.cancelClicked				= true;
				this.buttonStart.IsEnabled		= false;
				progressPage.Canceling();
				
				// Stop after current item...
				watcher.StopWatching();
			}
		}
		
		private void buttonDirectorySettings_Click(object sender, RoutedEventArgs e)
		{
			this.ActivatePage(MainPage.Directories);
		}
		
		private void buttonConversionSettings_Click(object sender, RoutedEventArgs e)
		{
			this.ActivatePage(MainPage.ConversionSettings);
		}

		private void buttonLog_Click(object sender, RoutedEventArgs e)
		{
			this.ActivatePage(MainPage.Log);
		}
		
		#endregion
		
		#region Load and Save
		
		void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// read settings
			try
			{
				// Load and WriteToUI sit in separate catch blocks, so a missing or unreadable file
				// still lets the pages show whatever AppData holds.
				this.appData.Load(this.configFileName);
			}
			catch
			{}
			
			// update the UI
			try
			{
				this.WriteToUI();
			}
			catch
			{}
		}

		void Window_Closed(object sender, EventArgs e)
		{
			// update data from UI
			try
			{
				// ReadFromUI runs first so edits made since the last start reach the file. Any
				// failure is swallowed because the window is already closed.
				this.ReadFromUI();
				
				// save settings
				this.appData.Save(this.configFileName);
			}
			catch
			{}
		}
		
		static void ErrorMessage(string message)
		{
			MessageBox.Show(message, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Hand);
		}

		static void InfoMessage(string message)
		{
			MessageBox.Show(message, Application.Current.MainWindow.Title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
		}

		static bool CheckFolder(string dirname)
		{
			// Returns false for null, for an empty string, or for a path that is not an existing
			// directory.
			if(dirname == null || dirname.Length == 0 || Directory.Exists(dirname) == false)
				return false;
			return true;
		}
		
		static bool SameFolders(string dir1, string dir2)
		{
			// One trailing separator is stripped through GetDirectoryName before a
			// case-insensitive compare, so C:\Out\ and c:\out match.
			if(dir1 != null && dir1.Length > 0 && dir1[dir1.Length - 1] == Path.DirectorySeparatorChar)
				dir1 = Path.GetDirectoryName(dir1);
			if(dir2 != null && dir2.Length > 0 && dir2[dir2.Length - 1] == Path.DirectorySeparatorChar)
				dir2 = Path.GetDirectoryName(dir2);
			return string.Compare(dir1, dir2, true) == 0;
		}
		
		static bool FolderUnder(string dir, string dirBase)
		{
			if(dir != null && dir.Length > 0 && dir[dir.Length - 1] == Path.DirectorySeparatorChar)
				dir = Path.GetDirectoryName(dir);
			if(dirBase != null && dirBase.Length > 0 && dirBase[dirBase.Length - 1] == Path.DirectorySeparatorChar)
				dirBase = Path.GetDirectoryName(dirBase);
			// True only when dir is longer than dirBase, has a separator right after the base, and
			// starts with the base ignoring case. For example, C:\Data\In under C:\Data has length
			// 10 > 7 and dir[7] is '\', so the result is true. C:\DataIn fails because dir[7] is
			// 'I'.
			return dir.Length > dirBase.Length && dir[dirBase.Length] == Path.DirectorySeparatorChar && string.Compare(dirBase, dir.Substring(0, dirBase.Length), true) == 0;
		}
		
		static bool FileUnder(string filename, string dirBase)
		{
			// The same prefix test applies to a file path, since only the string form is compared.
			return FolderUnder(filename, dirBase);
		}
		
		
		#endregion
		
		#region Watcher: get settings, start, misc callbacks
		/// <summary>
		/// Checks only the first directory entry, in a fixed order, and stops at the first check
		/// that fails. That check switches to the Directories page and shows its own message. Only
		/// the watch folder is compared with the other three folders, so output, archive and error
		/// may share a folder.
		/// </summary>
		private bool ValidateSettings()
		{
			// check that a directory entry exists
			if(this.appData.Directories.Count == 0)
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: You must specify at least one input folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			
			// obtain the first directories entry
			DirectoryEntry entry = this.appData.Directories[0];
			
			// check directory folders
			if(CheckFolder(entry.WatchDirectory) == false)
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: Invalid input folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			if(CheckFolder(entry.OutputDirectory) == false)
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: Invalid output folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			if(CheckFolder(entry.ArchiveDirectory) == false)
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: Invalid archive folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			if(CheckFolder(entry.ErrorDirectory) == false)
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: Invalid error folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			
			// check common directories
			if(SameFolders(entry.OutputDirectory, entry.WatchDirectory))
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: The input folder should be different than the output folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			if(SameFolders(entry.ArchiveDirectory, entry.WatchDirectory))
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: The input folder should be different than the archive folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			if(SameFolders(entry.ErrorDirectory, entry.WatchDirectory))
			{
				this.ActivatePage(MainPage.Directories);
				MessageBox.Show("Error: The input folder should be different than the error folder", "Invalid Settings Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				return false;
			}
			return true;
		}
		
		private void StartWatching()
		{
			// A second call while a watcher exists does nothing.
			if(this.watcher != null)
				return;
			try
			{
				// Cleared before the new run so a stop from an earlier run does not cancel this
				// one at once.
				this.cancelClicked = false;
				
				// create watcher
				this.watcher = new Watcher(this.appData);
				// Handlers are attached before StartWatching so no early event is missed.
				this.watcher.OnConversionStarted	+=	ConversionStarted;
				this.watcher.OnConversionEnded		+=	ConversionEnded;
				this.watcher.OnFilesProgress		+=	UpdateFilesProgress;
				this.watcher.OnPageProgress			+=	UpdatePageProgress;
				this.watcher.OnLog					+=	UpdateLog;
				this.watcher.OnStopped				+=	WatchStopped;
				
				this.progressPage.Watching();
				this.buttonStartLabel1.Text = "Stop";
				
				// start watching
				this.watcher.StartWatching();
				
			}
			catch
			{
				// If the Watcher constructor threw, watcher is still null, WatchStopped does
				// nothing and the page is still Converting, so the block below restores the Start
				// button and shows the log. If watcher was already assigned, WatchStopped clears
				// it and shows the log itself, so the check below is skipped.
				MessageBox.Show("Fatal error: easyPDF could not be initialized", "Error", MessageBoxButton.OK, MessageBoxImage.Exclamation);
				this.WatchStopped();
				if(this.currentPage == MainPage.Converting)
				{
					this.buttonStartLabel1.Text = "Start";
					this.buttonStart.IsEnabled = true;
					this.ActivatePage(MainPage.Log);
				}
			}
		}

		/// <summary>
		/// Relabels the button "Cancel" when a file begins converting. Dispatcher.Invoke is
		/// synchronous, so the calling thread waits until this UI update has run.
		/// </summary>
		public void ConversionStarted()
		{
			// update user interface from secondary thread
			if(this.Dispatcher.CheckAccess() == false)
			{
				// queue invocation
				this.Dispatcher.Invoke(new Watcher.ConversionStartedDelegate(ConversionStarted), null);
				return;
			}
			
			this.buttonStartLabel1.Text = "Cancel";
		}
		
		/// <summary>
		/// Runs when a file finishes. If Stop was clicked, it sets the flag for the watcher and
		/// keeps the Cancel label; otherwise the label returns to "Stop" and the progress page to
		/// its waiting state. Because Invoke blocks, the flag is set before the watcher's call
		/// returns.
		/// </summary>
		public void ConversionEnded(Converter.BoolObj isCanceled)
		{
			// update user interface from secondary thread
			if(this.Dispatcher.CheckAccess() == false)
			{
				// queue invocation
				this.Dispatcher.Invoke(new Watcher.ConversionEndedDelegate(ConversionEnded), new object[] { isCanceled });
				return;
			}
			
			if(this.cancelClicked)
			{
				isCanceled.value = true;
				return;
			}
			else
			{	
				this.buttonStartLabel1.Text = "Stop";
				this.progressPage.Watching();
			}
		}
		
		/// <summary>
		/// Only the first call for a run acts: it clears watcher, restores the Start button and
		/// shows the log tab. Any later call finds watcher null and does nothing.
		/// </summary>
		public void WatchStopped()
		{
			// update user interface from secondary thread
			if(this.Dispatcher.CheckAccess() == false)
			{
				// queue invocation
				this.Dispatcher.Invoke(new Watcher.StopDelegate(WatchStopped), null);
				return;
			}
			if(this.watcher != null)
			{
				this.watcher = null;
				this.buttonStartLabel1.Text = "Start";
				this.buttonStart.IsEnabled = true;
				
				// show the same log tab as the Convert page
				this.ActivatePage(MainPage.Log);
			}
		}
		#endregion
		
		#region UI updating
		/// <summary>
		/// fileIndex is zero-based and the progress page gets it one-based, so index 0 of 5 shows
		/// as file 1 of 5. Since Invoke waits for this method to finish, isCanceled is set before
		/// the watcher continues.
		/// </summary>
		public void UpdateFilesProgress(string filename, int fileIndex, int filesCount, Converter.BoolObj isCanceled)
		{
			// update user interface from secondary thread
			if(this.Dispatcher.CheckAccess() == false)
			{
				// queue invocation
				this.Dispatcher.Invoke(new Watcher.FilesProgressDelegate(UpdateFilesProgress), new object[] { filename, fileIndex, filesCount, isCanceled });
				return;
			}

			this.progressPage.UpdateFilesProgress(filename, fileIndex + 1, filesCount);
			
			if(this.cancelClicked)
				isCanceled.value = true;
		}
		
		public void UpdatePageProgress(int pageNumber, Converter.BoolObj isCanceled)
		{
			// update user interface from secondary thread
			if(this.Dispatcher.CheckAccess() == false)
			{
				// queue invocation
				this.Dispatcher.Invoke(new Converter.PagesProgressDelegate(UpdatePageProgress), new object[] { pageNumber, isCanceled });
				return;
			}

			// Page numbers are also shown one-based, so page 0 is shown as 1.
			this.progressPage.UpdatePageProgress(pageNumber + 1);			
			
			if(this.cancelClicked)
				isCanceled.value = true;
		}
		
		/// <summary>
		/// Appends one row per call to the log page, which keeps the same instance across runs
		/// until it is cleared.
		/// </summary>
		public void UpdateLog(string filename, string message)
		{
			// update user interface from secondary thread
			if(this.Dispatcher.CheckAccess() == false)
			{
				// queue invocation
				this.Dispatcher.Invoke(new Watcher.LogDelegate(UpdateLog), new object[] { filename, message });
				return;
			}
			
			// append a log entry
			this.logPage.Add(filename, message);
		}
		#endregion

		/// <summary>
		/// Only the conversion settings page can veto closing, and only while it is shown; CanClose
		/// returning false cancels the close.
		/// </summary>
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// validate on close only if the conversion settings page is active
			if(this.currentPage == MainPage.ConversionSettings && this.conversionSettingsPage != null && this.conversionSettingsPage.CanClose() == false)
				e.Cancel = true;
		}
	}
}
