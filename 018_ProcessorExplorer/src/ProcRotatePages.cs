/*
 * Provides an editor form and an interpreter for a program step that rotates a page range of a
 * PDF. The form stores a from page, a to page and a rotation index. WriteToStream writes them in
 * that order, and ReadFromStream and both interpreter methods read them back in the same order.
 * GenerateCode emits a RotatePages call as source code, while Run calls RotatePages on a handle
 * directly; both treat a negative page as the last page.
 */
using System.Windows;
using System.Windows.Controls;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    public partial class ProcRotatePages : FunctionForm
    {
        public const string FunctionName = "Rotate Pages";

        /// <summary>
        /// Captured before any highlighting, so that ValidateControls can restore a field after
        /// painting it pink.
        /// </summary>
        private System.Windows.Media.Brush normalTextBoxBackground;

        public ProcRotatePages()
        {
            InitializeComponent();
            normalTextBoxBackground = textBoxFrom.Background;
            comboBoxRotate.SelectedIndex = 0;
        }

        /// <summary>
        /// In MessageBox mode it stops at the first bad field. In Highlight mode it marks or
        /// restores both fields. Before the form is loaded it returns true and touches nothing.
        /// Negative pages pass, because the interpreters read them as the last page.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            if (!IsLoaded)
                return true;
            int iTemp;
            bool retVal = true;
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
            return retVal;
        }

        public override void ResetControls()
        {
            textBoxFrom.Text = "0";
            textBoxTo.Text = "0";
            comboBoxRotate.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads the three ints in the order WriteToStream writes them.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            textBoxFrom.Text = stream.ReadInt().ToString();
            textBoxTo.Text = stream.ReadInt().ToString();
            comboBoxRotate.SelectedIndex = stream.ReadInt();
        }

        /// <summary>
        /// A page number that fails to parse is written as 0, so the stream always holds three
        /// ints.
        /// </summary>
        public override void WriteToStream(FuncWriteStream stream)
        {
            int iTemp;
            if (!int.TryParse(textBoxFrom.Text, out iTemp))
                iTemp = 0;
            stream.WriteInt(iTemp);
            if (!int.TryParse(textBoxTo.Text, out iTemp))
                iTemp = 0;
            stream.WriteInt(iTemp);
            stream.WriteInt(comboBoxRotate.SelectedIndex);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new RotatePagesInterpreter();
        }

        private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
        {
            ValidateControls(ValidationMode.Highlight);
        }
    }

    /// <summary>
    /// Both methods read the from page, the to page and the rotation index, in that order.
    /// </summary>
    class RotatePagesInterpreter : IProgramInterpreter
    {
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        /// <summary>
        /// The pageCount declaration is emitted only when a negative page needs it and no earlier
        /// step has declared it. The ref flag then tells later steps to reuse it.
        /// </summary>
        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            int iFrom = stream.ReadInt();
            int iTo = stream.ReadInt();
            int iTypeIndex = stream.ReadInt();
            // -1 pagecount - 1 with variable
            if ((iFrom < 0 || iTo < 0) && !pageCountKnown)
            {
                code.DeclareAndAssign("int", "pageCount");
                code.Call("handle", "GetPageCount");
                code.End();
                pageCountKnown = true;
            }
            // Rotation combo indexes 0, 1 and 2 select 90, 180 and 270 degrees. This order must
            // match the combo items and the array in Run, and any other index throws.
            string[] sRotations = { "PRC_ROT_90_DEG", "PRC_ROT_180_DEG", "PRC_ROT_270_DEG" };
            code.Call("handle", "RotatePages");
            if (iFrom < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(iFrom);
            if (iTo < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(iTo);
            code.ArgEnum("prcPageRotation", sRotations[iTypeIndex]);
            code.End();
            return code.ToString();
        }

        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            int iFrom = stream.ReadInt();
            int iTo = stream.ReadInt();
            int iTypeIndex = stream.ReadInt();
            // With 10 pages, -1 becomes 9, which matches the "pageCount - 1" expression that
            // GenerateCode emits.
            if (iFrom < 0)
                iFrom = handle.GetPageCount() - 1;
            if (iTo < 0)
                iTo = handle.GetPageCount() - 1;
            prcPageRotation[] types = { prcPageRotation.PRC_ROT_90_DEG, prcPageRotation.PRC_ROT_180_DEG, prcPageRotation.PRC_ROT_270_DEG };
            handle.RotatePages(iFrom, iTo, types[iTypeIndex]);
        }
    }
}
