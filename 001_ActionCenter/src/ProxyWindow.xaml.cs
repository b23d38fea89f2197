/*
 * Dialog that shows the proxy address, user name and password passed to its constructor, lets the
 * user edit them, and exposes the edited values through read-only properties once OK closes it.
 */
using System.Windows;

namespace ActionCenter
{
    public partial class ProxyWindow : Window
    {
        public string Proxy
        {
            get => textBoxProxy.Text;
        }

        public string User
        {
            // The user name is read from the box's Password property, like the password, so it is
            // masked on screen.
            get => textBoxUser.Password;
        }

        public string Password
        {
            get => textBoxPassword.Password;
        }

        public ProxyWindow(string a_proxy, string a_user, string a_password)
        {
            InitializeComponent();
            textBoxProxy.Text = a_proxy;
            textBoxUser.Password = a_user;
            textBoxPassword.Password = a_password;
        }

        private void ButtonOK_Click(object sender, RoutedEventArgs e)
        {
            // Setting DialogResult closes a window opened with ShowDialog and makes that call
            // return true, so callers read the properties only then.
            DialogResult = true;
        }
    }
}
