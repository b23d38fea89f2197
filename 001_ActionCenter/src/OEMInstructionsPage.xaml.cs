/*
 * Builds a small HTML page in code and renders it in the embedded web browser control. The page
 * holds two localized paragraphs followed by a fixed C# usage sample in a pre block. Its style
 * block sets the paragraph font and lets the page scroll.
 */
using System.Windows;
using System.Windows.Controls;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for OEMInstructionsPage.xaml
    /// </summary>
    public partial class OEMInstructionsPage : Page
    {
        public OEMInstructionsPage()
        {
            InitializeComponent();
            string page = "<!DOCTYPE html>" +
            "<html><head>" +
            "<style type=\"text/css\">" +
            "html{overflow:auto;}" +
            "p{font-family: \"Segoe UI\", Arial, Helvetica, sans-serif; font-size: 10pt;}" +
            "</style>" +
            "</head><body>\r\n";
            page += "<p>"+
            Properties.Resources.strOEM1 + "</p>\r\n";
            page += "<p>"+
            Properties.Resources.strOEM2 + "</p>\r\n";
            // Backslashes are doubled here so that the displayed sample shows verbatim strings
            // with single backslashes.
            page += "<pre>using(Printer printer = new Printer)\r\n" +
            "{\r\n" +
            "   printer.LicenseKey = \"1111-2222-3333-4444-5555\";\r\n" +
            "   printer.PrintJob.PrintOut(\r\n" +
            "      @\"c:\\test\\input.docx\",\r\n" +
            "      @\"c:\\test\\output.pdf\");\r\n" +
            "}</pre>\r\n";
            page += "</body></html>";
            // The page is passed as a string, so no file or URL is loaded, and the call comes
            // after InitializeComponent creates the control.
            webBrowser.NavigateToString(page);
        }
    }
}
