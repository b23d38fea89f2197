/*
 * Shows program code in a text box and copies the box's text to the clipboard when the copy button
 * is clicked.
 */
using System.Windows;
using System.Windows.Controls;
namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PageCodeView.xaml
    /// </summary>
    public partial class PageCodeView : Page
    {
        public PageCodeView()
        {
            InitializeComponent();
        }

        public void UpdateCode(string programCode)
        {
            // Skipping an unchanged update keeps the caret and scroll position where the user left
            // them.
            if (textBox1.Text != programCode)
            {
                textBox1.Text = programCode;
                textBox1.Select(0, 0);
            }

        }

        private void buttonCopy_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Clipboard.SetText(textBox1.Text);            
        }
    }
}
