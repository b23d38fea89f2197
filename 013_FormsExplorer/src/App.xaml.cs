using System.Windows;

namespace FormsExplorer
{
    /// <summary>
    /// Starts the program with its MainWindow.
    /// </summary>
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            MainWindow window = new MainWindow();
            MainWindow = window;
            window.Show();
        }
    }
}
