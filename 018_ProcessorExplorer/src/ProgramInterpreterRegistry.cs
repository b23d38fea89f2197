using System.Collections.Generic;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
	/// <summary>
	/// Function names to their interpreters; each call hands the row's stream, positioned after
	/// the function name, to the interpreter registered under that name.
	/// </summary>
	public class ProgramInterpreterRegistry
	{
		Dictionary<string, IProgramInterpreter> interpreters = new Dictionary<string, IProgramInterpreter>();

		public void Register(string functionName, IProgramInterpreter interpreter)
		{
			interpreters[functionName] = interpreter;
		}

		public bool Validate(string functionName, FuncReadStream stream, ref bool hardcodedFilenamesPresent)
		{
			return interpreters[functionName].Validate(stream, ref hardcodedFilenamesPresent);
		}

		public string GenerateCode(string functionName, FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
		{
			return interpreters[functionName].GenerateCode(stream, code, ref pageCountKnown);
		}

		public void Run(string functionName, FuncReadStream stream, PDFProcessorHandle handle)
		{
			interpreters[functionName].Run(stream, handle);
		}
	}
}
