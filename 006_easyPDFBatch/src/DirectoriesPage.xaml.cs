/*
 * Edits the four folders of the first directory entry in the shared application data: watch,
 * output, archive and error. WriteToUI copies that entry into the text boxes. ReadFromUI replaces
 * the whole entry list with one entry built from them. Each Browse button fills its box from a
 * folder dialog. Only the first Loaded event fills the boxes, so text typed here survives later
 * trips back to this page.
 */
using System;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Forms;

namespace easyPDF_Batch
{
	public partial class DirectoriesPage : Page
	{
		/// <summary>
		/// Shared with the main window, which reads and saves this same instance.
		/// </summary>
		AppData appData;
		/// <summary>
		/// Set on the first Loaded event. Loaded is raised again each time the page is shown, and
		/// this flag keeps those later events from overwriting what the user typed.
		/// </summary>
		bool	loaded;
		
		public DirectoriesPage(AppData a_appData)
		{
			this.InitializeComponent();
			this.appData = a_appData;
			this.loaded = false;
		}
		public void WriteToUI()
		{
			if(appData.Directories.Count > 0)
			{
				DirectoryEntry entry = appData.Directories[0];
				this.textBoxWatch.Text		= entry.WatchDirectory;
				this.textBoxOutput.Text		= entry.OutputDirectory;
				this.textBoxArchive.Text	= entry.ArchiveDirectory;
				this.textBoxError.Text		= entry.ErrorDirectory;
			}
			else
			{
				// With no entries, all four boxes are cleared rather than keeping earlier text.
				this.textBoxWatch.Text		= this.textBoxOutput.Text = this.textBoxArchive.Text = this.textBoxError.Text = string.Empty;
			}
		}
		
		public void ReadFromUI()
		{
			// NOTE: only one directory entry is supported but the xml file can support several.
			
			DirectoryEntry entry = new DirectoryEntry();
			entry.WatchDirectory	= this.textBoxWatch.Text;
			entry.OutputDirectory	= this.textBoxOutput.Text;
			entry.ArchiveDirectory	= this.textBoxArchive.Text;
			entry.ErrorDirectory	= this.textBoxError.Text;
			// Clearing first drops any further entries loaded from the file, so after this call
			// the list holds exactly one entry.
			this.appData.Directories.Clear();
			this.appData.Directories.Add(entry);
		}
		private void ValidateUI()
		{
			if(this.loaded == false)
				return;
			
		}

		
		void Page_Loaded(object sender, RoutedEventArgs e)
		{
			if(this.loaded == false)
			{
				this.loaded = true;
				this.WriteToUI();
				ValidateUI();
			}
		}

		void buttonWatch_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				using(FolderBrowserDialog dialog = new FolderBrowserDialog())
				{
					dialog.Description = "Select a directory for your input files";
					dialog.SelectedPath = this.textBoxWatch.Text;
					if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						string folder = dialog.SelectedPath;
						// The watch box can hold several folders, one per line. The first pick
						// fills an empty box, and each later pick goes on a new line; the newline
						// is added only when the text does not already end with one.
						if(this.textBoxWatch.Text.Length == 0)
							this.textBoxWatch.Text = folder;
						else if(this.textBoxWatch.Text.EndsWith("\n"))
							this.textBoxWatch.Text = this.textBoxWatch.Text + folder;
						else
							this.textBoxWatch.Text = string.Format("{0}\n{1}", this.textBoxWatch.Text, folder);
					}
				}
			}
			catch
			{}			
		}

		void buttonOutput_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				using(FolderBrowserDialog dialog = new FolderBrowserDialog())
				{
					dialog.Description = "Select a directory for your output files";
					dialog.SelectedPath = this.textBoxOutput.Text;
					if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						string folder = dialog.SelectedPath;
						this.textBoxOutput.Text = folder;
					}
				}
			}
			catch
			{}			
		}

		void buttonArchive_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				using(FolderBrowserDialog dialog = new FolderBrowserDialog())
				{
					dialog.Description = "Select a directory where your input files are moved after a successful conversion";
					dialog.SelectedPath = this.textBoxArchive.Text;
					if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						string folder = dialog.SelectedPath;
						this.textBoxArchive.Text = folder;
					}
				}
			}
			catch
			{}			
		}

		void buttonError_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				using(FolderBrowserDialog dialog = new FolderBrowserDialog())
				{
					dialog.Description = "Select a directory where your input files are moved after a failed conversion";
					dialog.SelectedPath = this.textBoxError.Text;
					if(dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
					{
						string folder = dialog.SelectedPath;
						this.textBoxError.Text = folder;
					}
				}
			}
			catch
			{}			
		}		
	}
}
