/*
 * Declares three types: an internal enum of form entry kinds, a public interface for emitting
 * generated code one call at a time, and a public enum of validation modes. The interface's
 * members come in opening and closing groups, such as Try through EndTry and If through EndIf,
 * plus Arg methods taking typed values.
 */
namespace FormsExplorer
{
	/// <summary>
	/// Being internal, this enum is visible only inside its own assembly, unlike the two public
	/// types here. Unknown is first, so it is the default value, 0.
	/// </summary>
	internal enum FormEntryType
	{
		Unknown,
		Text,
		Check,
		Radio,
		List,
		Combo
	}

	public interface ICodeGenerator
	{
		void Tab();

		void Try();
		void CatchAll();
		void Catch(string type, string name);
		void Finally();
		void Rethrow(string name);
		void EndTry();

		void WriteExceptionToConsole(string name);
		void WriteExceptionToConsoleOrGui(string name);
		void Return();

		void If();
		void BoolVariable(string name);
		void Then();
		void Else();
		void EndIf();

		void Declare(string className, string obj);
		void DeclareMember(string className, string obj);
		void Assign(string obj);
		void AssignAndConstruct(string className, string obj);
		void DeclareAndAssign(string className, string obj);
		void DeclareAndConstruct(string className, string obj);
		void Construct(string className);
		void Call(string obj, string name);
		void SetProperty(string obj, string name);
		void SetMemberProperty(string obj, string member, string name);
		void SetIndexedProperty(string obj, string name);
		void MemberProperty(string obj, string name);
		void AddEventHandler(string obj, string name, string type, string handler);
		void CallDispose(string obj);
		void End();

		void ArgString(string s);
		void ArgStringArray(string[] items);
		void ArgBool(bool b);
		void ArgInt(int i);
		void ArgDouble(double d);
		void ArgFloat(double d);
		void ArgDimension(double d, int unit);
		void ArgColor(uint u);
		void ArgEnum(string type, string value);
		void ArgEnumLogicalOr(string type, string[] values);
		void ArgEnumToInt(string type, string value);
		void ArgVariable(string name);
		void ArgChar(char c);
		void Comment(string s);
		/// <summary>
		/// ThisMember is the only interface member that returns a value, a string.
		/// </summary>
		string ThisMember(string obj);
	}

	/// <summary>
	/// Silent is first, so a default ValidationMode is Silent.
	/// </summary>
	public enum ValidationMode
	{
		Silent,
		MessageBox,
		Highlight
	}
}
