using System.Windows.Controls;

namespace ProcessorExplorer
{
    public partial class ProcDeleteAllBookmarks : FunctionForm
    {
        /// <summary>
        /// This form has no settings. Its saved record is one int that is written as 0 and
        /// discarded on read.
        /// </summary>
        public const string FunctionName = "Delete All Bookmarks";

        public ProcDeleteAllBookmarks()
        {
            InitializeComponent();
        }

        /// <summary>
        /// With no inputs there is nothing to check, so validation always passes.
        /// </summary>
        public override bool ValidateControls(ValidationMode validationMode)
        {
            return true;
        }

        public override void ResetControls()
        {
        }

        public override void ReadFromStream(FuncReadStream stream)
        {
            // This is legacy data, and it's not needed anymore, it just needs to be there for compatibility.
            stream.ReadInt();
        }

        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteInt(0); // this is another legacy input that is not used anymore, but needs to be there for compatibility
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new DeleteAllBookmarksInterpreter();
        }
    }
}
