using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer
{
	//validation mode for ValidateControls() rather than a bool 
	//makes the code much more readable at the point of call
	public enum ValidationMode
	{
		Silent,
		MessageBox,
		Highlight
	}

	/// <summary>
	/// One processing step whose settings live in controls and can be saved, loaded, checked or
	/// interpreted.
	/// </summary>
	public interface IFuncStreamable
	{
		/// <summary>
		/// Silent only reports the result, while MessageBox and Highlight also tell the user.
		/// </summary>
		bool ValidateControls(ValidationMode validationMode);
		void ResetControls();

		void ReadFromStream(FuncReadStream stream);
		void WriteToStream(FuncWriteStream stream);

		string GetFunctionName();
		IProgramInterpreter NewInterpreter();
	}
}
