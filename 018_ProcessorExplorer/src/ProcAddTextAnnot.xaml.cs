/*
 * Holds the settings form for one step that puts a free-text annotation on a range of PDF pages,
 * plus the interpreter that replays a stored step. The form checks its fields and writes them to a
 * stream in a fixed order. The interpreter reads them back in that same order, either to emit
 * source code or to call AddFreeText on an open processor handle. ReadFromStream, WriteToStream,
 * GenerateCode and Run must therefore all keep one field sequence. Only the horizontal unit is
 * stored; the two unit combo boxes mirror each other, so the vertical unit always equals it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Forms;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcAddTextAnnot.xaml
    /// </summary>
    public partial class ProcAddTextAnnot : FunctionForm
    {
        public const string FunctionName = "Add Text Annotation";

        /// <summary>
        /// Background the text boxes had before any validation, captured in the constructor so
        /// Highlight mode can undo the pink marking on fields that become valid again.
        /// </summary>
        Brush normalTextBoxBackground;

        public ProcAddTextAnnot()
        {
            InitializeComponent();

            // Read before any validation can run, so the brush saved here is the unmodified
            // default and not pink.
            normalTextBoxBackground = textBoxFrom.Background;

            comboBoxHUnit.SelectedIndex = 0;
            comboBoxVUnit.SelectedIndex = 0;
            comboBoxFont.SelectedIndex = 0;
            UpdateControls();
        }

        private void UpdateControls()
        {
        }

        /// <summary>
        /// Accepts exactly six characters, each a digit or a letter A-F in either case; an empty
        /// string fails on length, and "00ff7G" fails on the 'G'.
        /// </summary>
        private bool ValidateColor(string s)
        {
            if (s.Length != 6)
                return false;

            foreach (char ch in s)
                if (ch < '0' || ch > '9')
                    if (ch < 'A' || ch > 'F')
                        if (ch < 'a' || ch > 'f')
                            return false;

            return true;
        }

        /// <summary>
        /// Returns true only when every field parses. In MessageBox mode it stops at the first bad
        /// field and shows a single message. In Highlight mode it checks every field, marks bad
        /// ones and restores good ones. In any other mode it only computes the result.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            // Before the window is loaded the method reports success without touching any control,
            // so text-change events raised during setup are ignored.
            if (!IsLoaded)
                return true;

            double number;
            int intNumber;
            bool result = true;

            if (!int.TryParse(textBoxFrom.Text, out intNumber))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Page from' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxFrom.Background = Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxFrom.Background = normalTextBoxBackground;
                }
            }

            if (!int.TryParse(textBoxTo.Text, out intNumber))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Page to' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxTo.Background = Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxTo.Background = normalTextBoxBackground;
                }
            }

            if (!double.TryParse(textBoxLeft.Text, out number))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Horizontal position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxLeft.Background = Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxLeft.Background = normalTextBoxBackground;
                }
            }

            if (!double.TryParse(textBoxTop.Text, out number))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Vertical position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxTop.Background = Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxTop.Background = normalTextBoxBackground;
                }
            }

            if (!int.TryParse(comboBoxSize.Text, out intNumber))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Font size' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    // Font size is in a combo box, so its failure shows a separate indicator
                    // element instead of recolouring a background.
                    validationSize.Visibility = Visibility.Visible;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                {
                    validationSize.Visibility = Visibility.Hidden;
                }
            }

            if (!ValidateColor(textBoxColor.Text))
            {
                result = false;

                if (validationMode == ValidationMode.MessageBox)
                {
                    System.Windows.MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                {
                    textBoxColor.Background = Brushes.Pink;
                }
            }
            else
            {
                if (validationMode == ValidationMode.Highlight)
                {
                    textBoxColor.Background = normalTextBoxBackground;
                }
            }

            return result;
        }

        /// <summary>
        /// Font index 4 is the fifth entry of the interpreter font tables, Helvetica; unit index 1
        /// is the one Run scales by 72.
        /// </summary>
        public override void ResetControls()
        {
            textBoxText.Text = "Hello, World!";
            textBoxFrom.Text = "0";
            textBoxTo.Text = "0";
            textBoxLeft.Text = "1";
            comboBoxHUnit.SelectedIndex = 1;
            textBoxTop.Text = "1";
            comboBoxVUnit.SelectedIndex = 1;
            comboBoxFont.SelectedIndex = 4;
            comboBoxSize.Text = "11";
            textBoxColor.Text = "000000";
            textBoxAuthor.Text = "";
            textBoxSubject.Text = "";
        }

        /// <summary>
        /// Field order must match WriteToStream exactly, since the stream carries no field tags.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            textBoxText.Text = stream.ReadString();
            textBoxFrom.Text = stream.ReadInt().ToString();
            textBoxTo.Text = stream.ReadInt().ToString();
            textBoxLeft.Text = stream.ReadDouble().ToString();
            comboBoxHUnit.SelectedIndex = stream.ReadInt();
            textBoxTop.Text = stream.ReadDouble().ToString();
            // No vertical unit is stored, so it is copied from the horizontal unit just read.
            comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
            comboBoxFont.SelectedIndex = stream.ReadInt();
            comboBoxSize.Text = stream.ReadInt().ToString();
            // Writes the stored integer as six uppercase hex digits, so 255 becomes "0000FF", the
            // inverse of the hex parse in WriteToStream.
            textBoxColor.Text = String.Format("{0:X6}", stream.ReadInt());
            textBoxAuthor.Text = stream.ReadString();
            textBoxSubject.Text = stream.ReadString();
        }

        /// <summary>
        /// Fields that fail to parse are replaced by defaults instead of stopping the write: 0 for
        /// pages and positions, 11 for font size, 0 for colour.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteString(textBoxText.Text);

            double number;
            int intNumber;

            if (!int.TryParse(textBoxFrom.Text, out intNumber))
                intNumber = 0;
            stream.WriteInt(intNumber);
            if (!int.TryParse(textBoxTo.Text, out intNumber))
                intNumber = 0;
            stream.WriteInt(intNumber);
            if (!double.TryParse(textBoxLeft.Text, out number))
                number = 0;
            stream.WriteDouble(number);
            // Only the horizontal unit index is written; the selection handlers keep the vertical
            // one equal to it.
            stream.WriteInt(comboBoxHUnit.SelectedIndex);
            if (!double.TryParse(textBoxTop.Text, out number))
                number = 0;
            stream.WriteDouble(number);
            stream.WriteInt(comboBoxFont.SelectedIndex);
            if (!int.TryParse(comboBoxSize.Text, out intNumber))
                intNumber = 11;
            stream.WriteInt(intNumber);

            // The colour text is parsed as plain hexadecimal, so "0000FF" is stored as 255 with no
            // byte reordering.
            if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture.NumberFormat, out intNumber))
                intNumber = 0;
            stream.WriteInt(intNumber);

            stream.WriteString(textBoxAuthor.Text);
            stream.WriteString(textBoxSubject.Text);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new AddTextAnnotInterpreter();
        }

        /// <summary>
        /// Each edit revalidates the whole form in Highlight mode, so marks update as the user
        /// types.
        /// </summary>
        private void textBoxValidate_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }

        /// <summary>
        /// Assigning the index the other box already has does not change its selection, so these
        /// two handlers do not trigger each other without end.
        /// </summary>
        private void comboBoxHUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
        }

        private void comboBoxVUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex;
        }

        private void buttonColor_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new ColorDialog();

            int intNumber;

            // Text that is not valid hex opens the dialog with black, value 0.
            if (!int.TryParse(textBoxColor.Text, NumberStyles.HexNumber, CultureInfo.CurrentCulture.NumberFormat, out intNumber))
                intNumber = 0;
            // The text holds red in the low byte, while Color.FromArgb takes red in bits 16-23
            // and blue in the low byte, so the outer bytes are swapped; e.g. "0000FF" (255)
            // becomes 0xFF0000 before it reaches the dialog.
            intNumber = ((intNumber & 0xFF) << 16) | (intNumber & 0xFF00) | ((intNumber & 0xFF0000) >> 16);
            
            dlg.Color = System.Drawing.Color.FromArgb(intNumber);
            
            if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Masking with 0xFFFFFF drops the alpha byte from ToArgb, and the same swap then
                // returns red to the low byte before formatting as six hex digits.
                intNumber = dlg.Color.ToArgb() & 0xFFFFFF;
                intNumber = ((intNumber & 0xFF) << 16) | (intNumber & 0xFF00) | ((intNumber & 0xFF0000) >> 16);

                textBoxColor.Text = String.Format("{0:X6}", intNumber);
            }
        }
    }

    /// <summary>
    /// Reads one stored step in the order WriteToStream produced, and either emits code for it or
    /// runs it directly.
    /// </summary>
    class AddTextAnnotInterpreter : IProgramInterpreter
    {
        /// <summary>
        /// Accepts every stored step without reading the stream or changing the filename flag.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        /// <summary>
        /// Positions are passed on with their unit index unconverted, and ArgDimension receives
        /// them as they are. By contrast, Run converts them to points itself.
        /// </summary>
        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            string text = stream.ReadString();
            int pageFrom = stream.ReadInt();
            int pageTo = stream.ReadInt();
            double left = stream.ReadDouble();
            int hUnit = stream.ReadInt();
            double top = stream.ReadDouble();
            int vUnit = hUnit;
            int font = stream.ReadInt();
            int size = stream.ReadInt();
            uint color = (uint)stream.ReadInt();
            string author = stream.ReadString();
            string subject = stream.ReadString();

            // A negative page number means the last page. The pageCount variable is declared once
            // per generated program, and the ref flag tells later steps it already exists.
            if (pageFrom < 0 || pageTo < 0)
            {
                if (!pageCountKnown)
                {
                    code.DeclareAndAssign("int", "pageCount");
                    code.Call("handle", "GetPageCount");
                    code.End();

                    pageCountKnown = true;
                }
            }

            // Indexed by the stored font selection index, so the order must stay the same as the
            // prcDefaultFont array in Run.
            string[] fonts = new string[]
            {
                "PRC_DEFFONT_COURIER",
                "PRC_DEFFONT_COURIER_BOLD",
                "PRC_DEFFONT_COURIER_OBLIQUE",
                "PRC_DEFFONT_COURIER_BOLDOBLIQUE",
                "PRC_DEFFONT_HELVETICA",
                "PRC_DEFFONT_HELVETICA_BOLD",
                "PRC_DEFFONT_HELVETICA_OBLIQUE",
                "PRC_DEFFONT_HELVETICA_BOLDOBLIQUE",
                "PRC_DEFFONT_TIMES",
                "PRC_DEFFONT_TIMES_BOLD",
                "PRC_DEFFONT_TIMES_ITALIC",
                "PRC_DEFFONT_TIMES_BOLDITALIC",
                "PRC_DEFFONT_SYMBOL",
                "PRC_DEFFONT_ZAPFDINGBATS"
            };

            code.Call("handle", "AddFreeText");
            // For a negative page the emitted argument is the expression text, so the generated
            // program computes the last page at run time.
            if (pageFrom < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(pageFrom);
            if (pageTo < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(pageTo);
            code.ArgDimension(left, hUnit);
            code.ArgDimension(top, vUnit);
            code.ArgString(text);
            code.ArgString(author);
            code.ArgString(subject);
            // The integer font size is emitted as a double argument.
            code.ArgDouble(size);
            code.ArgEnum("prcDefaultFont", fonts[font]);
            code.ArgColor(color);
            code.End();

            return code.ToString();
        }

        /// <summary>
        /// Reads the same fields as GenerateCode, turns negative pages into real page numbers and
        /// positions into points, then adds the annotation.
        /// </summary>
        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            string text = stream.ReadString();
            int pageFrom = stream.ReadInt();
            int pageTo = stream.ReadInt();
            double left = stream.ReadDouble();
            int hUnit = stream.ReadInt();
            double top = stream.ReadDouble();
            int vUnit = hUnit;
            int font = stream.ReadInt();
            int size = stream.ReadInt();
            uint color = (uint)stream.ReadInt();
            string author = stream.ReadString();
            string subject = stream.ReadString();

            // With a 5-page document, a stored -1 becomes page 4, the last one counting from zero.
            if (pageFrom < 0)
            {
                pageFrom = handle.GetPageCount() - 1;
            }
            if (pageTo < 0)
            {
                pageTo = handle.GetPageCount() - 1;
            }

            // Unit 1 is scaled by 72 points per inch and unit 2 by 72/25.4 points per millimetre;
            // any other index leaves the value as is. For example, 1 with unit 1 gives 72, and 10
            // with unit 2 gives about 28.35.
            if (hUnit == 1)
            {
                left *= 72;
            }
            else if (hUnit == 2)
            {
                left *= 72 / 25.4;
            }

            if (vUnit == 1)
            {
                top *= 72;
            }
            else if (vUnit == 2)
            {
                top *= 72 / 25.4;
            }

            var fonts = new prcDefaultFont[]
            {
                prcDefaultFont.PRC_DEFFONT_COURIER,
                prcDefaultFont.PRC_DEFFONT_COURIER_BOLD,
                prcDefaultFont.PRC_DEFFONT_COURIER_OBLIQUE,
                prcDefaultFont.PRC_DEFFONT_COURIER_BOLDOBLIQUE,
                prcDefaultFont.PRC_DEFFONT_HELVETICA,
                prcDefaultFont.PRC_DEFFONT_HELVETICA_BOLD,
                prcDefaultFont.PRC_DEFFONT_HELVETICA_OBLIQUE,
                prcDefaultFont.PRC_DEFFONT_HELVETICA_BOLDOBLIQUE,
                prcDefaultFont.PRC_DEFFONT_TIMES,
                prcDefaultFont.PRC_DEFFONT_TIMES_BOLD,
                prcDefaultFont.PRC_DEFFONT_TIMES_ITALIC,
                prcDefaultFont.PRC_DEFFONT_TIMES_BOLDITALIC,
                prcDefaultFont.PRC_DEFFONT_SYMBOL,
                prcDefaultFont.PRC_DEFFONT_ZAPFDINGBATS
            };

            // The colour is passed as the integer read from the stream, with red in the low byte
            // as the colour button's swap assumes.
            handle.AddFreeText(pageFrom, pageTo, left, top, text, author, subject, size, fonts[font], color);
        }
    }
}
