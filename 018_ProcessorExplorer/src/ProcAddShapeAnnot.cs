/*
 * Builds and runs one program step that adds a shape annotation across a page range of a PDF. The
 * form validates its text boxes, saves them with WriteToStream and restores them with
 * ReadFromStream. AddShapeAnnotInterpreter reads that same stream, in the same field order, in
 * both GenerateCode and Run, so all four read or write sequences must change together. Only the
 * left unit index is stored, and the four unit combo boxes are kept equal by their selection
 * handlers. Colours are edited as six hex digits and stored as integers.
 */
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Media;
using TORMENEX.easyPDF.PDFProcessor;
using System.Windows;

namespace ProcessorExplorer
{
    public partial class ProcAddShapeAnnot : FunctionForm
    {
        /// <summary>
        /// Name shown for this step, returned by GetFunctionName.
        /// </summary>
        public const string FunctionName = "Add Shape Annotation";

        /// <summary>
        /// Background captured before any highlighting, so CheckField can restore a text box after
        /// it stops being pink.
        /// </summary>
        private Brush normalTextBoxBackground;

        public ProcAddShapeAnnot()
        {
            InitializeComponent();
            // This must run before anything can set a text box to pink, or the pink brush would be
            // saved as the normal one.
            normalTextBoxBackground = textBoxLeft.Background;

            // Each assignment raises that combo box's selection handler, which copies the index to
            // the other three unit boxes.
            comboBoxLeftUnit.SelectedIndex = 0;
            comboBoxRightUnit.SelectedIndex = 0;
            comboBoxTopUnit.SelectedIndex = 0;
            comboBoxBottomUnit.SelectedIndex = 0;
            comboBoxShape.SelectedIndex = 0;

            UpdateControls();
        }

        private void UpdateControls()
        {
        }

