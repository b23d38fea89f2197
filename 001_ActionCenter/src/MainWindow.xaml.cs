/*
 * Hosts a single frame and a set of pages that the constructor creates once and the side buttons
 * navigate to. ActivateWindow resets every navigation button's style and then highlights the
 * chosen one. The constructor chooses OEM mode by checking for a console tool in the install
 * folder. In OEM mode only the instructions page is built, and no activation page or handler
 * exists. Otherwise one Activation object is shared by all activation pages, and their static
 * events route back here to show the right page after a state change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Each page is built once in the constructor and reused on every visit.
        /// </summary>
        private WelcomePage welcomePage;
        private ExplorePage explorePage;
        private SampleCodePage sampleCodePage;
        private GetHelpPage getHelpPage;
        /// <summary>
        /// The pages from here through requestTrialExtensionPage are built only outside OEM mode,
        /// and oemInstructionsPage only inside it, so the fields for the other mode stay null.
        /// </summary>
        private OnlineActivationPage onlineActivationPage;
        private OnlineActivatedPage onlineActivatedPage;
        private ActivationWaitPage activationWaitPage;
        private ActivationOptionsPage activationOptionsPage;
        private ManualActivationPage manualActivationPage;
        private ManualActivatedPage manualActivatedPage;
        private RequestTrialExtensionPage requestTrialExtensionPage;
        private OEMInstructionsPage oemInstructionsPage;
        private DocumentViewer documentViewer;

        /// <summary>
        /// Every activation page shares this object. ActivationButton_Click reads its Status,
        /// LicenseKey and OnlineActivationCode to choose which page to show.
        /// </summary>
        private Activation activation;
        /// <summary>
        /// True when the console tool is missing from the install folder. It decides which pages
        /// exist and how a trial extension request is handled.
        /// </summary>
        private bool oem;

        public MainWindow()
        {
            InitializeComponent();

            // Tries ProgramPath64 first, then ProgramPath, then a fixed folder. The ?? covers
            // GetValue returning null when the key itself is absent.
            string installPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath64", string.Empty) ?? string.Empty;
            if (installPath.Length == 0)
                installPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath", string.Empty) ?? string.Empty;
            if (installPath.Length == 0)
                installPath = @"c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\";
            oem = !File.Exists(Path.Combine(installPath, "MachineID-Console.exe"));

            activation = new Activation();

            welcomePage = new WelcomePage();

            explorePage = new ExplorePage();
            // The explore page's tab changes control which of the printer, processor and converter
            // buttons is highlighted.
            explorePage.TabChanged += ExploreTabChanged;

            sampleCodePage = new SampleCodePage();

            getHelpPage = new GetHelpPage();
            getHelpPage.ExtendTrialClick += ExtendTrialClick;

            documentViewer = new DocumentViewer();

            if (oem)
            {
                oemInstructionsPage = new OEMInstructionsPage();
            }
            else
            {
                string current = string.Empty;
                string status = activation.Status;
                // Drops one trailing newline so Translate gets only the status text. The
                // translated text goes to the manual activation and options pages.
                if (status.EndsWith("\n"))
                    status = status.Remove(status.Length - 1);
                current = Activation.Translate(status);

                onlineActivationPage = new OnlineActivationPage(activation);
                // The event is subscribed on the page type, so it is a static event rather than
                // one on this instance.
                OnlineActivationPage.OnlineActivated += OnlineProductActivated;

                onlineActivatedPage = new OnlineActivatedPage(activation);
                OnlineActivatedPage.OnlineDeactivated += OnlineProductDeactivated;

                manualActivationPage = new ManualActivationPage(current, activation);
                ManualActivationPage.Activated += ProductActivated;

                manualActivatedPage = new ManualActivatedPage(activation);
                ManualActivatedPage.Deactivated += ProductDeactivated;

                requestTrialExtensionPage = new RequestTrialExtensionPage(activation);
                // A manual activation and a granted trial extension both end on the manual
                // activated page through ProductActivated.
                RequestTrialExtensionPage.Activated += ProductActivated;

                activationWaitPage = new ActivationWaitPage();
                // Created last because it takes the online, manual and trial extension pages it
                // leads to.
                activationOptionsPage = new ActivationOptionsPage(current, activation, onlineActivationPage, manualActivationPage, requestTrialExtensionPage);
            }
            mainFrame.Navigate(welcomePage);
        }

        /// <summary>
        /// Rebuilds the text block's inlines and bolds each run of digits. For example, "Trial ends
        /// in 15 days" gives a plain "Trial ends in ", a bold "15" and a plain " days". The buffer
        /// is flushed each time the text switches between digits and other characters. The last
        /// piece is flushed after the loop in the style of its run. An empty text leaves the block
        /// empty.
        /// </summary>
        public static void DisplayDaysLeft(TextBlock textBlockDaysLeft, string daysLeftText)
        {
            textBlockDaysLeft.Inlines.Clear();
            StringBuilder buffer = new StringBuilder();
            bool inNumbers = false;
            for (int i = 0; i < daysLeftText.Length; i++)
            {
                if (daysLeftText[i] >= '0' && daysLeftText[i] <= '9')
                {
                    if (!inNumbers)
                    {
                        // The buffer is empty here only when the text starts with a digit, so no
                        // empty run is added.
                        if (buffer.Length > 0)
                            textBlockDaysLeft.Inlines.Add(new Run(buffer.ToString()));
                        inNumbers = true;
                        buffer = new StringBuilder();
                    }
                }
                else if (inNumbers)
                {
                    if (buffer.Length > 0)
                        textBlockDaysLeft.Inlines.Add(new Bold(new Run(buffer.ToString())));
                    inNumbers = false;
                    buffer = new StringBuilder();
                }
                buffer.Append(daysLeftText[i]);
            }
            if (buffer.Length > 0)
            {
                if (inNumbers)
                    textBlockDaysLeft.Inlines.Add(new Bold(new Run(buffer.ToString())));
                else
                    textBlockDaysLeft.Inlines.Add(new Run(buffer.ToString()));
            }
        }

        // page can be "WELC", "ACTV", "XPLR", "SMPL", "DOCU", "HELP", for welcome, activation, explore, sample code,
        // documentation and help.
        private void ActivateWindow(string page)
        {
            // Resets all nine navigation buttons, including the three explore sub-buttons, before
            // highlighting the one for the page.
            this.buttonPrinter.Style = this.buttonProcessor.Style = this.buttonConverter.Style = this.bWELC.Style = this.bACTV.Style = this.bSMPL.Style = this.bXPLR.Style = this.bDOCU.Style = this.bHELP.Style = this.FindResource("button_NAV_NO") as Style;
            mainImage.Visibility = ((page == "DOCU") ? Visibility.Collapsed : Visibility.Visible);
            switch (page)
            {
                case "WELC": this.bWELC.Style = this.FindResource("button_NAV_YO") as Style; break;
                case "ACTV": this.bACTV.Style = this.FindResource("button_NAV_YO") as Style; break;
                case "SMPL": this.bSMPL.Style = this.FindResource("button_NAV_YO") as Style; break;
                case "XPLR":
                    this.bXPLR.Style = this.FindResource("button_NAV_YO") as Style;
                    // The reset above cleared the explore sub-button highlights, so the explore
                    // page announces its current tab again to restore them.
                    explorePage.FireTabChanged();
                    break;
                case "DOCU": this.bDOCU.Style = this.FindResource("button_NAV_YO") as Style; break;
                case "HELP": this.bHELP.Style = this.FindResource("button_NAV_YO") as Style; break;
                // Unknown codes fall back to highlighting the welcome button.
                default: this.bWELC.Style = this.FindResource("button_NAV_YO") as Style; break;
            }
        }

        private void WelcomeButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("WELC");
            mainFrame.Navigate(welcomePage);
        }

        private void ActivationButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("ACTV");
            // The order of checks matters. An expired or corrupt status leads to the options page
            // through the wait page, even when a key is stored. A key with an online code shows
            // the online activated page, a key alone the manual activated page, and no key the
            // options page.
            if (oem)
                mainFrame.Navigate(oemInstructionsPage);
            else if (activation.Status.StartsWith("Sorry, this license key has expired") || activation.Status.StartsWith("Sorry, your installation is corrupt"))
            {
                // The wait page is given its next page before it is shown.
                activationWaitPage.JumpToPage = activationOptionsPage;
                mainFrame.Navigate(activationWaitPage);
            }
            else if (activation.LicenseKey.Length > 0 && activation.OnlineActivationCode.Length > 0)
                mainFrame.Navigate(onlineActivatedPage);
            else if (activation.LicenseKey.Length > 0)
                mainFrame.Navigate(manualActivatedPage);
            else
            {
                activationWaitPage.JumpToPage = activationOptionsPage;
                mainFrame.Navigate(activationWaitPage);
            }
        }

        private void ExploreButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("XPLR");
            mainFrame.Navigate(explorePage);
        }

        private void ExplorePrinterButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("XPLR");
            mainFrame.Navigate(explorePage);
            // Selects the matching tab after navigating, then starts the same tool as the explore
            // page's own button. A launch failure is ignored.
            explorePage.ActivateTab("Printer");
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "PrinterExplorer.exe"));
            }
            catch { }
        }

        private void ExploreProcessorButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("XPLR");
            mainFrame.Navigate(explorePage);
            explorePage.ActivateTab("Processor");
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "ProcessorExplorer.exe"));
            }
            catch { }
        }

        private void ExploreConverterButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("XPLR");
            mainFrame.Navigate(explorePage);
            explorePage.ActivateTab("Converter");
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "PDF2ImageExplorer.exe"));
            }
            catch { }
        }

        private void ExploreTabChanged(int tabIndex)
        {
            // Highlights the sub-button for the selected tab and clears the other two. Any other
            // index, such as -1, leaves the styles unchanged.
            switch (tabIndex)
            {
                case 0: this.buttonPrinter.Style = this.FindResource("button_NAV_YO") as Style; this.buttonProcessor.Style = this.buttonConverter.Style = this.FindResource("button_NAV_NO") as Style; break;
                case 1: this.buttonProcessor.Style = this.FindResource("button_NAV_YO") as Style; this.buttonPrinter.Style = this.buttonConverter.Style = this.FindResource("button_NAV_NO") as Style; break;
                case 2: this.buttonConverter.Style = this.FindResource("button_NAV_YO") as Style; this.buttonProcessor.Style = this.buttonPrinter.Style = this.FindResource("button_NAV_NO") as Style; break;
            }
        }

        private void DocumentationButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("DOCU");
            mainFrame.Navigate(documentViewer);
        }

        private void SampleCodeButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("SMPL");
            mainFrame.Navigate(sampleCodePage);
        }

        private void GetHelpButton_Click(object sender, RoutedEventArgs e)
        {
            ActivateWindow("HELP");
            mainFrame.Navigate(getHelpPage);
        }

        /// <summary>
        /// Serves both the manual activation and trial extension pages, and calls Update on the
        /// activated page before showing it.
        /// </summary>
        private void ProductActivated(object sender, EventArgs e)
        {
            manualActivatedPage.Update();
            mainFrame.Navigate(manualActivatedPage);
        }

        private void OnlineProductActivated(object sender, EventArgs e)
        {
            onlineActivatedPage.Update();
            mainFrame.Navigate(onlineActivatedPage);
        }

        /// <summary>
        /// A manual deactivation shows the manual activation page directly. An online deactivation
        /// goes back through the wait page to the options page.
        /// </summary>
        private void ProductDeactivated(object sender, EventArgs e)
        {
            manualActivationPage.Update();
            mainFrame.Navigate(manualActivationPage);
        }

        private void OnlineProductDeactivated(object sender, EventArgs e)
        {
            activationWaitPage.JumpToPage = activationOptionsPage;
            mainFrame.Navigate(activationWaitPage);
        }

        private void ExtendTrialClick(object sender, EventArgs e)
        {
            // In OEM mode the trial extension page is never built, so a fixed web address is
            // opened instead, and any failure to open it is ignored.
            if (oem)
            {
                try
                {
                    Process.Start("http://www.sdkvendor.example/easypdf/sdk/faqs/requesting-trial-extension.htm");
                }
                catch { }
            }
            else
            {
                ActivateWindow("ACTV");
                mainFrame.Navigate(requestTrialExtensionPage);
            }
        }
    }
}
