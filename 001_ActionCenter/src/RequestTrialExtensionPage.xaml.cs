/*
 * Lets a trial user request and apply a trial extension: it shows the machine ID with a fixed
 * prefix for copying, opens a mail link on left click, and submits a typed license key through
 * Activate. Replies are handled as on the manual activation page, with an empty reply becoming the
 * blank-key message and a "Thank" prefix meaning success, but the message boxes use
 * trial-extension titles. On success it raises its own static Activated event, separate from the
 * one on ManualActivationPage.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for RequestTrialExtensionPage.xaml
    /// </summary>
    public partial class RequestTrialExtensionPage : Page
    {
        Activation activation;
        public static EventHandler Activated;
        public RequestTrialExtensionPage(Activation a_activation)
        {
            activation = a_activation;
            InitializeComponent();
            Update();
        }
        private string LicenseKey
        {
            get
            {
                return textBoxLicenseKey.Text;
            }
        }
        public void Update()
        {
            string machineId = activation.MachineID;
            // The copied text includes this prefix, since the copy button reads the text box
            // rather than MachineID.
            textBoxMachineID.Text = "EPDF8-" + machineId;
        }

        private void email_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton==MouseButton.Left)
                {
                    // Exceptions from starting the mail handler are swallowed, so if no mail
                    // client can be started the click does nothing.
                    Process.Start("mailto:info2@vendor.example");
                }
            }
            catch
            {}
        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(textBoxMachineID.Text);
        }
        private void buttonActivcate_Click(object sender, RoutedEventArgs e)
        {
            string result = activation.Activate(LicenseKey);
            if (result.Length == 0)
            {
                result = Properties.Resources.strLicenseKeyBlank;
            }
            if (result.StartsWith("Thank"))
            {
                MessageBox.Show(Activation.Translate(result), 
                    Properties.Resources.strTrialExtendedTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                // Raised only after the success box is closed, because MessageBox.Show blocks
                // until then.
                Activated(this, null);
            }
            else
            {
                MessageBox.Show(Activation.Translate(result),
                    Properties.Resources.strTrialExtensionErrorTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Error);
            }
        }
    }
}
