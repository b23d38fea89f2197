/*
 * Lets the user activate by typing a license key after reading the machine ID shown on the page.
 * The machine ID from the Activation object is shown with a fixed prefix, and the copy button
 * copies it with that prefix; a left click on the email link opens the default mail client. The
 * string returned by Activate decides the outcome: text starting with "Thank" counts as success
 * and raises the static Activated event, and anything else is shown as an error.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Diagnostics;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for ManualActivationPage.xaml
    /// </summary>
    public partial class ManualActivationPage : Page
    {
        Activation activation;
        public static EventHandler Activated;
        public ManualActivationPage(string daysLeftText, Activation a_activation)
        {
            activation = a_activation;
            InitializeComponent();
            // Update runs after InitializeComponent because it writes to the text box that
            // InitializeComponent creates.
            Update();
            MainWindow.DisplayDaysLeft(textBlockDaysLeft, daysLeftText);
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
            textBoxMachineID.Text = "EPDF8-" + machineId;
        }

        private void email_Click(object sender, MouseButtonEventArgs e)
        {
            try
            {
                if (e.ChangedButton==MouseButton.Left)
                {
                    // Only a left click opens the mail link, and any exception from starting it is
                    // ignored, so the click then does nothing.
                    Process.Start("mailto:info@vendor.example");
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
            // An empty reply is replaced with the blank-key message before it is translated and
            // shown.
            if (result.Length == 0)
            {
                result = Properties.Resources.strLicenseKeyBlank;
            }
            // Success is recognised only by the prefix "Thank", and StartsWith(string) compares
            // case-sensitively using the current culture.
            if (result.StartsWith("Thank"))
            {
                MessageBox.Show(Activation.Translate(result), 
                    Properties.Resources.strActivatedTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Information);
                Activated(this, null);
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
