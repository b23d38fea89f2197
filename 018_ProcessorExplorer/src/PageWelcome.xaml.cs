using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace ProcessorExplorer
{
	/// <summary>
	/// Welcome page to be displayed when no function is selected.
	/// </summary>
	public partial class PageWelcome : Page
	{
		public PageWelcome()
		{
			// Loads the page markup, which holds only an empty grid.
			InitializeComponent();
		}
	}
}
