/*
 * Handles the delete-all-bookmarks step. Validation always passes because it reads nothing from
 * the stream, code generation emits a single call on the handle, and running calls the processor
 * directly.
 */
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
    class DeleteAllBookmarksInterpreter : IProgramInterpreter
    {
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            code.Call("handle", "DeleteAllBookmarks");
            code.End();
            return code.ToString();
        }

        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
            handle.DeleteAllBookmarks();
        }
    }
}
