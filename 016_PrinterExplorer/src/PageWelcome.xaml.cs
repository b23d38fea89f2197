using System.Windows.Controls;

namespace PrinterExplorer
{
	/// <summary>
	/// Welcome page to be displayed when no settings page is selected.
	/// </summary>
	public partial class PageWelcome : Page
	{
		public PageWelcome()
		{
			InitializeComponent();
		}
	}
}
