using System.Windows;

namespace ProcessorExplorer
{
	/// <summary>
	/// Starts the program with MainWindow.
	/// </summary>
	public partial class App : Application
	{
	}
}
