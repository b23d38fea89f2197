/*
 * Accepts the license-key step without reading the stream. Validation always succeeds, code
 * generation yields an empty string, and running performs no action on the handle.
 */
using System;
using TORMENEX.easyPDF.PDFProcessor;


namespace ProcessorExplorer
{
    class SetLicenseKeyInterpreter : IProgramInterpreter
    {
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            return String.Empty;
        }

        public void Run(FuncReadStream stream, PDFProcessorHandle handle)
        {
        }
    }
}
