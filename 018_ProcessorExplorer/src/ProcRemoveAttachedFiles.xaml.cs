/*
 * Provides the form and the interpreter for a step that removes all attached files from the
 * document and has no settings. The form writes and reads one int of value 0 as the step's whole
 * stored content. The interpreter emits a single RemoveAttachedFiles call as code, or runs it
 * directly on the handle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    /// <summary>
    /// Interaction logic for ProcRemoveAttachedFiles.xaml
    /// </summary>
    public partial class ProcRemoveAttachedFiles : FunctionForm
    {
        public new const string FunctionName = "Remove Attached Files";

        public ProcRemoveAttachedFiles()
        {
            InitializeComponent();
        }

        public override bool ValidateControls(ValidationMode validationMode)
        {
            return true;
        }

        public override void ResetControls()
        {
        }

        /// <summary>
        /// Consumes the single placeholder int written by WriteToStream, so the stream stays in
        /// step for whatever reads after it.
        /// </summary>
        public override void ReadFromStream(FuncReadStream stream)
        {
            stream.ReadInt();
        }

        public override void WriteToStream(FuncWriteStream stream)
        {
            stream.WriteInt(0);
        }

        public override string GetFunctionName()
        {
            return FunctionName;
        }

        public override IProgramInterpreter NewInterpreter()
        {
            return new RemoveAttachedFilesInterpreter();
        }
    }

    class RemoveAttachedFilesInterpreter : IProgramInterpreter
    {
        /// <summary>
        /// Always valid, since there is no file name or other setting to check.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        /// <summary>
        /// Emits the call without reading the stream or using the page count, so pageCountKnown is
        /// left unchanged.
        /// </summary>
        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            code.Call("handle", "RemoveAttachedFiles");
            code.End();
            return code.ToString();
        }

        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            handle.RemoveAttachedFiles();
        }
    }
}
