/*
 * Shows the machine ID, license key and translated status of a manual activation, and lets the
 * user copy them or deactivate. After a confirmed deactivation it raises the static Deactivated
 * event so a subscriber can react.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for ManualActivatedPage.xaml
    /// </summary>
    public partial class ManualActivatedPage : Page
    {
        Activation activation;
        /// <summary>
        /// Static, so every instance of this page shares one subscriber list; it is raised with the
        /// page as sender and null arguments.
        /// </summary>
        public static EventHandler Deactivated;
        public ManualActivatedPage(Activation a_activation)
        {
            activation = a_activation;
            InitializeComponent();
            Update();
        }
        public void Update()
        {
            string machineId = activation.MachineID;
            string licenseKey = activation.LicenseKey;
            string status = Activation.Translate(activation.Status);
            textBoxInfo.Text = String.Format("{0} {1}\r\n{2} {3}\r\n",
                Properties.Resources.strMachineID, machineId,
                Properties.Resources.strLicenseKey, licenseKey);
            textBlockStatus.Text = status;
        }
        private void buttonDeactivate_Click(object sender, RoutedEventArgs e)
        {
            // No is the default result, so pressing Enter declines the deactivation.
            if (MessageBox.Show(Properties.Resources.strManualDeactivateConfirmation,
                Properties.Resources.strDeactivateConfirmationTitle,
                MessageBoxButton.YesNo, MessageBoxImage.Exclamation,
                MessageBoxResult.No)
                == MessageBoxResult.Yes)
            {
                activation.Deactivate();
                Deactivated(this, null);
            }
        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies the whole formatted text, labels and CRLF line breaks included, not just the
            // key.
            Clipboard.SetText(textBoxInfo.Text);
        }
    }
}
