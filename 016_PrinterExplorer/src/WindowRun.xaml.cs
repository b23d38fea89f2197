// WindowRun.xaml.cs
//
using System.Windows;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.ComponentModel;
using TORMENEX.easyPDF.Printer;
using System.Windows.Input;

namespace PrinterExplorer {
    public partial class WindowRun : Window {
        /// <summary>
        /// Set only by Quit. Otherwise Window_Closing hides the window instead of closing it, so
        /// the same instance can be shown again.
        /// </summary>
        bool quitting;

        OpenFileDialog openFileDialog1;
        SaveFileDialog saveFileDialog1;

        /// <summary>
        /// The return value reports success, and the output file is opened only on true. With
        /// several subscribers, the invocation returns the last subscriber's result.
        /// </summary>
        public delegate bool OnRunProgramHandler(string inputFilename, string outputFilename);
        public event OnRunProgramHandler OnRunProgram;

        /// <summary>
        /// The save dialog is fixed to PDF. The open dialog's extension and filter come from
        /// SetInputFileType.
        /// </summary>
        public WindowRun() {
            InitializeComponent();

            openFileDialog1 = new OpenFileDialog();
            saveFileDialog1 = new SaveFileDialog();

            saveFileDialog1.DefaultExt = "pdf";
            saveFileDialog1.Filter = "PDF files|*.pdf";
        }

        public void Quit() {
            quitting = true;
            this.Close();
        }

        public void SetInputFileType(string defaultExt, string filter) {
            openFileDialog1.DefaultExt = defaultExt;
            openFileDialog1.Filter = filter;
        }

        /// <summary>
        /// Shows the wait cursor and disables every input control. EndWait reverses both, so the
        /// two must be called as a pair.
        /// </summary>
        void BeginWait() {
            Mouse.OverrideCursor = Cursors.Wait;
            this.buttonRun.IsEnabled = this.buttonClose.IsEnabled = false;
            buttonOutput.IsEnabled = buttonInput.IsEnabled = checkBoxOpen.IsEnabled = textBoxOutput.IsEnabled = textBoxInput.IsEnabled = false;
        }

        void EndWait() {
            this.buttonRun.IsEnabled = this.buttonClose.IsEnabled = true;
            buttonOutput.IsEnabled = buttonInput.IsEnabled = checkBoxOpen.IsEnabled = textBoxOutput.IsEnabled = textBoxInput.IsEnabled = true;
            Mouse.OverrideCursor = null;
        }

        private void buttonRun_Click(object sender, RoutedEventArgs e) {
            string inputFilename = textBoxInput.Text;
            string outputFilename = textBoxOutput.Text;

            if (!File.Exists(inputFilename)) {
                MessageBox.Show("Input file does not exist!");
                return;
            }

            // An existing output file needs explicit confirmation. Any answer other than Yes
            // cancels the run.
            if (File.Exists(outputFilename)) {
                if (MessageBox.Show("Output file is going to be overwritten. Are you sure you want to proceed?", "Overwrite Warning", MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                    return;
            }

            // Without a subscriber, nothing runs.
            if (OnRunProgram != null && OnRunProgram(inputFilename, outputFilename)) {
                if (checkBoxOpen.IsChecked == true) {
                    try {
                        // Opens the output with its associated application. Any failure to launch
                        // is swallowed.
                        Process.Start(outputFilename);
                    }
                    catch {
                    }
                }
            }
        }

        private void buttonInput_Click(object sender, RoutedEventArgs e) {
            // The dialog opens pre-filled with the current text box path.
            openFileDialog1.FileName = textBoxInput.Text;
            if (openFileDialog1.ShowDialog() == true) {
                textBoxInput.Text = openFileDialog1.FileName;
            }
        }

        private void buttonOutput_Click(object sender, RoutedEventArgs e) {
            saveFileDialog1.FileName = textBoxOutput.Text;
            if (saveFileDialog1.ShowDialog() == true) {
                textBoxOutput.Text = saveFileDialog1.FileName;
            }
        }

        /// <summary>
        /// Unless Quit was called, closing is cancelled and the window is only hidden.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e) {
            if (!quitting) {
                Hide();
                e.Cancel = true;
            }
        }
    }
}
