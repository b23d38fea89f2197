using System.Windows.Controls;

namespace PrinterExplorer
{
	/// <summary>
	/// Shown in place of a settings page whose item is not checked.
	/// </summary>
	public partial class FormUnchecked : Page
	{
		public FormUnchecked()
		{
			InitializeComponent();
		}
	}
}
