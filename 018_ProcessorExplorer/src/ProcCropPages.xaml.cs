/*
 * Form for editing a Crop Pages step: a page range plus left, right, top and bottom values that
 * share one unit. Selection handlers keep the four unit combo boxes on the same index. For that
 * reason the stream holds a single unit index, written after the left value and copied to all four
 * boxes when read back. The form's stream order and CropPagesInterpreter, which converts inches
 * and millimetres to points at run time, must stay in step. Text edits re-run validation in
 * highlight mode, so bad entries stay pink until corrected.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcCropPages.xaml
    /// </summary>
    public partial class ProcCropPages : FunctionForm
    {
        public const string FunctionName = "Crop Pages";
        /// <summary>
        /// The left box's background is captured at construction and used to restore every
        /// highlighted box on this form.
        /// </summary>
        private System.Windows.Media.Brush normalTextBoxBackground;

        public ProcCropPages()
        {
            InitializeComponent();
            normalTextBoxBackground = textBoxLeft.Background;

            // Starts every unit on index 0, which the interpreter applies without conversion;
            // ResetControls picks index 1 instead.
            comboBoxLeftUnit.SelectedIndex = 0;
            comboBoxRightUnit.SelectedIndex = 0;
            comboBoxTopUnit.SelectedIndex = 0;
            comboBoxBottomUnit.SelectedIndex = 0;
            UpdateControls();
        }

        private void UpdateControls()
        {
        }

        /// <summary>
        /// MessageBox mode shows a message and stops at the first bad field; Highlight mode checks
        /// all six fields and colours or restores each one; other modes only compute the result.
        /// Before the form is loaded, it returns true without checking.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            if (!IsLoaded) return true;

            bool valid = true;

            double value;
            // Edge values may be any number the current culture parses, including negatives and
            // decimals.
            if (!double.TryParse(textBoxLeft.Text, out value))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Left position' must be a number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxLeft.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxLeft.Background = normalTextBoxBackground;
            }

            if (!double.TryParse(textBoxRight.Text, out value))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Right position' must be a number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxRight.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxRight.Background = normalTextBoxBackground;
            }

            if (!double.TryParse(textBoxTop.Text, out value))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Top position' must be a number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxTop.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxTop.Background = normalTextBoxBackground;
            }

            if (!double.TryParse(textBoxBottom.Text, out value))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Bottom position' must be a number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxBottom.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxBottom.Background = normalTextBoxBackground;
            }



            // Page bounds only need to be integers; negatives pass, and the interpreter reads them
            // as the last page.
            int ipag;

            if (!int.TryParse(textBoxFrom.Text, out ipag))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Page from' must be an integer number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxFrom.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxFrom.Background = normalTextBoxBackground;
            }

            if (!int.TryParse(textBoxTo.Text, out ipag))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Page to' must be an integer number");
                    return false;
                }
                else
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxTo.Background = System.Windows.Media.Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                    textBoxTo.Background = normalTextBoxBackground;
            }

            return valid;
        }
       
        /// <summary>
        /// The defaults crop pages 0 to 0 to a box from 0 to 8.5 across and 0 to 11 down, in unit
        /// index 1. The interpreter treats that unit as inches, giving 612 by 792 points.
        /// </summary>
        public override void ResetControls()
        {
            textBoxFrom.Text = "0";
            textBoxTo.Text = "0";

            textBoxLeft.Text = "0";
            comboBoxLeftUnit.SelectedIndex = 1;

            textBoxRight.Text = "8.5";
            comboBoxRightUnit.SelectedIndex = 1;

            textBoxTop.Text = "0";
            comboBoxTopUnit.SelectedIndex = 1;

            textBoxBottom.Text = "11";
            comboBoxBottomUnit.SelectedIndex = 1;
        }
        

        /// <summary>
        /// Shared handler that re-validates the whole form whenever a wired box's text changes.
        /// </summary>
        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }

        /// <summary>
        /// Same order as WriteToStream: from, to, left, unit, right, top, bottom. Only one unit
        /// index is stored, so the right, top and bottom units copy the left one.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            textBoxFrom.Text = stream.ReadInt().ToString();
            textBoxTo.Text = stream.ReadInt().ToString();

            // Doubles round-trip as text in the current culture's format, which is the same format
            // TryParse uses when saving.
            textBoxLeft.Text = stream.ReadDouble().ToString();
            comboBoxLeftUnit.SelectedIndex = stream.ReadInt();

            textBoxRight.Text = stream.ReadDouble().ToString();
            comboBoxRightUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;

            textBoxTop.Text = stream.ReadDouble().ToString();
            comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;

            textBoxBottom.Text = stream.ReadDouble().ToString();
            comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
        }

        /// <summary>
        /// Unparsable entries are written as 0, so saving still works when validation fails.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
            int ipag;
            if (!int.TryParse(textBoxFrom.Text, out ipag))
                ipag = 0;
            stream.WriteInt(ipag);
            if (!int.TryParse(textBoxTo.Text, out ipag))
                ipag = 0;
            stream.WriteInt(ipag);

            double extra;
            if (!double.TryParse(textBoxLeft.Text, out extra))
                extra = 0;
            stream.WriteDouble(extra);
            // Only the left unit is saved, because the selection handlers keep the other three
            // boxes equal to it.
            stream.WriteInt(comboBoxLeftUnit.SelectedIndex);

            if (!double.TryParse(textBoxRight.Text, out extra))
                extra = 0;
            stream.WriteDouble(extra);

            if (!double.TryParse(textBoxTop.Text, out extra))
                extra = 0;
            stream.WriteDouble(extra);

            if (!double.TryParse(textBoxBottom.Text, out extra))
                extra = 0;
            stream.WriteDouble(extra);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        /// <summary>
        /// Copies this index to the other three boxes. Their handlers then assign the same index
        /// back, and since that changes nothing, no further SelectionChanged follows and the chain
        /// stops.
        /// </summary>
        private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           comboBoxRightUnit.SelectedIndex =
           comboBoxTopUnit.SelectedIndex = 
           comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
        }

        /// <summary>
        /// Same syncing as the left handler, led by the right box.
        /// </summary>
        private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxLeftUnit.SelectedIndex= 
            comboBoxTopUnit.SelectedIndex =
            comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex;
        }

        /// <summary>
        /// Same syncing, led by the top box.
        /// </summary>
        private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           comboBoxLeftUnit.SelectedIndex =
           comboBoxRightUnit.SelectedIndex =
           comboBoxBottomUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
        }

        /// <summary>
        /// Same syncing, led by the bottom box.
        /// </summary>
        private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           comboBoxLeftUnit.SelectedIndex =
           comboBoxRightUnit.SelectedIndex =
           comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex;
        }

        /// <summary>
        /// Returns the interpreter that reads the layout WriteToStream produces.
        /// </summary>
        public override IProgramInterpreter NewInterpreter()
        {
            return new CropPagesInterpreter();
        }
    }
}
