using System;
using System.IO;
using System.Windows;

namespace PrinterExplorer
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
		public bool OpenAfterSave { get { return checkBoxOpen.IsChecked == true; } }

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			// Proposes the first TestPrinterN folder on the desktop that does not exist yet.
			var dir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			for (int i = 1; i <= 100; i++)
			{
				var testDir = System.IO.Path.Combine(dir, $"TestPrinter{i}");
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
