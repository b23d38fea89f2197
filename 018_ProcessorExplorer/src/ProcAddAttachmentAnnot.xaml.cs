/*
 * Provides the form and the interpreter for the "Add Attachment Annotation" step, which attaches a
 * file to a page range as an annotation icon. The form edits the settings, checks them and saves
 * them to a function stream in a fixed order: file name, page from, page to, horizontal position,
 * unit index, vertical position, icon index, color, description, author, subject.
 * AddAttachmentAnnotInterpreter reads that same order back, both to emit source code through
 * ICodeGenerator and to call AddAttachment directly on a PDFProcessorHandle. Any field added or
 * moved must change every reader and writer together.
 */
using System;
using System.Linq;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcAddAttachmentAnnot.xaml
    /// </summary>
    public partial class ProcAddAttachmentAnnot : FunctionForm
    {
        public new const string FunctionName = "Add Attachment Annotation";
        /// <summary>
        /// Captured in the constructor before any validation runs, so Highlight mode can restore a
        /// field that was turned pink back to its original look.
        /// </summary>
        private Brush normalTextBoxBackground;

        public ProcAddAttachmentAnnot()
        {
            InitializeComponent();
            // Must run after InitializeComponent, when the text box exists, and before any
            // highlighting.
            normalTextBoxBackground = textBoxFileName.Background;

            comboBoxHUnit.SelectedIndex = 0;
            comboBoxVUnit.SelectedIndex = 0;
            comboBoxIcon.SelectedIndex = 1;
            UpdateControls();
        }

        private void UpdateControls()
        {
        }

        /// <summary>
        /// Accepts exactly six hex digits in either case, with no prefix: "00ff7F" passes, while
        /// "#00FF7F" fails on its length of 7 and "00GG00" fails on the letter G.
        /// </summary>
        private bool ValidateColor(string s)
        {
            if (s.Length != 6)
                return false;
            foreach (char c in s)
                if ((c < '0' || c > '9') && (c < 'A' || c > 'F') && (c < 'a' || c > 'f'))
                    return false;
            return true;
        }

        /// <summary>
        /// Checks the file name, both page numbers, both positions and the color in that order.
        /// MessageBox mode reports only the first failure and returns at once. Highlight mode goes
        /// through every field, painting each bad one pink and each good one back to normal. Any
        /// other mode only returns the result. Before the form is loaded it always reports valid.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            if (!IsLoaded)
                return true;

            double d;
            int n;
            bool valid = true;

            // An empty name is tested first, so File.Exists is only reached for a non-empty path.
            if (textBoxFileName.Text.Length == 0 || !File.Exists(textBoxFileName.Text))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Attachment file name' must be an existing file");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxFileName.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxFileName.Background = normalTextBoxBackground;

            if (!Int32.TryParse(textBoxFrom.Text, out n))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Page from' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxFrom.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxFrom.Background = normalTextBoxBackground;

            if (!Int32.TryParse(textBoxTo.Text, out n))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Page to' must be an integer number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxTo.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxTo.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxLeft.Text, out d))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Horizontal position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxLeft.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxLeft.Background = normalTextBoxBackground;

            if (!double.TryParse(textBoxTop.Text, out d))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Vertical position' must be a number");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxTop.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxTop.Background = normalTextBoxBackground;

            if (!ValidateColor(textBoxColor.Text))
            {
                valid = false;
                if (validationMode == ValidationMode.MessageBox)
                {
                    MessageBox.Show("'Color' must contain exactly 6 hexadecimal digits");
                    return false;
                }
                else if (validationMode == ValidationMode.Highlight)
                    textBoxColor.Background = Brushes.Pink;
            }
            else if (validationMode == ValidationMode.Highlight)
                textBoxColor.Background = normalTextBoxBackground;

            return valid;
        }

        public override void ResetControls()
        {
            // The default attachment is "approved.jpg" in the directory of the entry executable;
            // the interpreter's Validate compares against this same path.
            textBoxFileName.Text = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "approved.jpg");
            // A page of 0 is kept as written, while a negative page is turned into the last page
            // by Run and GenerateCode.
            textBoxFrom.Text = "0";
            textBoxTo.Text = "0";
            textBoxLeft.Text = "1";
            comboBoxHUnit.SelectedIndex = 1;
            textBoxTop.Text = "1";
            comboBoxVUnit.SelectedIndex = 0;
            comboBoxIcon.SelectedIndex = 1;
            textBoxColor.Text = "000000";
            textBoxDescription.Text = "";
            textBoxAuthor.Text = "";
            textBoxSubject.Text = "";
        }

        public override void ReadFromStream(FuncReadStream stream)
        {
            // Reads fields in exactly the order WriteToStream writes them.
            textBoxFileName.Text = stream.ReadString();
            textBoxFrom.Text = stream.ReadInt().ToString();
            textBoxTo.Text = stream.ReadInt().ToString();
            textBoxLeft.Text = stream.ReadDouble().ToString();
            comboBoxHUnit.SelectedIndex = stream.ReadInt();
            textBoxTop.Text = stream.ReadDouble().ToString();
            // Only one unit index is stored, so the vertical unit is copied from the horizontal
            // one.
            comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
            comboBoxIcon.SelectedIndex = stream.ReadInt();
            // The color is stored as an int and shown as six uppercase hex digits, for example 255
            // becomes "0000FF".
            textBoxColor.Text = String.Format("{0:X6}", stream.ReadInt()); 
            textBoxDescription.Text = stream.ReadString();
            textBoxAuthor.Text = stream.ReadString();
            textBoxSubject.Text = stream.ReadString();
        }

        /// <summary>
        /// Never fails on bad input: text that does not parse is saved as 0, so a stream can be
        /// written even while fields are highlighted as invalid.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
            double d;
            int n;
            stream.WriteString(textBoxFileName.Text);
            if (!Int32.TryParse(textBoxFrom.Text, out n))
                n = 0;
            stream.WriteInt(n);
            if (!Int32.TryParse(textBoxTo.Text, out n))
                n = 0;
            stream.WriteInt(n);
            if (!double.TryParse(textBoxLeft.Text, out d))
                d = 0;
            stream.WriteDouble(d);
            stream.WriteInt(comboBoxHUnit.SelectedIndex);
            if (!double.TryParse(textBoxTop.Text, out d))
                d = 0;
            stream.WriteDouble(d);
            stream.WriteInt(comboBoxIcon.SelectedIndex);
            // Parses the color text as hex, so "FFFFFF" is stored as 16777215.
            if (!Int32.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out n))
                n = 0;
            stream.WriteInt(n);
            stream.WriteString(textBoxDescription.Text);
            stream.WriteString(textBoxAuthor.Text);
            stream.WriteString(textBoxSubject.Text);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new AddAttachmentAnnotInterpreter();
        }

        /// <summary>
        /// Re-checks every field after each edit, so highlights follow the text as the user types.
        /// </summary>
        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }

        /// <summary>
        /// Keeps the two unit combos on the same index, matching the single unit stored in the
        /// stream. Assigning the index a combo already holds changes no selection, so this handler
        /// and the next one settle after one pass.
        /// </summary>
        private void comboBoxHUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxVUnit.SelectedIndex = comboBoxHUnit.SelectedIndex;
        }

        private void comboBoxVUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            comboBoxHUnit.SelectedIndex = comboBoxVUnit.SelectedIndex;
        }

        /// <summary>
        /// Swaps the low and high bytes of the value in both directions, so the text's first two
        /// digits become the dialog's blue. For example, the text "FF0000" opens the dialog on blue
        /// 255, and picking red 255 writes back "0000FF". Text that does not parse opens the dialog
        /// on black.
        /// </summary>
        private void buttonColor_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.ColorDialog selcolor = new System.Windows.Forms.ColorDialog();
            int c;
            if (!Int32.TryParse(textBoxColor.Text, System.Globalization.NumberStyles.HexNumber,
                    System.Globalization.CultureInfo.CurrentCulture.NumberFormat, out c))
                c = 0;
            selcolor.Color = System.Drawing.Color.FromArgb(((c & 0xFF) << 16) | (c & 0xFF00) |
                ((c & 0xFF0000) >> 16));
            if (selcolor.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Masks off the alpha byte so only the 24 color bits are swapped and shown.
                c = selcolor.Color.ToArgb() & 0xFFFFFF;
                textBoxColor.Text = String.Format("{0:X6}", ((c & 0xFF) << 16) | (c & 0xFF00) |
                    ((c & 0xFF0000) >> 16));
            }

        }

        private void buttonAttachment_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
            dlg.Filter = "All files|*.*";
            // Starts the dialog on the current path; the text is only replaced when the user
            // confirms.
            dlg.FileName = textBoxFileName.Text;           
            bool? result = dlg.ShowDialog();
            if (result == true)
                textBoxFileName.Text = dlg.FileName;
        }
    }

    /// <summary>
    /// Replays one stored Add Attachment Annotation step, either as generated source code or as a
    /// direct call on the processor handle. Each method reads the stream from its first field in
    /// the order the form writes it.
    /// </summary>
    class AddAttachmentAnnotInterpreter : IProgramInterpreter
    {
        /// <summary>
        /// Reads only the leading file name. It flags hardcodedFilenamesPresent when the name
        /// differs from the default sample path, and reports the step as valid only when that file
        /// exists.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            string filename = stream.ReadString();
            if (filename != System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "approved.jpg"))
                hardcodedFilenamesPresent = true;
            return filename.Length > 0 && File.Exists(filename);
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            string attachmentFilename = stream.ReadString();
            int pageFrom = stream.ReadInt();
            int pageTo = stream.ReadInt();
            double leftPos = stream.ReadDouble();
            int leftUnits = stream.ReadInt();
            double topPos = stream.ReadDouble();
            // No vertical unit is stored; it always equals the horizontal one.
            int topUnits = leftUnits;
            int iconType = stream.ReadInt();
            uint color = (uint) stream.ReadInt();
            string description = stream.ReadString();
            string author = stream.ReadString();
            string subject = stream.ReadString();
            // A page count is only needed when either page is negative. It is declared once in the
            // generated code, and pageCountKnown is set so later steps sharing the flag do not
            // declare it again.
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
            string[] iconNames = {
                "PRC_ATTACHICON_GRAPH",
                "PRC_ATTACHICON_PAPERCLIP",
                "PRC_ATTACHICON_PUSHPIN",
                "PRC_ATTACHICON_TAG"
                };
            // Arguments are emitted in the same order as the direct AddAttachment call in Run. A
            // negative page becomes the expression "pageCount - 1", meaning the last page.
            code.Call("handle", "AddAttachment");
            if (pageFrom < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(pageFrom);
            if (pageTo < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(pageTo);
            // The value is passed together with its unit index rather than converted here, unlike
            // Run, which converts to points before the call.
            code.ArgDimension(leftPos, leftUnits);
            code.ArgDimension(topPos, topUnits);
            code.ArgString(attachmentFilename);
            code.ArgString(author);
            code.ArgString(subject);
            code.ArgString(description);
            // The stored icon index selects a name from the four-entry table, so it must be 0 to
            // 3; the form's default of 1 gives the paperclip.
            code.ArgEnum("prcAttachIcon", iconNames[iconType]);
            code.ArgColor(color);
            code.End();
            return code.ToString();
        }

        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            string attachmentFilename = stream.ReadString();
            int pageFrom = stream.ReadInt();
            int pageTo = stream.ReadInt();
            double leftPos = stream.ReadDouble();
            int leftUnits = stream.ReadInt();
            double topPos = stream.ReadDouble();
            int topUnits = leftUnits;
            int iconType = stream.ReadInt();
            uint color = (uint)stream.ReadInt();
            string description = stream.ReadString();
            string author = stream.ReadString();
            string subject = stream.ReadString();
            // Any negative page, not only -1, is taken as the last page, found from the page count
            // of the open document.
            if (pageFrom < 0)
                pageFrom = handle.GetPageCount() - 1;
            if (pageTo < 0)
                pageTo = handle.GetPageCount() - 1;
            // Unit index 0 passes the value unchanged, index 1 multiplies by 72 and index 2 by
            // 72/25.4. For example, 1 with index 2 gives about 2.83, and 1 with index 1 gives 72.
            if (leftUnits == 1)
                leftPos *= 72.0;
            else if (leftUnits == 2)
                leftPos *= 72.0 / 25.4;
            if (topUnits == 1)
                topPos *= 72.0;
            else if (topUnits == 2)
                topPos *= 72.0 / 25.4;
            // Must stay in the same order as the name table in GenerateCode, so one stored index
            // means the same icon in both paths.
            prcAttachIcon[] iconNames = {
                prcAttachIcon.PRC_ATTACHICON_GRAPH,
                prcAttachIcon.PRC_ATTACHICON_PAPERCLIP,
                prcAttachIcon.PRC_ATTACHICON_PUSHPIN,
                prcAttachIcon.PRC_ATTACHICON_TAG
                };
            handle.AddAttachment(pageFrom, pageTo, leftPos, topPos, attachmentFilename, author, subject, 
                description, iconNames[iconType], color);
        }
    }
}
