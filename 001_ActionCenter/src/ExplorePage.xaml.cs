/*
 * Shows the explore tabs. Four buttons each start a helper program that sits beside the entry
 * assembly, and a fifth starts a queue-cleaning tool from the product's install folder. Tab
 * selection changes reach listeners through TabChanged as a plain index. The hosting window calls
 * ActivateTab to pick a tab by name, and FireTabChanged to announce the current tab again after it
 * resets its own button highlights.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace ActionCenter
{
    /// <summary>
    /// Interaction logic for ExplorePage.xaml
    /// </summary>
    public partial class ExplorePage : Page
    {
        /// <summary>
        /// Listeners receive the tab control's SelectedIndex.
        /// </summary>
        public delegate void TabChangedEvent(int index);
        public event TabChangedEvent TabChanged;

        public ExplorePage()
        {
            InitializeComponent();
        }

        private void buttonPrinter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The path is built from the entry assembly's folder rather than the working
                // directory. Any launch failure, such as a missing file, is ignored without
                // feedback.
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "PrinterExplorer.exe"));
            }
            catch { }
        }

        private void buttonProcessor_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "ProcessorExplorer.exe"));
            }
            catch { }
        }

        private void buttonConverter_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "PDF2ImageExplorer.exe"));
            }
            catch { }
        }

        private void buttonDocument_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Process.Start(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "FormsExplorer.exe"));
            }
            catch { }
        }

        private void buttonClearQueue_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Registry.GetValue returns null when the key is absent and the empty default when
                // only the value is missing. IsNullOrEmpty covers both cases before falling back
                // to the fixed folder.
                string installPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "InstallPath", string.Empty);
                if (string.IsNullOrEmpty(installPath))
                    installPath = @"c:\Program Files\TORMENEX Technologies\easyPDF SDK 8\";
                Process.Start(Path.Combine(installPath, "CleanPrinterQueue.exe"));
            }
            catch (Exception ex)
            {
                // Unlike the explorer launchers, this button reports a failure to the user with
                // the exception message.
                MessageBox.Show(ex.Message, Properties.Resources.strCouldNotClearPrinterQueue, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public void ActivateTab(string name)
        {
            if (name != null)
            {
                // Names other than these three leave the selection unchanged.
                switch (name)
                {
                    case "Printer": tabControl.SelectedIndex = 0; break;
                    case "Processor": tabControl.SelectedIndex = 1; break;
                    case "Converter": tabControl.SelectedIndex = 2; break;
                }
            }
        }

        public void FireTabChanged()
        {
            // Reuses the selection handler with null arguments, which it never reads. Listeners
            // then get the current index even when the selection has not changed.
            tabControl_SelectionChanged(null, null);
        }

        private void tabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (TabChanged != null)
                TabChanged(tabControl.SelectedIndex);
        }
    }
}
