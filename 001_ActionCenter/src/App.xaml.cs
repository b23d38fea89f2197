using System.Windows;
using Ionic.Zip;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
    }
}
