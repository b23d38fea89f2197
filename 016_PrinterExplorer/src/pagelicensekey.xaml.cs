/*
 * Exposes the text typed into the license-key box through a read-only property; nothing is checked
 * here.
 */
using System.Windows;
using System.Windows.Controls;

namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PageLicenseKey.xaml
    /// </summary>
    public partial class PageLicenseKey : Page
    {
        public PageLicenseKey()
        {
            InitializeComponent();
        }

        public string LicenseKey
        {
            get
            {
                return textBoxLicenseKey.Text;
            }
        }
    }
}
