/*
 * Provides an editor form and an interpreter for a program step that places a rubber-stamp
 * annotation on a page range of a PDF. The form holds a page range, four edge positions sharing
 * one unit, a stamp icon index, a six-digit hex colour and three strings. WriteToStream serialises
 * these in a fixed order, and ReadFromStream and both interpreter methods read them back in that
 * same order. The interpreter either emits source code for the step through an ICodeGenerator or
 * runs it directly on a PDFProcessorHandle. On both paths a negative page number stands for the
 * last page.
 */
using System.Globalization;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using Color = System.Drawing.Color;
    using MessageBox = System.Windows.MessageBox;

    public partial class ProcAddRubberStampAnnot : FunctionForm
    {
        /// <summary>
        /// Display name, returned by GetFunctionName.
        /// </summary>
        public const string FunctionName = "Add Rubber Stamp Annotation";

        /// <summary>
        /// Captured right after InitializeComponent, before any highlighting, so that
        /// ValidateControls can restore a field after painting it pink.
        /// </summary>
        private System.Windows.Media.Brush normalTextBoxBackground;

        public ProcAddRubberStampAnnot()
        {
            InitializeComponent();
            normalTextBoxBackground = textBoxLeft.Background;
            // All four unit boxes start on the same index, and the unit handlers keep them equal
            // from here on.
            comboBoxLeftUnit.SelectedIndex = 0;
            comboBoxRightUnit.SelectedIndex = 0;
            comboBoxTopUnit.SelectedIndex = 0;
            comboBoxBottomUnit.SelectedIndex = 0;
            comboBoxStamp.SelectedIndex = 0;
            UpdateControls();
        }

        void UpdateControls()
        {
        }

        /// <summary>
        /// Accepts exactly six characters, each 0-9, A-F or a-f. For example, "00ff00" passes,
        /// while "FFF", "0xFF00" and a seven-digit string fail. An empty string fails the length
        /// test.
        /// </summary>
        private bool ValidateColor(string s)
        {
            if (s.Length != 6)
                return false;
            foreach (char c in s)
                if (!(c >= '0' && c <= '9' || c >= 'A' && c <= 'F' || c >= 'a' && c <= 'f'))
                    return false;
            return true;
        }

        /// <summary>
        /// Checks the fields in screen order. In MessageBox mode it reports the first bad field and
        /// returns false at once, so later fields go unchecked. In Highlight mode it paints every
        /// bad field pink and restores every good one. Any other mode only computes the result.
        /// Before the form is loaded it returns true without touching anything, so TextChanged
        /// events raised during initialisation do not act on the controls.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            if (!IsLoaded)
                return true;
            // The parsed values are thrown away; only whether parsing succeeds matters here.
            double dTemp;
            int iTemp;
            bool retVal = true;
            // textBoxLeft
            if (!double.TryParse(textBoxLeft.Text, out dTemp))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Left position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxLeft.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxLeft.Background = normalTextBoxBackground;
            // textBoxRight
            if (!double.TryParse(textBoxRight.Text, out dTemp))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Right position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxRight.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxRight.Background = normalTextBoxBackground;
            // textBoxTop
            if (!double.TryParse(textBoxTop.Text, out dTemp))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Top position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxTop.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxTop.Background = normalTextBoxBackground;
            // textBoxBottom
            if (!double.TryParse(textBoxBottom.Text, out dTemp))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Bottom position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxBottom.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxBottom.Background = normalTextBoxBackground;
            // textBoxFrom
            if (!int.TryParse(textBoxFrom.Text, out iTemp))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Page from' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxFrom.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxFrom.Background = normalTextBoxBackground;
            // textBoxTo
            if (!int.TryParse(textBoxTo.Text, out iTemp))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Page to' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxTo.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxTo.Background = normalTextBoxBackground;
            // textBoxColor
            if (!ValidateColor(textBoxColor.Text))
            {
                retVal = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxColor.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxColor.Background = normalTextBoxBackground;
            // A page such as -1 passes, because only the integer syntax is checked; the
            // interpreters turn any negative page into the last page.
            return retVal;
        }

        /// <summary>
        /// Sets the defaults: pages 0 to 0, edges 1, 3, 1 and 2 with unit index 1, the first stamp
        /// icon, and the colour "000000".
        /// </summary>
        public override void ResetControls()
        {
            textBoxFrom.Text = "0";
            textBoxTo.Text = "0";
            textBoxLeft.Text = "1";
            // Each unit box is given the same index, because only the left unit is stored.
            comboBoxLeftUnit.SelectedIndex = 1;
            textBoxRight.Text = "3";
            comboBoxRightUnit.SelectedIndex = 1;
            textBoxTop.Text = "1";
            comboBoxTopUnit.SelectedIndex = 1;
            textBoxBottom.Text = "2";
            comboBoxBottomUnit.SelectedIndex = 1;
            comboBoxStamp.SelectedIndex = 0;
            textBoxColor.Text = "000000";
            textBoxText.Text = "";
            textBoxSubject.Text = "";
            textBoxAuthor.Text = "";
        }

        /// <summary>
        /// Reads the fields in exactly the order WriteToStream writes them; changing either order
        /// on its own shifts every later value. Numbers are turned into text with the current
        /// culture, which is the same culture the TryParse calls use when writing back.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            textBoxFrom.Text = stream.ReadInt().ToString();
            textBoxTo.Text = stream.ReadInt().ToString();
            textBoxLeft.Text = stream.ReadDouble().ToString();
            comboBoxLeftUnit.SelectedIndex = stream.ReadInt();
            textBoxRight.Text = stream.ReadDouble().ToString();
            // Only one unit index is stored, so the right, top and bottom units are copied from
            // the left one.
            comboBoxRightUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
            textBoxTop.Text = stream.ReadDouble().ToString();
            comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
            textBoxBottom.Text = stream.ReadDouble().ToString();
            comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
            comboBoxStamp.SelectedIndex = stream.ReadInt();
            // The colour int becomes six uppercase hex digits; for example, 255 becomes "0000FF".
            textBoxColor.Text = string.Format("{0:X6}", stream.ReadInt());
            textBoxText.Text = stream.ReadString();
            textBoxSubject.Text = stream.ReadString();
            textBoxAuthor.Text = stream.ReadString();
        }

        /// <summary>
        /// Writes the fields in this order: from, to, left, unit index, right, top, bottom, stamp
        /// index, colour, text, subject, author. A field that fails to parse is written as 0 rather
        /// than stopping the write, so even a form that failed validation still produces a complete
        /// stream.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
            double dTemp;
            int iTemp;
            if (!int.TryParse(textBoxFrom.Text, out iTemp))
                iTemp = 0;
            stream.WriteInt(iTemp);
            if (!int.TryParse(textBoxTo.Text, out iTemp))
                iTemp = 0;
            stream.WriteInt(iTemp);
            if (!double.TryParse(textBoxLeft.Text, out dTemp))
                dTemp = 0D;
            stream.WriteDouble(dTemp);
            // Only the left unit index is written, since the handlers keep the other three unit
            // boxes equal to it.
            stream.WriteInt(comboBoxLeftUnit.SelectedIndex);
            if (!double.TryParse(textBoxRight.Text, out dTemp))
                dTemp = 0D;
            stream.WriteDouble(dTemp);
            if (!double.TryParse(textBoxTop.Text, out dTemp))
                dTemp = 0D;
            stream.WriteDouble(dTemp);
            if (!double.TryParse(textBoxBottom.Text, out dTemp))
                dTemp = 0D;
            stream.WriteDouble(dTemp);
            stream.WriteInt(comboBoxStamp.SelectedIndex);
            // Parses the text as hex, so "0000FF" is written as 255, which ReadFromStream formats
            // back to "0000FF".
            if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo,
                out iTemp))
                iTemp = 0;
            stream.WriteInt(iTemp);
            stream.WriteString(textBoxText.Text);
            stream.WriteString(textBoxSubject.Text);
            stream.WriteString(textBoxAuthor.Text);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        /// <summary>
        /// The returned interpreter reads the stream layout written by WriteToStream.
        /// </summary>
        public override IProgramInterpreter NewInterpreter()
        {
            return new AddRubberStampAnnotInterpreter();
        }

        /// <summary>
        /// Shared TextChanged handler that re-checks and re-highlights all fields on every edit.
        /// </summary>
        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }

        /// <summary>
        /// Each of the four unit handlers copies its own index to the other three. This keeps all
        /// edges on one unit, which matters because only the left index is serialised.
        /// </summary>
        private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex
                = comboBoxLeftUnit.SelectedIndex;
        }

        private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex
                = comboBoxRightUnit.SelectedIndex;
        }

        private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex
                = comboBoxTopUnit.SelectedIndex;
        }

        private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex
                = comboBoxBottomUnit.SelectedIndex;
        }

        private void buttonColor_Click(object sender, RoutedEventArgs e)
        {
            // The text box holds BBGGRR, red in the low byte, while Color.FromArgb takes red in
            // bits 16-23, so red and blue are swapped before the colour goes into the dialog.
            ColorDialog dlg = new ColorDialog();
            int iColor;
            if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, NumberFormatInfo.CurrentInfo,
                out iColor))
                iColor = 0;
            // For example, "0000FF" (red) gives 0xFF0000, which FromArgb with an alpha of zero
            // reads as red.
            dlg.Color = Color.FromArgb((iColor & 0xFF) << 16 | iColor & 0xFF00 | (iColor & 0xFF0000) >> 16);
            // If the dialog is cancelled, the text box keeps its current value.
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                // Alpha is masked off. The swap below puts the ARGB result back into the BBGGRR
                // order used in the text box.
                iColor = dlg.Color.ToArgb() & 0xFFFFFF;
                textBoxColor.Text = string.Format("{0:X6}", (iColor & 0xFF) << 16 | iColor & 0xFF00 | (iColor & 0xFF0000) >> 16);
            }
        }
    }

    /// <summary>
    /// Replays a serialised rubber-stamp step, either as generated source code or as a direct call
    /// on a processor handle. Both methods must read the stream in the order WriteToStream writes
    /// it.
    /// </summary>
    class AddRubberStampAnnotInterpreter : IProgramInterpreter
    {
        /// <summary>
        /// Accepts any stream without reading from it, and leaves hardcodedFilenamesPresent
        /// unchanged.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        /// <summary>
        /// Reads the step, then emits an AddRubberStamp call. The edges are emitted as left, top,
        /// right, bottom, and the strings as text, author, subject. Both orders differ from the
        /// stream order, so keep the reads and the arguments apart when editing.
        /// </summary>
        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            int pageFrom = stream.ReadInt();
            int pageTo = stream.ReadInt();
            double left = stream.ReadDouble();
            int unitIdx = stream.ReadInt();
            double right = stream.ReadDouble();
            double top = stream.ReadDouble();
            double bottom = stream.ReadDouble();
            int stampIndex = stream.ReadInt();
            uint color = (uint) stream.ReadInt();
            string text = stream.ReadString();
            string subject = stream.ReadString();
            string author = stream.ReadString();
            // -1 pagecount - 1 with variable
            if ((pageFrom < 0 || pageTo < 0) && !pageCountKnown)
            {
                code.DeclareAndAssign("int", "pageCount");
                code.Call("handle", "GetPageCount");
                code.End();
                pageCountKnown = true;
            }
            // Indexed by the stamp combo's selection. Its order must match the combo items and the
            // icons array in Run, and an index outside 0-13 throws.
            string[] stampIcons = {
            "PRC_STAMPICON_APPROVED", "PRC_STAMPICON_ASIS", "PRC_STAMPICON_CONFIDENTIAL",
            "PRC_STAMPICON_DEPARTMENTAL", "PRC_STAMPICON_DRAFT", "PRC_STAMPICON_EXPERIMENTAL",
            "PRC_STAMPICON_EXPIRED", "PRC_STAMPICON_FINAL", "PRC_STAMPICON_FORCOMMENT",
            "PRC_STAMPICON_FORPUBLICRELEASE", "PRC_STAMPICON_NOTAPPROVED", "PRC_STAMPICON_NOTFORPUBLICRELEASE",
            "PRC_STAMPICON_SOLD", "PRC_STAMPICON_TOPSECRET"};
            code.Call("handle", "AddRubberStamp");
            // A negative page becomes the expression "pageCount - 1"; for example, -1 for both
            // ends stamps only the last page.
            if (pageFrom < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(pageFrom);
            if (pageTo < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(pageTo);
            // The raw value and the unit index are passed through, leaving unit conversion to the
            // code generator, whereas Run converts the values itself.
            code.ArgDimension(left, unitIdx);
            code.ArgDimension(top, unitIdx);
            code.ArgDimension(right, unitIdx);
            code.ArgDimension(bottom, unitIdx);
            code.ArgString(text);
            code.ArgString(author);
            code.ArgString(subject);
            code.ArgEnum("prcStampIcon", stampIcons[stampIndex]);
            code.ArgColor(color);
            code.End();
            return code.ToString();
        }

        /// <summary>
        /// Reads the same layout as GenerateCode and calls AddRubberStamp on the handle straight
        /// away.
        /// </summary>
        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            int pageFrom = stream.ReadInt();
            int pageTo = stream.ReadInt();
            double left = stream.ReadDouble();
            int unitIdx = stream.ReadInt();
            double right = stream.ReadDouble();
            double top = stream.ReadDouble();
            double bottom = stream.ReadDouble();
            int stampIndex = stream.ReadInt();
            uint color = (uint)stream.ReadInt();
            string text = stream.ReadString();
            string subject = stream.ReadString();
            string author = stream.ReadString();
            // A negative page means the last page; with 5 pages, -1 becomes 4, which matches the
            // "pageCount - 1" expression that GenerateCode emits.
            if (pageFrom < 0)
                pageFrom = handle.GetPageCount() - 1;
            if (pageTo < 0)
                pageTo = handle.GetPageCount() - 1;
            // Unit index 1 scales each edge by 72, so 2 becomes 144. Index 2 scales by 72/25.4, so
            // 25.4 becomes 72. Any other index leaves the values unchanged.
            if (unitIdx == 1)
            {
                left *= 72; right *= 72; top *= 72; bottom *= 72;
            }
            else if (unitIdx == 2)
            {
                left *= 72 / 25.4; right *= 72 / 25.4; top *= 72 / 25.4; bottom *= 72 / 25.4;
            }
            // Same order as the name table in GenerateCode, so a given index selects the same icon
            // on both paths.
            prcStampIcon[] icons = new prcStampIcon[14];
            icons[0] = prcStampIcon.PRC_STAMPICON_APPROVED;
            icons[1] = prcStampIcon.PRC_STAMPICON_ASIS;
            icons[2] = prcStampIcon.PRC_STAMPICON_CONFIDENTIAL;
            icons[3] = prcStampIcon.PRC_STAMPICON_DEPARTMENTAL;
            icons[4] = prcStampIcon.PRC_STAMPICON_DRAFT;
            icons[5] = prcStampIcon.PRC_STAMPICON_EXPERIMENTAL;
            icons[6] = prcStampIcon.PRC_STAMPICON_EXPIRED;
            icons[7] = prcStampIcon.PRC_STAMPICON_FINAL;
            icons[8] = prcStampIcon.PRC_STAMPICON_FORCOMMENT;
            icons[9] = prcStampIcon.PRC_STAMPICON_FORPUBLICRELEASE;
            icons[10] = prcStampIcon.PRC_STAMPICON_NOTAPPROVED;
            icons[11] = prcStampIcon.PRC_STAMPICON_NOTFORPUBLICRELEASE;
            icons[12] = prcStampIcon.PRC_STAMPICON_SOLD;
            icons[13] = prcStampIcon.PRC_STAMPICON_TOPSECRET;
            // The edges are passed as left, top, right, bottom, not in the order they were read
            // from the stream.
            handle.AddRubberStamp(pageFrom, pageTo, left, top, right, bottom, text, author, subject,
                icons[stampIndex], color);
        }
    }
}
