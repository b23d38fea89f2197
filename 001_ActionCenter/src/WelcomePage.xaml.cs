/*
 * Fills the page's panel with six resource texts, strWelcome1 to strWelcome6 in that order, each
 * as its own wrapping TextBlock with a 10-unit bottom margin.
 */
using System.Windows;
using System.Windows.Controls;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for WelcomePage.xaml: the welcome texts, one paragraph each.
    /// </summary>
    public partial class WelcomePage : Page
    {
        public WelcomePage()
        {
            // InitializeComponent has to run first, because panelWelcome is only assigned once the
            // XAML is loaded.
            InitializeComponent();
            foreach (string text in new string[] {
                Properties.Resources.strWelcome1, Properties.Resources.strWelcome2,
                Properties.Resources.strWelcome3, Properties.Resources.strWelcome4,
                Properties.Resources.strWelcome5, Properties.Resources.strWelcome6 })
            {
                panelWelcome.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 0, 0, 10) });
            }
        }
    }
}