        /// <summary>
        /// ValidateColor gives a yes-or-no check on colour text, so ParseHex will not fall back to
        /// 0 for text that passes. For example, "00FF80" passes, while "0xFF80" and "FF80" fail on
        /// length.
        /// </summary>
        private bool ValidateColor(string s)
        {
            // Requires exactly six hex digits (BBGGRR) with no prefix. Upper and lower case are
            // both accepted.
            if (s.Length != 6)
                return false;

            foreach (char c in s)
            {
                bool isHexDigit = (c >= '0' && c <= '9')
                    || (c >= 'A' && c <= 'F')
                    || (c >= 'a' && c <= 'f');
                if (!isHexDigit)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// CheckField records one field's result in allValid and reacts according to the mode. It
        /// returns false only when the field is invalid in MessageBox mode, and the caller then
        /// stops at that first error. In Highlight mode it returns true so every field is checked,
        /// and each box is coloured pink or restored. Any other mode only clears allValid.
        /// </summary>
        private bool CheckField(bool isValid, TextBox textBox, string message, ValidationMode validationMode, ref bool allValid)
        {
            if (!isValid)
            {
                allValid = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show(message);
                    return false;
                }

                if (validationMode == ValidationMode.Highlight)
                    textBox.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
            {
                textBox.Background = normalTextBoxBackground;
            }

            return true;
        }

        public override bool ValidateControls(ValidationMode validationMode)
        {
            // Before the control is loaded, validation is skipped and counts as passed.
            // TextChanged can call this during setup.
            if (!IsLoaded)
                return true;

            // The parsed values are thrown away; only whether parsing succeeds matters here.
            double number;
            int integer;
            bool valid = true;

            if (!CheckField(double.TryParse(textBoxLeft.Text, out number), textBoxLeft,
                    "'Left position' must be a number", validationMode, ref valid))
                return false;
            if (!CheckField(double.TryParse(textBoxRight.Text, out number), textBoxRight,
                    "'Right position' must be a number", validationMode, ref valid))
                return false;
            if (!CheckField(double.TryParse(textBoxTop.Text, out number), textBoxTop,
                    "'Top position' must be a number", validationMode, ref valid))
                return false;
            if (!CheckField(double.TryParse(textBoxBottom.Text, out number), textBoxBottom,
                    "'Bottom position' must be a number", validationMode, ref valid))
                return false;
            if (!CheckField(int.TryParse(textBoxFrom.Text, out integer), textBoxFrom,
                    "'Page from' must be an integer number", validationMode, ref valid))
                return false;
            if (!CheckField(int.TryParse(textBoxTo.Text, out integer), textBoxTo,
                    "'Page to' must be an integer number", validationMode, ref valid))
                return false;
            // Both colour fields need hex text, because WriteToStream and PickColor read them with
            // ParseHex.
            if (!CheckField(ValidateColor(textBoxColor.Text), textBoxColor,
                    "'Border color' must contain exactly 6 hexadecimal digits", validationMode, ref valid))
                return false;
            if (!CheckField(ValidateColor(textBoxFillColor.Text), textBoxFillColor,
                    "'Fill color' must contain exactly 6 hexadecimal digits", validationMode, ref valid))
                return false;
            if (!CheckField(double.TryParse(textBoxWidth.Text, out number), textBoxWidth,
                    "'Border width' must be a number", validationMode, ref valid))
                return false;
            if (!CheckField(double.TryParse(textBoxOpacity.Text, out number), textBoxOpacity,
                    "'Opacity' must be a number", validationMode, ref valid))
                return false;

            // In Highlight mode this can be false even though every CheckField call returned true.
            return valid;
        }

        /// <summary>
        /// Index 1 is the unit that Run scales by 72. With these defaults, for example, a left
        /// value of 1 becomes 72 before the handle call.
        /// </summary>
        public override void ResetControls()
        {
            textBoxFrom.Text = "0";
            textBoxTo.Text = "0";
            textBoxLeft.Text = "1";
            comboBoxLeftUnit.SelectedIndex = 1;
            textBoxRight.Text = "3";
            comboBoxRightUnit.SelectedIndex = 1;
            textBoxTop.Text = "1";
            comboBoxTopUnit.SelectedIndex = 1;
            textBoxBottom.Text = "2";
            comboBoxBottomUnit.SelectedIndex = 1;
            textBoxColor.Text = "000000";
            textBoxWidth.Text = "2";
            textBoxFillColor.Text = "FFFFFF";
            textBoxOpacity.Text = "100";
            textBoxText.Text = "";
            textBoxSubject.Text = "";
            textBoxAuthor.Text = "";
        }

        public override void ReadFromStream(FuncReadStream stream)
        {
            // The read order mirrors WriteToStream exactly. Only one unit index is stored, so the
            // right, top and bottom boxes copy the left one.
            textBoxFrom.Text = stream.ReadInt().ToString();
            textBoxTo.Text = stream.ReadInt().ToString();
            textBoxLeft.Text = stream.ReadDouble().ToString();
            comboBoxLeftUnit.SelectedIndex = stream.ReadInt();
            textBoxRight.Text = stream.ReadDouble().ToString();
            comboBoxRightUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
            textBoxTop.Text = stream.ReadDouble().ToString();
            comboBoxTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
            textBoxBottom.Text = stream.ReadDouble().ToString();
            comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
            comboBoxShape.SelectedIndex = stream.ReadInt();
            // The stored integer is formatted as six upper-case hex digits, zero-padded. For
            // example, 255 becomes "0000FF", which passes ValidateColor.
            textBoxColor.Text = string.Format("{0:X6}", stream.ReadInt());
            textBoxWidth.Text = stream.ReadDouble().ToString();
            textBoxFillColor.Text = string.Format("{0:X6}", stream.ReadInt());
            textBoxOpacity.Text = stream.ReadDouble().ToString();
            textBoxText.Text = stream.ReadString();
            textBoxSubject.Text = stream.ReadString();
            textBoxAuthor.Text = stream.ReadString();
        }

        /// <summary>
        /// The parse helpers turn text that cannot be parsed into zero, so WriteToStream always
        /// writes a value even if validation was skipped.
        /// </summary>
        private static int ParseInt(string text)
        {
            int value;
            return int.TryParse(text, out value) ? value : 0;
        }

        private static int ParseHex(string text)
        {
            int value;
            // HexNumber takes bare hex digits with no prefix or sign. For example, "FFFFFF" gives
            // 16777215, and "0x10" fails and becomes 0.
            return int.TryParse(text, NumberStyles.HexNumber, CultureInfo.CurrentCulture.NumberFormat, out value) ? value : 0;
        }

        private static double ParseDouble(string text)
        {
            double value;
            return double.TryParse(text, out value) ? value : 0d;
        }

        /// <summary>
        /// The field order here defines the stream format read by ReadFromStream, GenerateCode and
        /// Run. Right, top and bottom share the left unit.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteInt(ParseInt(textBoxFrom.Text));
            stream.WriteInt(ParseInt(textBoxTo.Text));
            stream.WriteDouble(ParseDouble(textBoxLeft.Text));
            stream.WriteInt(comboBoxLeftUnit.SelectedIndex);
            stream.WriteDouble(ParseDouble(textBoxRight.Text));
            stream.WriteDouble(ParseDouble(textBoxTop.Text));
            stream.WriteDouble(ParseDouble(textBoxBottom.Text));
            stream.WriteInt(comboBoxShape.SelectedIndex);
            stream.WriteInt(ParseHex(textBoxColor.Text));
            stream.WriteDouble(ParseDouble(textBoxWidth.Text));
            stream.WriteInt(ParseHex(textBoxFillColor.Text));
            stream.WriteDouble(ParseDouble(textBoxOpacity.Text));
            stream.WriteString(textBoxText.Text);
            stream.WriteString(textBoxSubject.Text);
            stream.WriteString(textBoxAuthor.Text);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new AddShapeAnnotInterpreter();
        }

        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }

