/*
 * Asks the user for a directory to save a project into and whether to open it afterwards. On load
 * it suggests the first unused TestProcessorN path on the desktop, a folder browser can replace
 * that path, and Save closes the window with a true DialogResult so the caller can read
 * SelectedPath and OpenAfterSave.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Forms;
using System.IO;

namespace ProcessorExplorer
{
	/// <summary>
	/// Interaction logic for WindowSaveProject.xaml
	/// </summary>
	public partial class WindowSaveProject : Window
	{
		public WindowSaveProject()
		{
			this.InitializeComponent();
		}

		public string SelectedPath { get { return textBoxDirectory.Text; } }
		/// <summary>
		/// IsChecked is a nullable bool, so an unchecked or indeterminate box both count as false.
		/// </summary>
		public bool OpenAfterSave { get { return checkBoxOpen.IsChecked == true; } }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			var dir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			// Tries TestProcessor1 to TestProcessor100 and stops at the first name taken by
			// neither a folder nor a file; if all 100 exist, the text box keeps its earlier
			// content.
			for (int i = 1; i <= 100; i++)
			{
				var testDir = System.IO.Path.Combine(dir, $"TestProcessor{i}");
				if (!Directory.Exists(testDir) && !File.Exists(testDir))
				{
					textBoxDirectory.Text = testDir;
					break;
				}
			}
		}

		private void buttonDirectory_Click(object sender, RoutedEventArgs e)
		{
			using (var dlg = new System.Windows.Forms.FolderBrowserDialog())
			{
				// Opens the browser at the path currently typed, so the user starts from the
				// suggestion.
				dlg.SelectedPath = textBoxDirectory.Text;
				if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
				{
					textBoxDirectory.Text = dlg.SelectedPath;
				}
			}
		}

		private void buttonSave_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = true;
		}
	}
}
