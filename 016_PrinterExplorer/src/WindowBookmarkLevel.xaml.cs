using System;
using System.Collections.Generic;
using System.Windows;

namespace PrinterExplorer
{
	/// <summary>
	/// Asks for the Word style name of one bookmark level, either for a new level after the
	/// existing ones or for an existing level.
	/// </summary>
	public partial class WindowBookmarkLevel : Window
	{
		public WindowBookmarkLevel()
		{
			this.InitializeComponent();
		}

		public string StyleName { get { return textBoxStyleName.Text; } }

		public void AddNew(List<string> bookmarks)
		{
			int level = bookmarks.Count + 1;
			textBlockLevel.Text = String.Format("Level {0}", level);
			textBoxStyleName.Text = String.Format("Heading {0}", level);
		}

		public void EditExisting(List<string> bookmarks, int index)
		{
			textBlockLevel.Text = String.Format("Level {0}", index + 1);
			textBoxStyleName.Text = bookmarks[index];
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			if (textBoxStyleName.Text.Length == 0)
				return;
			DialogResult = true;
		}
	}
}