        /// <summary>
        /// Each unit handler copies its own index to the other three. The resulting handler calls
        /// all assign that same index, so the four boxes end up equal.
        /// </summary>
        private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
        }

        private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex;
        }

        private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
        }

        private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex;
        }

        // Swaps the red and blue bytes between BBGGRR text order and the dialog's ARGB order.
        private static int SwapRedBlue(int value)
        {
            // Bytes 0 and 2 are exchanged and byte 1 stays in place. For example, 0x112233 becomes
            // 0x332211. Any bits above 24 are dropped.
            return ((value & 0xFF) << 16) | (value & 0xFF00) | ((value & 0xFF0000) >> 16);
        }

        /// <summary>
        /// PickColor opens the dialog with the box's current colour and writes the chosen colour
        /// back only on OK. Text that cannot be parsed opens the dialog at black.
        /// </summary>
        private void PickColor(TextBox textBox)
        {
            System.Windows.Forms.ColorDialog dialog = new System.Windows.Forms.ColorDialog();

            int value = ParseHex(textBox.Text);
            dialog.Color = System.Drawing.Color.FromArgb(SwapRedBlue(value));

            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // The mask removes the alpha byte from ToArgb, leaving 24 bits for the swap back
                // to text order.
                value = dialog.Color.ToArgb() & 0xFFFFFF;
                textBox.Text = string.Format("{0:X6}", SwapRedBlue(value));
            }
        }

        private void buttonBorderColor_Click(object sender, RoutedEventArgs e)
        {
            PickColor(textBoxColor);
        }

        private void buttonFillColor_Click(object sender, RoutedEventArgs e)
        {
            PickColor(textBoxFillColor);
        }
    }

    class AddShapeAnnotInterpreter : IProgramInterpreter
    {
        /// <summary>
        /// Validate accepts every stream for this step and never sets hardcodedFilenamesPresent.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        /// <summary>
        /// GenerateCode emits source text for the same call that Run makes directly, with the same
        /// argument order and the same rule that negative pages mean the last page.
        /// </summary>
        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            // Fields must be read in the order WriteToStream writes them: from, to, left, unit,
            // right, top, bottom, shape, border colour, width, fill colour, opacity, text,
            // subject, author.
            int fromPage = stream.ReadInt();
            int toPage = stream.ReadInt();
            double leftPos = stream.ReadDouble();
            int leftUnit = stream.ReadInt();
            double rightPos = stream.ReadDouble();
            double topPos = stream.ReadDouble();
            double bottomPos = stream.ReadDouble();
            int shape = stream.ReadInt();
            uint color = (uint)stream.ReadInt();
            double lineWidth = stream.ReadDouble();
            uint fillColor = (uint)stream.ReadInt();
            double opacity = stream.ReadDouble();
            string text = stream.ReadString();
            string subject = stream.ReadString();
            string author = stream.ReadString();

            // The pageCount declaration is emitted at most once per generated program. The shared
            // flag is set so later steps reuse the variable instead of declaring it again.
            if (fromPage < 0 || toPage < 0)
            {
                if (!pageCountKnown)
                {
                    code.DeclareAndAssign("int", "pageCount");
                    code.Call("handle", "GetPageCount");
                    code.End();

                    pageCountKnown = true;
                }
            }

            // Arguments follow the handle's parameter order: left, top, right and bottom, which
            // differs from the stream order of left, right, top and bottom. The fill colour comes
            // before the border colour.
            code.Call("handle", "AddSquareCircle");

            if (fromPage < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(fromPage);

            if (toPage < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(toPage);

            // All four positions carry the single stored left unit, leaving unit conversion to the
            // generator.
            code.ArgDimension(leftPos, leftUnit);
            code.ArgDimension(topPos, leftUnit);
            code.ArgDimension(rightPos, leftUnit);
            code.ArgDimension(bottomPos, leftUnit);
            code.ArgDouble(lineWidth);
            code.ArgString(text);
            code.ArgString(author);
            code.ArgString(subject);
            // The shape index is reduced to a flag that is true only for the first shape entry.
            code.ArgBool(shape == 0);
            code.ArgColor(fillColor);
            code.ArgColor(color);
            code.ArgDouble(opacity);
            code.End();

            return code.ToString();
        }

        /// <summary>
        /// Run reads the stream exactly as GenerateCode does, then applies the conversions itself
        /// instead of emitting them.
        /// </summary>
        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            int fromPage = stream.ReadInt();
            int toPage = stream.ReadInt();
            double leftPos = stream.ReadDouble();
            int leftUnit = stream.ReadInt();
            double rightPos = stream.ReadDouble();
            double topPos = stream.ReadDouble();
            double bottomPos = stream.ReadDouble();
            int shape = stream.ReadInt();
            uint color = (uint)stream.ReadInt();
            double lineWidth = stream.ReadDouble();
            uint fillColor = (uint)stream.ReadInt();
            double opacity = stream.ReadDouble();
            string text = stream.ReadString();
            string subject = stream.ReadString();
            string author = stream.ReadString();

            // A negative page number is replaced by the last page's index. For example, with 10
            // pages, -1 becomes 9.
            if (fromPage < 0)
                fromPage = handle.GetPageCount() - 1;
            if (toPage < 0)
                toPage = handle.GetPageCount() - 1;

            // Unit 1 scales by 72, and unit 2 by 2.834645669291339, which equals 72/25.4. Any
            // other unit index passes the values unchanged. For example, 2 with unit 2 becomes
            // about 5.67.
            if (leftUnit == 1)
            {
                leftPos *= 72d;
                topPos *= 72d;
                rightPos *= 72d;
                bottomPos *= 72d;
            }
            else if (leftUnit == 2)
            {
                leftPos *= 2.834645669291339;
                topPos *= 2.834645669291339;
                rightPos *= 2.834645669291339;
                bottomPos *= 2.834645669291339;
            }

            // AddSquareCircle receives the converted positions in left, top, right, bottom order.
            // The first shape index maps to true.
            handle.AddSquareCircle(fromPage, toPage, leftPos, topPos, rightPos,
                bottomPos, lineWidth, text, author, subject, shape == 0, fillColor,
                color, opacity);
        }
    }
}
