/*
 * Handles a stored function stream in three ways: validating it, generating code through an
 * ICodeGenerator, or running it on a processor handle.
 */
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
	public interface IProgramInterpreter
	{
		bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent);
		string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown);	//code generation
		void Run(FuncReadStream stream, PDFProcessorHandle handle);	//writes directly to the processor
	}
}
