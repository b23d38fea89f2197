using System.Windows;
using System.Windows.Controls;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for ActivationOptionsPage.xaml: shows the licence status and lets the user
    /// choose online or manual activation, or go on to request a trial extension.
    /// </summary>
    public partial class ActivationOptionsPage : Page
    {
        private Activation activation;
        private OnlineActivationPage onlineActivationPage;
        private ManualActivationPage manualActivationPage;
        private RequestTrialExtensionPage requestTrialExtensionPage;
        private ActivationOption option = ActivationOption.Online;

        public ActivationOptionsPage(string daysLeftText, Activation a_activation, OnlineActivationPage a_onlineActivationPage, ManualActivationPage a_manualActivationPage, RequestTrialExtensionPage a_requestTrialExtensionPage)
        {
            activation = a_activation;
            onlineActivationPage = a_onlineActivationPage;
            manualActivationPage = a_manualActivationPage;
            requestTrialExtensionPage = a_requestTrialExtensionPage;
            InitializeComponent();
            MainWindow.DisplayDaysLeft(textBlockDaysLeft, daysLeftText);
        }

        /// <summary>
        /// Runs while the wait page is still on screen: online activation is offered first when the
        /// activation server answers, manual activation otherwise.
        /// </summary>
        private void Page_Loaded(object sender, RoutedEventArgs e)
        {
            if (activation.CheckInternet().StartsWith("Connected"))
                radioButtonOnline.IsChecked = true;
            else
                radioButtonManual.IsChecked = true;
        }

        private void radioButtonOnline_Checked(object sender, RoutedEventArgs e)
        {
            option = ActivationOption.Online;
        }

        private void radioButtonManual_Checked(object sender, RoutedEventArgs e)
        {
            option = ActivationOption.Manual;
        }

        private void buttonNext_Click(object sender, RoutedEventArgs e)
        {
            if (option == ActivationOption.Online)
                NavigationService.Navigate(onlineActivationPage);
            else
                NavigationService.Navigate(manualActivationPage);
        }

        private void buttonTrialExtension_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(requestTrialExtensionPage);
        }
    }
}
