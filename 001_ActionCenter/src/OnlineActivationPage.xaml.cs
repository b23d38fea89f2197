/*
 * Lets the user activate online by entering an activation code. The code from the text box goes to
 * OnlineActivate, and an empty reply is replaced with the blank-code message. A reply starting
 * with "Thank" counts as success, shows an information box and raises the static OnlineActivated
 * event; any other reply is shown as an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for OnlineActivationPage.xaml
    /// </summary>
    public partial class OnlineActivationPage : Page
    {
        Activation activation;
        /// <summary>
        /// Static event shared by all instances, raised with the page as sender and null arguments
        /// after a successful activation.
        /// </summary>
        public static EventHandler OnlineActivated;
        public OnlineActivationPage(Activation a_activation)
        {
            activation = a_activation;
            InitializeComponent();
            Update();
        }
        private string OnlineActivationCode
        {
            get
            {
                return textBoxOnlineActivationCode.Text;
            }
        }
        public void Update()
        {
            string machineId = activation.MachineID;
            string licenseKey = activation.LicenseKey;
            string status = activation.Status;
        }
        private void buttonActivate_Click(object sender, RoutedEventArgs e)
        {
            string result = activation.OnlineActivate(OnlineActivationCode);
            if (result.Length == 0)
            {
                result = Properties.Resources.strActivationCodeBlank;
            }
            // The success check looks at the untranslated reply, and Translate is applied only for
            // display.
            if (result.StartsWith("Thank"))
            {
                MessageBox.Show(Activation.Translate(result), 
                    Properties.Resources.strActivatedTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                // Raised only after the information box is closed, because MessageBox.Show blocks
                // until then.
                OnlineActivated(this, null);
            }
            else
            {
                MessageBox.Show(Activation.Translate(result),
                    Properties.Resources.strActivationErrorTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }
}
