/*
 * Holds the settings for an attach-file step: a file path and a description, which are saved and
 * loaded in that order. The TextChanged handler revalidates in highlight mode, turning the
 * filename box pink while the path is empty or names no existing file. NewInterpreter supplies an
 * AttachFileInterpreter for the step.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using System.IO;
using System.Reflection;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcAttachFile.xaml
    /// </summary>
    public partial class ProcAttachFile : FunctionForm
    {
        public const string FunctionName = "Attach File";

        Brush normalTextBoxBackground;

        public ProcAttachFile()
        {
            InitializeComponent();
            // Keeps the background set in XAML so highlight validation can restore it after a pink
            // warning. This must run after InitializeComponent, which creates the box.
            normalTextBoxBackground = textBoxFilename.Background;
        }

        public override bool ValidateControls(ValidationMode validationMode)
        {
            // Before the form is loaded, validation always passes, so TextChanged events raised
            // while the form is being built leave the box alone.
            if (!IsLoaded)
                return true;

            Boolean retVal = true;

            // An empty path fails without touching the file system. Any other value fails unless
            // File.Exists finds a file there.
            if((textBoxFilename.Text.Length == 0) || (!File.Exists(textBoxFilename.Text) ))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    // MessageBox mode reports the problem and returns at once, leaving the
                    // background unchanged. Other modes besides Highlight just return false.
                    MessageBox.Show("'Stamp PDF file' does not exist");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxFilename.Background = Brushes.Pink;
            }
            else if(validationMode == ValidationMode.Highlight)
                textBoxFilename.Background = normalTextBoxBackground;

            return retVal;
        }

        public override void ResetControls()
        {
            // The default path is stamp.pdf in the folder of the entry assembly's executable.
            textBoxFilename.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "stamp.pdf");
            textBoxDescription.Text = String.Empty;
        }

        /// <summary>
        /// Reads the filename and then the description, mirroring WriteToStream. Both methods must
        /// keep this order for saved data to load back correctly.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            textBoxFilename.Text = stream.ReadString();
            textBoxDescription.Text = stream.ReadString();
        }

        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteString(textBoxFilename.Text);
            stream.WriteString(textBoxDescription.Text);
        }

        public override String GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new AttachFileInterpreter();
        }

        #region Event Handlers

        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }

        private void buttonFilename_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dlg = new OpenFileDialog();

            dlg.Filter = "All files|*.*";
            // Opens the dialog at the current path. The text box changes only when the dialog
            // returns true.
            dlg.FileName = textBoxFilename.Text;
            Nullable<bool> dlgResult = dlg.ShowDialog();
            if (dlgResult == true)
                textBoxFilename.Text = dlg.FileName;
        }

        #endregion

    }
}
