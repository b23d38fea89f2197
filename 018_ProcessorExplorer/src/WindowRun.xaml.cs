/*
 * Runs a program against a PDF chosen by the user. The Run button checks that the input exists,
 * asks for a password when the processor reports the input as encrypted, and confirms overwriting
 * an existing output. It then raises OnRunProgram and, if that reports success and the checkbox is
 * ticked, opens the output. Closing the window hides it unless Quit was called first, so the same
 * instance can be shown again. Both file dialogs are created once and seeded with the current text
 * box contents each time they open.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;


namespace ProcessorExplorer
{
    public partial class WindowRun : Window
    {
        /// <summary>
        /// Returns true when the run succeeded; the password is empty when the input was not found
        /// to be encrypted.
        /// </summary>
        public delegate bool OnRunProgramHandler(String inputFilename, String outputFilename, String password);

        /// <summary>
        /// Set only by Quit; while it is false, Window_Closing turns a close into a hide.
        /// </summary>
        private bool quitting = false;
        private Microsoft.Win32.OpenFileDialog openFileDialog1;
        private Microsoft.Win32.SaveFileDialog saveFileDialog1;

        private event OnRunProgramHandler runProgram;

        /// <summary>
        /// Forwards subscriptions to the private event; with several subscribers, only the last
        /// handler's return value decides success.
        /// </summary>
        public event OnRunProgramHandler OnRunProgram
        {
            add
            {
                runProgram += value;
            }
            remove
            {
                runProgram -= value;
            }
        }

        public WindowRun()
        {
            InitializeComponent();

            openFileDialog1 = new Microsoft.Win32.OpenFileDialog();
            saveFileDialog1 = new Microsoft.Win32.SaveFileDialog();

            openFileDialog1.DefaultExt = "pdf";
            openFileDialog1.Filter = "PDF files|*.pdf";

            saveFileDialog1.DefaultExt = "pdf";
            saveFileDialog1.Filter = "PDF files|*.pdf";
        }

        public void Quit()
        {
            quitting = true;
            Close();
        }

        /// <summary>
        /// Shows a wait cursor and disables every input and button; EndWait re-enables them and
        /// then clears the cursor override.
        /// </summary>
        private void BeginWait()
        {
            Mouse.OverrideCursor = Cursors.Wait;
            textBoxInput.IsEnabled = textBoxOutput.IsEnabled = checkBoxOpen.IsEnabled = buttonInput.IsEnabled = buttonOutput.IsEnabled = buttonRun.IsEnabled = buttonClose.IsEnabled = false;
        }
        private void EndWait()
        {
            textBoxInput.IsEnabled = textBoxOutput.IsEnabled = checkBoxOpen.IsEnabled = buttonInput.IsEnabled = buttonOutput.IsEnabled = buttonRun.IsEnabled = buttonClose.IsEnabled = true;
            Mouse.OverrideCursor = null;
        }

        private void buttonRun_Click(object sender, RoutedEventArgs e)
        {
            String inputFilename = textBoxInput.Text;
            String outputFilename = textBoxOutput.Text;
            String password = String.Empty;

            if (!System.IO.File.Exists(inputFilename))
            {
                MessageBox.Show("Input file does not exist!");
                return;
            }

            TORMENEX.easyPDF.PDFProcessor.PDFProcessor processor = new TORMENEX.easyPDF.PDFProcessor.PDFProcessor();
            // Any exception from the encryption check is swallowed, leaving the password empty and
            // letting the run continue; cancelling the password dialog aborts the run instead.
            try
            {
                if (processor.IsEncrypted(inputFilename))
                {
                    WindowPassword windowPassword = new WindowPassword();
                    windowPassword.Owner = this;
                    if (windowPassword.ShowDialog() == false)
                        return;
                    password = windowPassword.Password;
                }
            }
            catch
            {
            }

            if (System.IO.File.Exists(outputFilename))
            {
                if (MessageBox.Show("Output file is going to be overwritten. Are you sure you want to proceed?", "Overwrite Warning", System.Windows.MessageBoxButton.YesNo) != System.Windows.MessageBoxResult.Yes)
                    return;
            }

            // Nothing further happens when no handler is attached or the handler reports failure.
            if (runProgram != null && runProgram(inputFilename, outputFilename, password))
            {
                if (checkBoxOpen.IsChecked == true)
                {
                    try
                    {
                        // Launches the output file; any failure to start it is ignored.
                        System.Diagnostics.Process.Start(outputFilename);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private void buttonInput_Click(object sender, RoutedEventArgs e)
        {
            // Starting from the current text lets the dialog preselect the previous choice.
            openFileDialog1.FileName = textBoxInput.Text;
            if (openFileDialog1.ShowDialog() == true)
            {
                textBoxInput.Text = openFileDialog1.FileName;
            }
        }

        private void buttonOutput_Click(object sender, RoutedEventArgs e)
        {
            saveFileDialog1.FileName = textBoxOutput.Text;
            if (saveFileDialog1.ShowDialog() == true)
            {
                textBoxOutput.Text = saveFileDialog1.FileName;
            }
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!quitting)
            {
                Hide();
                e.Cancel = true;
            }
        }
    }
}
