using System.Windows;

namespace PrinterExplorer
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
