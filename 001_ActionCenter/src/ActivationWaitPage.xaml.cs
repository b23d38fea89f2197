using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for ActivationWaitPage.xaml: shown first, then moves on to JumpToPage once
    /// it has been drawn, so the wait text stays up while the next page asks the server.
    /// </summary>
    public partial class ActivationWaitPage : Page
    {
        public Page JumpToPage { get; set; }

        public ActivationWaitPage()
        {
            InitializeComponent();
        }

        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.ContextIdle, new Action(() =>
            {
                if (JumpToPage != null && NavigationService != null)
                    NavigationService.Navigate(JumpToPage);
            }));
        }
    }
}
