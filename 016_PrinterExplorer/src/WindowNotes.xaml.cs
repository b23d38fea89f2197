using System.Windows;

namespace PrinterExplorer
{
	/// <summary>
	/// Shows a page of notes given as HTML.
	/// </summary>
	public partial class WindowNotes : Window
	{
		private string html = string.Empty;

		public WindowNotes()
		{
			this.InitializeComponent();
		}

		/// <summary>
		/// The page is shown once the window has loaded.
		/// </summary>
		public string Html
		{
			set { this.html = value; }
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			this.webBrowser.NavigateToString(this.html);
		}
	}
}
