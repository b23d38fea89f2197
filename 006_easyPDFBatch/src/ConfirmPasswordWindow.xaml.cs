/*
 * A WPF dialog that enables OK only while the typed password equals ExpectedPassword; clicking OK
 * closes it with a true DialogResult.
 */
using System.Windows;
using System.Windows.Controls;

namespace easyPDF_Batch
{
    /// <summary>
    /// Interaction logic for ConfirmPasswordWindow.xaml
    /// </summary>
    public partial class ConfirmPasswordWindow : Window
    {
        /// <summary>
        /// Set before the user types; the OK button is enabled only when the entry matches this
        /// value.
        /// </summary>
        public string ExpectedPassword = null;

        public ConfirmPasswordWindow()
        {
            InitializeComponent();
        }

        private void buttonOK_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void textBoxPassword_PasswordChanged(object sender, RoutedEventArgs e)
        {
            // Re-checked on every keystroke, so editing after a match disables OK again.
            buttonOK.IsEnabled = (textBoxPassword.Password == ExpectedPassword);
        }
    }
}
