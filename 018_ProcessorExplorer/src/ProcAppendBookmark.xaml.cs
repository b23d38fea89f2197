/*
 * Form for editing an Append Bookmark step: it validates the caption, depth and page entries,
 * saves and restores them through the function streams, and supplies AppendBookmarkInterpreter to
 * replay the step. WriteToStream, ReadFromStream and the interpreter share one field order, so all
 * three must change together. Text changes re-run validation in highlight mode, which tints bad
 * boxes pink or shows the depth marker. The saved normal background puts the boxes back once they
 * are fixed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcAppendBookmark.xaml
    /// </summary>
    public partial class ProcAppendBookmark : FunctionForm
    {
        public const string FunctionName = "Append Bookmark";

        /// <summary>
        /// The caption box's background is captured at construction and used to clear the pink on
        /// both the caption and page boxes.
        /// </summary>
        private System.Windows.Media.Brush normalTextBoxBackground;

        public ProcAppendBookmark()
        {
            InitializeComponent();
            normalTextBoxBackground = textBoxCaption.Background;

            // Index 1 is the second zoom entry, which the interpreter maps to
            // PRC_ZOOMTYPE_FIT_PAGE.
            comboBoxZoom.SelectedIndex = 1;
        }

        /// <summary>
        /// MessageBox mode reports and stops at the first bad field; Highlight mode checks every
        /// field and marks or clears each one; any other mode only returns the result.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            // Nothing is checked until the form is loaded, so the result is true before then.
            if (!IsLoaded) return true;

            bool valid = true;

            if (textBoxCaption.Text.Length == 0)
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Caption' cannot be empty");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxCaption.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxCaption.Background = normalTextBoxBackground;
            }

            int depth;
            // Zero passes, and only non-numbers and negatives fail; the depth combo box shows a
            // separate marker instead of a pink background.
            if (!int.TryParse(comboBoxDepth.Text, out depth) || depth < 0)
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Depth' must be a positive integer number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    validationDepth.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    validationDepth.Visibility = Visibility.Collapsed;
            }

            // Reuses the depth variable to parse the page number; 0 and above pass.
            if (!int.TryParse(textBoxPage.Text, out depth) || depth < 0)
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Page' must be a positive integer number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxPage.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxPage.Background = normalTextBoxBackground;
            }

            return valid;
        }

        /// <summary>
        /// Resets to an empty caption, depth and page 0, the second zoom entry and expanded.
        /// </summary>
        public override void ResetControls()
        {
            textBoxCaption.Text = "";
            comboBoxDepth.Text = "0";
            textBoxPage.Text = "0";
            comboBoxZoom.SelectedIndex = 1;
            checkBoxExpanded.IsChecked = true;
        }

        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }

        /// <summary>
        /// Fields come back in the order WriteToStream writes them, and the zoom index goes
        /// straight into SelectedIndex.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            textBoxCaption.Text = stream.ReadString();
            comboBoxDepth.Text = stream.ReadInt().ToString();
            textBoxPage.Text = stream.ReadInt().ToString();
            comboBoxZoom.SelectedIndex = stream.ReadInt();
            checkBoxExpanded.IsChecked = stream.ReadBool();
        }

        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteString(textBoxCaption.Text);

            int val;
            // An unparsable or negative depth is stored as 0 rather than failing, so WriteToStream
            // does not itself require valid input; the page gets the same treatment below.
            if (!int.TryParse(comboBoxDepth.Text, out val) || val < 0)
                val = 0;
            stream.WriteInt(val);

            if (!int.TryParse(textBoxPage.Text, out val) || val < 0)
                val = 0;
            stream.WriteInt(val);

            stream.WriteInt(comboBoxZoom.SelectedIndex);

            // IsChecked is a nullable bool, and a null state is written as false.
            stream.WriteBool((checkBoxExpanded.IsChecked == true));
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        /// <summary>
        /// The interpreter reads the same stream layout this form writes.
        /// </summary>
        public override IProgramInterpreter NewInterpreter()
        {
            return new AppendBookmarkInterpreter();
        }
    }
}
