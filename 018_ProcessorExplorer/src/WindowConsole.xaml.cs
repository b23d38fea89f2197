/*
 * Code-behind for a console window whose write-only Text property replaces the whole contents of
 * its text box.
 */
using System.Windows;
using System.Windows.Controls;

namespace ProcessorExplorer
{
	/// <summary>
	/// Interaction logic for WindowConsole.xaml
	/// </summary>
	public partial class WindowConsole : Window
	{
		public WindowConsole()
		{
			this.InitializeComponent();
		}

		public string Text
		{
			set { this.textBoxConsole.Text = value; }
		}
	}
}
