/*
 * Lets the user pick a folder to save a project into and choose whether to open it afterwards,
 * offering a free desktop folder as the default; the caller reads SelectedPath and OpenAfterSave
 * once ShowDialog returns true.
 */
using System;
using System.IO;
using System.Windows;

namespace PDF2ImageExplorer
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
			// Offers the first of TestPDF2Image1 .. TestPDF2Image100 on the desktop that is free.
			string dir = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
			for (int i = 1; i <= 100; i++)
			{
				string testDir = System.IO.Path.Combine(dir, "TestPDF2Image" + i);
				// A file with the candidate name also blocks it; if all 100 names are taken, the
				// text box keeps its default content.
				if (!Directory.Exists(testDir) && !File.Exists(testDir))
				{
					textBoxDirectory.Text = testDir;
					break;
				}
			}
		}

		private void buttonDirectory_Click(object sender, RoutedEventArgs e)
		{
			using (System.Windows.Forms.FolderBrowserDialog dlg = new System.Windows.Forms.FolderBrowserDialog())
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
			// Setting DialogResult closes a window shown through ShowDialog and makes ShowDialog
			// return true.
			DialogResult = true;
		}
	}
}
