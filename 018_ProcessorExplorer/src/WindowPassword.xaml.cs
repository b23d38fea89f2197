/*
 * Code-behind for a password dialog: Password reads the entered password, and OK sets DialogResult
 * to true, which closes the window when it is shown with ShowDialog.
 */
using System.Windows;
using System.Windows.Controls;

namespace ProcessorExplorer
{
	/// <summary>
	/// Interaction logic for WindowPassword.xaml
	/// </summary>
	public partial class WindowPassword : Window
	{
		public WindowPassword()
		{
			this.InitializeComponent();
		}

		public string Password
		{
			get { return this.textBoxPassword.Password; }
		}

		private void buttonOK_Click(object sender, RoutedEventArgs e)
		{
			this.DialogResult = true;
		}
	}
}
