/*
 * Replays a recorded attach-file step from its stream. GenerateCode and Run read the file name and
 * then the description, and either emit a handle.AttachFile call or make that call on a live
 * processor handle. Validate reads only the file name.
 */
using System.IO;
using System.Reflection;

namespace ProcessorExplorer
{
    class AttachFileInterpreter : IProgramInterpreter
    {
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            string fileIn = stream.ReadString();

            // Any path other than stamp.pdf next to the running executable sets the ref flag;
            // nothing here clears it.
            if (fileIn != Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "stamp.pdf"))
                hardcodedFilenamesPresent = true;

            return fileIn.Length > 0 && File.Exists(fileIn);
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            string fileName = stream.ReadString();
            string fileDescr = stream.ReadString();

            code.Call("handle", "AttachFile");
            code.ArgString(fileName);
            code.ArgString(fileDescr);
            code.End();

            return code.ToString();
        }

        public void Run(FuncReadStream stream, TORMENEX.easyPDF.PDFProcessor.PDFProcessorHandle handle)
        {
            string fileName = stream.ReadString();
            string fileDescr = stream.ReadString();

            handle.AttachFile(fileName, fileDescr);
        }
    }
}
