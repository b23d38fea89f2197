/*
 * Edits the settings of the "Set Document Info" processor function as five text fields (title,
 * author, subject, keywords, creator) plus an XMP checkbox. ResetControls clears them, and the
 * stream overrides save and load them in one fixed order. NewInterpreter hands the function to a
 * separate interpreter class.
 */
using System.Windows.Controls;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcSetDocInfo.xaml
    /// </summary>
    public partial class ProcSetDocInfo : FunctionForm
    {

        #region overrides

        public ProcSetDocInfo()
        {
            // Builds the controls from the XAML, so it must run before any other override touches
            // them.
            this.InitializeComponent();
        }

        public override bool ValidateControls(ValidationMode validationMode)
        {
            // Always passes in every mode, since each field accepts any text, including empty.
            return true;
        }

        public override void ResetControls()
        {
            this.textBoxTitle.Text = "";
            this.textBoxAuthor.Text = "";
            this.textBoxSubject.Text = "";
            this.textBoxKeywords.Text = "";
            this.textBoxCreator.Text = "";
            this.checkBoxXMP.IsChecked = false;
        }

        public override void ReadFromStream(FuncReadStream stream)
        {
            // Must mirror WriteToStream exactly: five strings, then one bool. Reordering or adding
            // a field on one side only puts values into the wrong controls.
            this.textBoxTitle.Text = stream.ReadString();
            this.textBoxAuthor.Text = stream.ReadString();
            this.textBoxSubject.Text = stream.ReadString();
            this.textBoxKeywords.Text = stream.ReadString();
            this.textBoxCreator.Text = stream.ReadString();
            this.checkBoxXMP.IsChecked = stream.ReadBool();
        }

        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteString(this.textBoxTitle.Text);
            stream.WriteString(this.textBoxAuthor.Text);
            stream.WriteString(this.textBoxSubject.Text);
            stream.WriteString(this.textBoxKeywords.Text);
            stream.WriteString(this.textBoxCreator.Text);
            // IsChecked is a nullable bool, so comparing with true writes false for both null and
            // unchecked.
            stream.WriteBool(this.checkBoxXMP.IsChecked == true);
        }

        public override string GetFunctionName()
        {
            return ProcSetDocInfo.FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            // Creates a new interpreter on every call instead of reusing one.
            return new SetDocInfoInterpreter();
        }

        #endregion

        #region statics

        /// <summary>
        /// The name of the processor function. 
        /// 
        /// CONVENTION: FunctionName.
        /// </summary>
        public const string FunctionName = "Set Document Info";

        #endregion
    }

} // namespace ProcessorExplorer
