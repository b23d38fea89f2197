/*
 * Provides the editor form and the interpreter for a step that adds internal link annotations to a
 * page range through the PDF processor handle. The form holds the page range, the link rectangle,
 * the destination page and type with an optional left and top, the border style and a hex color.
 * WriteToStream packs these into a fixed sequence of ints and doubles, and ReadFromStream restores
 * them. AddInternalLinkAnnotInterpreter reads the same sequence back, either to emit source code
 * through an ICodeGenerator or to call AddInternalLink directly. Every reader must follow the
 * write order exactly, because the stream carries no field names. Only one unit index is stored,
 * so the six unit combo boxes are kept in step with one another.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Forms;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcAddInternalLinkAnnot.xaml
    /// </summary>
    public partial class ProcAddInternalLinkAnnot : FunctionForm
    {
        /// <summary>
        /// Constant returned by GetFunctionName to identify this step.
        /// </summary>
        public const string FunctionName = "Add Internal Link Annotation";
        /// <summary>
        /// Background the text boxes have before any highlighting. Highlight validation puts it
        /// back on fields that parse again after being marked pink.
        /// </summary>
        Brush normalTextBoxBackground;

        /// <summary>
        /// Builds the controls, records the default text box background and selects the first entry
        /// of every combo box. It then sets the enabled states to match those selections.
        /// </summary>
        public ProcAddInternalLinkAnnot()
        {
            InitializeComponent();
            // Taken from textBoxLeft before any validation has run, so it is the unhighlighted
            // brush. It is reused for every text box, not only the left one.
            normalTextBoxBackground = textBoxLeft.Background;
            this.comboBoxLeftUnit.SelectedIndex = 0;
            this.comboBoxRightUnit.SelectedIndex = 0;
            this.comboBoxTopUnit.SelectedIndex = 0;
            this.comboBoxBottomUnit.SelectedIndex = 0;
            this.comboBoxDestType.SelectedIndex = 0;
            this.comboBoxDestLeftUnit.SelectedIndex = 0;
            this.comboBoxDestTopUnit.SelectedIndex = 0;
            this.comboBoxBorderStyle.SelectedIndex = 0;
            // Called after the combo boxes are set, so the color and destination controls reflect
            // border style 0 and destination type 0 from the start.
            UpdateControls();
        }

        /// <summary>
        /// Enables only the inputs that the current choices use. The color controls need a border
        /// style above index 0. Destination type 0 takes no position, 1 enables only top, and 2
        /// enables both left and top. These indices follow the order of the destination type arrays
        /// in the interpreter: fit page, fit horizontally, scroll to.
        /// </summary>
        private void UpdateControls()
        {
            bool status;
            status = comboBoxBorderStyle.SelectedIndex > 0;
            labelColor1.IsEnabled = status;
            labelColor2.IsEnabled = status;
            textBoxColor.IsEnabled = status;
            buttonColor.IsEnabled = status;

            // Example: index 1 gives hasTopArgument true and hasLeftArgument false, so only the
            // top label, box and unit are enabled.
            bool hasTopArgument = comboBoxDestType.SelectedIndex >= 1;
            bool hasLeftArgument = comboBoxDestType.SelectedIndex == 2;
            labelDestLeft.IsEnabled = hasLeftArgument;
            labelDestLeft2.IsEnabled = hasLeftArgument;
            labelDestTop.IsEnabled = hasTopArgument;
            labelDestTop2.IsEnabled = hasTopArgument;
            textBoxDestLeft.IsEnabled = hasLeftArgument;
            textBoxDestTop.IsEnabled = hasTopArgument;
            comboBoxDestLeftUnit.IsEnabled = hasLeftArgument;
            comboBoxDestTopUnit.IsEnabled = hasTopArgument;
        }

        /// <summary>
        /// Accepts exactly six characters, each 0-9, A-F or a-f. An empty string, a leading '#' or
        /// any other length fails. For example, "0645AD" passes and "645AD" fails on length.
        /// </summary>
        private bool ValidateColor(string s)
        {
            if (s.Length != 6)
                return false;
            foreach (char c in s)
                if (!((c >= '0' && c <= '9') || (c >= 'A' && c <= 'F') || (c >= 'a' && c <= 'f')))
                    return false;
            return true;
        }

        /// <summary>
        /// Checks every numeric field and the color in a fixed order. In MessageBox mode it shows
        /// one message for the first bad field and returns false at once. In Highlight mode it
        /// walks all fields, painting bad ones pink and restoring the saved brush on good ones. Any
        /// other mode only computes the result. Parsed values are discarded. The destination
        /// positions and the color are checked even when their controls are disabled.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            // Before the form is loaded, reports success without reading or painting any control.
            if (!this.IsLoaded)
                return true;
            double x;
            int i;
            // Stays true only if every field parses. It is cleared on each failure so that
            // Highlight mode can go on to the remaining fields.
            bool ok = true;
            // double.TryParse uses the current culture, so which decimal separator is accepted
            // depends on the system settings.
            if (!double.TryParse(textBoxLeft.Text, out x))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Left position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxLeft.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxLeft.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxRight.Text, out x))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Right position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxRight.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxRight.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxTop.Text, out x))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Top position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxTop.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxTop.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxBottom.Text, out x))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Bottom position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxBottom.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxBottom.Background = normalTextBoxBackground;

            // Page numbers must be whole numbers. Negative values pass here and are later read as
            // the last page.
            if (!int.TryParse(textBoxFrom.Text, out i))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Page from' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxFrom.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxFrom.Background = normalTextBoxBackground;

            if (!int.TryParse(textBoxTo.Text, out i))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Page to' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxTo.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxTo.Background = normalTextBoxBackground;

            // The color text is checked with ValidateColor rather than parsed, so any six hex
            // digits are accepted.
            if (!ValidateColor(textBoxColor.Text))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxColor.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxColor.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxDestLeft.Text, out x))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Destination left position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxDestLeft.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxDestLeft.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxDestTop.Text, out x))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Destination top position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxDestTop.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxDestTop.Background = normalTextBoxBackground;

            if (!int.TryParse(textBoxDestPage.Text, out i))
            {
                ok = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Destination page no' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxDestPage.Background = System.Windows.Media.Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxDestPage.Background = normalTextBoxBackground;
            // In MessageBox mode this is reached only when every field passed, so it returns true.
            // Highlight and other modes can return false here.
            return ok;
        }

        /// <summary>
        /// Sets the defaults: pages 0 to 0, and left 1, right 2, top 1, bottom 1.25 in unit index
        /// 1, which Run treats as inches. The destination is page 0, fit page type, at 0,0 in unit
        /// index 0. Border style is 0 and the color text is "0645AD".
        /// </summary>
        public override void ResetControls()
        {
            textBoxFrom.Text = "0";
            textBoxTo.Text = "0";
            textBoxLeft.Text = "1";
            this.comboBoxLeftUnit.SelectedIndex = 1;
            textBoxRight.Text = "2";
            this.comboBoxRightUnit.SelectedIndex = 1;
            textBoxTop.Text = "1";
            this.comboBoxTopUnit.SelectedIndex = 1;
            textBoxBottom.Text = "1.25";
            this.comboBoxBottomUnit.SelectedIndex = 1;
            textBoxDestPage.Text = "0";
            this.comboBoxDestType.SelectedIndex = 0;
            textBoxDestLeft.Text = "0";
            this.comboBoxDestLeftUnit.SelectedIndex = 0;
            textBoxDestTop.Text = "0";
            this.comboBoxDestTopUnit.SelectedIndex = 0;
            this.comboBoxBorderStyle.SelectedIndex = 0;
            textBoxColor.Text = "0645AD";
        }

        /// <summary>
        /// Restores the fields in the exact order WriteToStream wrote them: from, to, left, unit,
        /// right, top, bottom, destination page, destination type, destination left, destination
        /// top, border style, color. Numbers are turned back into text with the current culture's
        /// default format.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            textBoxFrom.Text = stream.ReadInt().ToString();
            textBoxTo.Text = stream.ReadInt().ToString();
            textBoxLeft.Text = stream.ReadDouble().ToString();
            this.comboBoxLeftUnit.SelectedIndex = stream.ReadInt();
            textBoxRight.Text = stream.ReadDouble().ToString();
            // Only one unit index is stored, so every other unit box copies the left one.
            this.comboBoxRightUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
            textBoxTop.Text = stream.ReadDouble().ToString();
            this.comboBoxTopUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
            textBoxBottom.Text = stream.ReadDouble().ToString();
            this.comboBoxBottomUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
            textBoxDestPage.Text = stream.ReadInt().ToString();
            this.comboBoxDestType.SelectedIndex = stream.ReadInt();
            textBoxDestLeft.Text = stream.ReadDouble().ToString();
            this.comboBoxDestLeftUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
            textBoxDestTop.Text = stream.ReadDouble().ToString();
            this.comboBoxDestTopUnit.SelectedIndex = this.comboBoxLeftUnit.SelectedIndex;
            this.comboBoxBorderStyle.SelectedIndex = stream.ReadInt();
            // The color int is written as six uppercase hex digits with zero padding; for example,
            // 0x0645AD becomes "0645AD".
            textBoxColor.Text = stream.ReadInt().ToString("X6");
        }

        /// <summary>
        /// Serializes the form as thirteen values in a fixed order that ReadFromStream and both
        /// interpreter methods read back. A field that fails to parse is written as 0 rather than
        /// stopping the write.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
            double x;
            int i;

            if (!int.TryParse(textBoxFrom.Text, out i))
                i = 0;
            stream.WriteInt(i);
            if (!int.TryParse(textBoxTo.Text, out i))
                i = 0;
            stream.WriteInt(i);
            if (!double.TryParse(textBoxLeft.Text, out x))
                x = 0;
            stream.WriteDouble(x);
            // The unit index comes right after left and is the only unit written. Readers apply it
            // to all six dimensions.
            stream.WriteInt(this.comboBoxLeftUnit.SelectedIndex);
            if (!double.TryParse(textBoxRight.Text, out x))
                x = 0;
            stream.WriteDouble(x);
            if (!double.TryParse(textBoxTop.Text, out x))
                x = 0;
            stream.WriteDouble(x);
            if (!double.TryParse(textBoxBottom.Text, out x))
                x = 0;
            stream.WriteDouble(x);
            if (!int.TryParse(textBoxDestPage.Text, out i))
                i = 0;
            stream.WriteInt(i);
            // Combo box indices are stored raw. The interpreter uses them directly as indices into
            // its enum arrays.
            stream.WriteInt(this.comboBoxDestType.SelectedIndex);
            if (!double.TryParse(textBoxDestLeft.Text, out x))
                x = 0;
            stream.WriteDouble(x);
            if (!double.TryParse(textBoxDestTop.Text, out x))
                x = 0;
            stream.WriteDouble(x);
            stream.WriteInt(this.comboBoxBorderStyle.SelectedIndex);
            // The color text is parsed as hex, so "0645AD" is written as 0x0645AD = 411053. Text
            // that is not hex writes 0.
            if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out i))
                i = 0;
            stream.WriteInt(i);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        /// <summary>
        /// Each call creates a new interpreter, which reads the values this form wrote.
        /// </summary>
        public override IProgramInterpreter NewInterpreter()
        {
            return new AddInternalLinkAnnotInterpreter();
        }

        // *** event handlers ***
        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Re-validates all fields with highlighting on every text change. The IsLoaded check
            // keeps this inert while the form is still being built.
            ValidateControls(ValidationMode.Highlight);
        }

        private void comboBoxUpdate_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Re-evaluates the enabled states when the border style or destination type changes.
            UpdateControls();
        }

        /// <summary>
        /// Copies the left unit to the other five unit boxes, so all dimensions share one unit.
        /// This matches the single unit index that is saved.
        /// </summary>
        private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex =
                comboBoxDestLeftUnit.SelectedIndex = comboBoxDestTopUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
        }

        private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as the left unit handler, with the right unit box as the source.
            comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex =
                comboBoxDestLeftUnit.SelectedIndex = comboBoxDestTopUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex;
        }

        private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as the left unit handler, with the top unit box as the source.
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex =
                comboBoxDestLeftUnit.SelectedIndex = comboBoxDestTopUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
        }

        private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as the left unit handler, with the bottom unit box as the source.
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
                comboBoxDestLeftUnit.SelectedIndex = comboBoxDestTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex;
        }

        private void comboBoxDestLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as the left unit handler, with the destination left unit box as the source.
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
                comboBoxBottomUnit.SelectedIndex = comboBoxDestTopUnit.SelectedIndex = comboBoxDestLeftUnit.SelectedIndex;
        }

        private void comboBoxDestTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same as the left unit handler, with the destination top unit box as the source.
            comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
                comboBoxBottomUnit.SelectedIndex = comboBoxDestLeftUnit.SelectedIndex = comboBoxDestTopUnit.SelectedIndex;
        }

        /// <summary>
        /// Opens a color picker seeded from the text box and writes the choice back. The text keeps
        /// the first and last byte pairs swapped relative to the System.Drawing RGB order, so both
        /// directions swap the low and high bytes.
        /// </summary>
        private void buttonColor_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog dlg = new System.Windows.Forms.ColorDialog();
            int n;

            if (!int.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out n))
                n = 0;
            // Example: the text "123456" gives n = 0x123456, and the swap yields 0x563412, so the
            // dialog starts with red 0x56, green 0x34 and blue 0x12. Unparseable text starts at 0,
            // which is black.
            dlg.Color = System.Drawing.Color.FromArgb((n & 0xFF) << 16 | (n & 0xFF00) | (n & 0xFF0000) >> 16);
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Masking with 0xFFFFFF drops alpha and keeps 0xRRGGBB. The swap below turns it
                // back into the text order, so picking red 0x56, green 0x34, blue 0x12 shows
                // "123456".
                n = dlg.Color.ToArgb() & 0xFFFFFF;
                textBoxColor.Text = ((n & 0xFF) << 16 | (n & 0xFF00) | (n & 0xFF0000) >> 16).ToString("X6");
            }
        }
    }

    /// <summary>
    /// Reads back the record written by ProcAddInternalLinkAnnot.WriteToStream, either to emit code
    /// for the AddInternalLink call or to make that call on a live handle. Each method consumes the
    /// whole record, so the stream must be positioned at its start.
    /// </summary>
    internal class AddInternalLinkAnnotInterpreter : IProgramInterpreter
    {
        /// <summary>
        /// Succeeds without reading the stream and leaves hardcodedFilenamesPresent unchanged; this
        /// step has no file name fields.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        /// <summary>
        /// Emits one AddInternalLink call, preceded by a pageCount declaration when a negative page
        /// number needs it, and returns the generator's text. Dimensions are passed to ArgDimension
        /// with the stored unit rather than converted here.
        /// </summary>
        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            // These reads must follow the write order exactly; swapping any two would shift every
            // later value.
            int from = stream.ReadInt(), to = stream.ReadInt();
            double left = stream.ReadDouble();
            int leftUnit = stream.ReadInt();
            double right = stream.ReadDouble();
            double top = stream.ReadDouble();
            double bottom = stream.ReadDouble();
            // The destination page number is written after the bottom position.
            int destPage = stream.ReadInt();
            int destType = stream.ReadInt();
            double destLeft = stream.ReadDouble();
            double destTop = stream.ReadDouble();
            int borderStyle = stream.ReadInt();
            uint color = (uint)stream.ReadInt();

            // A negative from or to stands for the last page, so the generated code needs
            // pageCount. pageCountKnown is passed by ref, so the declaration is emitted once and
            // later steps reuse the variable.
            if (from < 0 || to < 0)
            {
                if (!pageCountKnown)
                {
                    code.DeclareAndAssign("int", "pageCount");
                    code.Call("handle", "GetPageCount");
                    code.End();
                    pageCountKnown = true;
                }
            }
            // Indexed by the stored combo box index. A destination type outside 0-2, or a border
            // style outside 0-9, would throw IndexOutOfRangeException.
            string[] destTypeStr = {"PRC_DESTINATION_FIT_PAGE", "PRC_DESTINATION_FIT_HORIZONTALLY",
                "PRC_DESTINATION_SCROLL_TO"};
            string[] borderStyleStr = {"PRC_BORDERSTYLE_INVISIBLE", "PRC_BORDERSTYLE_SOLIDLINE_THIN",
                "PRC_BORDERSTYLE_SOLIDLINE_MEDIUM", "PRC_BORDERSTYLE_SOLIDLINE_THICK", "PRC_BORDERSTYLE_DASHLINE_THIN",
                "PRC_BORDERSTYLE_DASHLINE_MEDIUM", "PRC_BORDERSTYLE_DASHLINE_THICK", "PRC_BORDERSTYLE_UNDERLINE_THIN",
                "PRC_BORDERSTYLE_UNDERLINE_MEDIUM", "PRC_BORDERSTYLE_UNDERLINE_THICK"};

            code.Call("handle", "AddInternalLink");
            // Example: from = -1 emits the expression "pageCount - 1", the zero-based index of the
            // last page, instead of a literal.
            if (from < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(from);
            if (to < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(to);
            // The call takes left, top, right, bottom, so top is emitted before right, even though
            // the stream stores right first.
            code.ArgDimension(left, leftUnit);
            code.ArgDimension(top, leftUnit);
            code.ArgDimension(right, leftUnit);
            code.ArgDimension(bottom, leftUnit);
            code.ArgInt(destPage);
            code.ArgEnum("prcDestinationType", destTypeStr[destType]);
            code.ArgDimension(destLeft, leftUnit);
            code.ArgDimension(destTop, leftUnit);
            code.ArgEnum("prcAnnotBorderStyle", borderStyleStr[borderStyle]);
            // The color is passed as stored, in the same byte order as the text box.
            code.ArgColor(color);
            code.End();

            return code.ToString();
        }

        /// <summary>
        /// Performs the step directly. It reads the same record, resolves negative page numbers,
        /// converts inch and millimeter values, and calls AddInternalLink.
        /// </summary>
        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            int from = stream.ReadInt(), to = stream.ReadInt();
            double left = stream.ReadDouble();
            int leftUnit = stream.ReadInt();
            double right = stream.ReadDouble();
            double top = stream.ReadDouble();
            double bottom = stream.ReadDouble();
            int destPage = stream.ReadInt();
            int destType = stream.ReadInt();
            double destLeft = stream.ReadDouble();
            double destTop = stream.ReadDouble();
            int borderStyle = stream.ReadInt();
            uint color = (uint)stream.ReadInt();

            // Negative page numbers resolve to the last page, GetPageCount() - 1. GetPageCount is
            // called separately for from and for to.
            if (from < 0)
                from = handle.GetPageCount() - 1;
            if (to < 0)
                to = handle.GetPageCount() - 1;
            // Every dimension, including the destination position, uses the one stored unit.
            // Example: 1.5 inches becomes 108.
            if (leftUnit == 1)
            {
                left *= 72; // convert from inch
                right *= 72;
                top *= 72;
                bottom *= 72;
                destLeft *= 72;
                destTop *= 72;
            }
            else if (leftUnit == 2)  // Millimeter
            {
                // 72 / 25.4 is about 2.8346, so 25.4 mm becomes 72 and 10 mm about 28.35. Any unit
                // index other than 1 or 2 leaves the values unchanged.
                left *= 72 / 25.4; // convert from millimeter
                right *= 72 / 25.4;
                top *= 72 / 25.4;
                bottom *= 72 / 25.4;
                destLeft *= 72 / 25.4;
                destTop *= 72 / 25.4;
            }
            // Same order as destTypeStr in GenerateCode, so both paths map a stored index to the
            // same destination type. The same index bounds apply to both arrays here.
            prcDestinationType[] destTypeEnumValue = { prcDestinationType.PRC_DESTINATION_FIT_PAGE,
                prcDestinationType.PRC_DESTINATION_FIT_HORIZONTALLY, prcDestinationType.PRC_DESTINATION_SCROLL_TO };
            prcAnnotBorderStyle[] borderStyleEnumValue = { prcAnnotBorderStyle.PRC_BORDERSTYLE_INVISIBLE,
                prcAnnotBorderStyle.PRC_BORDERSTYLE_SOLIDLINE_THIN, prcAnnotBorderStyle.PRC_BORDERSTYLE_SOLIDLINE_MEDIUM,
                prcAnnotBorderStyle.PRC_BORDERSTYLE_SOLIDLINE_THICK, prcAnnotBorderStyle.PRC_BORDERSTYLE_DASHLINE_THIN,
                prcAnnotBorderStyle.PRC_BORDERSTYLE_DASHLINE_MEDIUM, prcAnnotBorderStyle.PRC_BORDERSTYLE_DASHLINE_THICK,
                prcAnnotBorderStyle.PRC_BORDERSTYLE_UNDERLINE_THIN, prcAnnotBorderStyle.PRC_BORDERSTYLE_UNDERLINE_MEDIUM,
                prcAnnotBorderStyle.PRC_BORDERSTYLE_UNDERLINE_THICK
            };
            // The rectangle is passed as left, top, right, bottom, then the destination page.
            handle.AddInternalLink(from, to, left, top, right, bottom, destPage, destTypeEnumValue[destType], destLeft,
                destTop, borderStyleEnumValue[borderStyle], color);
        }

    }
}
