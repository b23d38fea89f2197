/*
 * At startup, after the base Application startup has run, creates the main window, registers it as
 * MainWindow and shows it.
 */
using System.Windows;

namespace PDF2ImageExplorer
{
   /// <summary>
   /// Interaction logic for App.xaml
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
