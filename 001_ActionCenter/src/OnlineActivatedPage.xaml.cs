/*
 * Shows the online activation code and translated status, lets the user deactivate online, and
 * lets them change proxy settings and test the connection. Deactivation runs only after a Yes
 * confirmation and is judged by the returned string. A "Deactivated" prefix counts as success and
 * raises the static OnlineDeactivated event, and anything else is reported as an error. The proxy
 * button opens a ProxyWindow seeded with the current settings, and only when that window is
 * accepted are the new settings applied and checked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for OnlineActivatedPage.xaml
    /// </summary>
    public partial class OnlineActivatedPage : Page
    {
        Activation activation;
        public static EventHandler OnlineDeactivated;
        public OnlineActivatedPage(Activation a_activation)
        {
            activation = a_activation;
            InitializeComponent();
            Update();
        }
        public void Update()
        {
            string onlineActivationCode = activation.OnlineActivationCode;
            string status = Activation.Translate(activation.Status);
            textBoxOnlineActivationCode.Text = String.Format("{0} {1}\n",
                Properties.Resources.strOnlineActivationCode,
                onlineActivationCode);
            textBlockStatus.Text = status;
        }
        private void buttonDeactivate_Click(object sender, RoutedEventArgs e)
        {
            MessageBoxResult r = MessageBox.Show(
                Properties.Resources.strOnlineDeactivateConfirmation,
                Properties.Resources.strDeactivateConfirmationTitle, 
                MessageBoxButton.YesNo, MessageBoxImage.Information);
            if (r == MessageBoxResult.Yes)
            {
                string result = activation.OnlineDeactivate();
                // The prefix check runs on the untranslated reply; Translate is applied only for
                // display.
                if (result.StartsWith("Deactivated"))
                {
                    MessageBox.Show(Activation.Translate(result),
                        Properties.Resources.strDeactivatedTitle, 
                        MessageBoxButton.OK, MessageBoxImage.Information);
                    OnlineDeactivated(this, null);
                }
                else
                {
                    MessageBox.Show(Activation.Translate(result),
                        Properties.Resources.strDeactivationErrorTitle, 
                        MessageBoxButton.OK, MessageBoxImage.Error);
                }
            }
        }

        private void buttonProxy_Click(object sender, RoutedEventArgs e)
        {
            ProxyWindow proxyWindow = new ProxyWindow(activation.Proxy, activation.ProxyUser, activation.ProxyPassword);
            // ShowDialog returns a nullable bool, and only true applies the settings; false and
            // null leave the proxy unchanged.
            if (proxyWindow.ShowDialog()==true)
            {
                try
                {
                    // The wait cursor covers SetProxy and CheckInternet, which run synchronously
                    // on the UI thread until they return.
                    Mouse.OverrideCursor = Cursors.Wait;
                    activation.SetProxy(proxyWindow.Proxy, proxyWindow.User, proxyWindow.Password);
                    string result = activation.CheckInternet();
                    // The cursor is reset before the message box so the dialog does not show a
                    // wait cursor, and the finally block resets it again if either call throws.
                    Mouse.OverrideCursor = null;
                    // Connectivity is judged only by the "Connected" prefix of the returned text.
                    if (result.StartsWith("Connected"))
                    {
                        MessageBox.Show("Connection verified", "Action Center", MessageBoxButton.OK, MessageBoxImage.Information);
                    }
                    else
                    {
                        MessageBox.Show("Could not connect to the Internet", "Action Center", MessageBoxButton.OK, MessageBoxImage.Error);
                    }
                }
                finally
                {
                    Mouse.OverrideCursor = null;
                }
            }
        }
    }
}
