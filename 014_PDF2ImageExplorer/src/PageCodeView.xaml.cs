using System.Windows;
using System.Windows.Controls;

namespace PDF2ImageExplorer
{
	/// <summary>
	/// Interaction logic for PageCodeView.xaml
	/// </summary>
	public partial class PageCodeView : Page
	{
		public PageCodeView()
		{
			InitializeComponent();
		}

		public void UpdateCode(string programCode)
		{
			// Reassigning equal text is skipped so the caret and scroll position stay put.
			if (textBox1.Text != programCode)
			{
				textBox1.Text = programCode;
				textBox1.Select(0, 0);
			}
		}

		private void buttonCopy_Click(object sender, RoutedEventArgs e)
		{
			Clipboard.SetText(textBox1.Text);
		}
	}
}
