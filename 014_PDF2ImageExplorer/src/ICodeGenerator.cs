/*
 * Lists the calls that a code writer for one target language offers. Block calls open and close
 * try, catch and if blocks and shift indentation, so they must be paired. Statement starters such
 * as Assign, Call or DeclareAndConstruct take Arg calls and are finished by End. The argument
 * calls format literal values.
 */
using System.Windows;
using System.Windows.Controls;
using TORMENEX.easyPDF.PDFConverter;

namespace PDF2ImageExplorer
{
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
		void Assign(string obj);
		void DeclareAndAssign(string className, string obj);
		void DeclareAndConstruct(string className, string obj);
		void Call(string obj, string name);
		void SetProperty(string obj, string name);
		void SetMemberProperty(string obj, string member, string name);
		void SetIndexedProperty(string obj, string name);
		void MemberProperty(string obj, string name);
		void CallDispose(string obj);
		/// <summary>
		/// Closes the statement a starter opened; every Assign, Return, Call, SetProperty or
		/// DeclareAndConstruct needs one.
		/// </summary>
		void End();
		void ArgString(string s);
		void ArgBool(bool b);
		void ArgInt(int i);
		void ArgDouble(double d);
		/// <summary>
		/// The unit is passed as a raw int, so the caller must supply the value the converter
		/// expects.
		/// </summary>
		void ArgDimension(double d, int unit);
		void ArgColor(uint u);
		void ArgEnum(string type, string value);
		void ArgEnumToInt(string type, string value);
		void ArgVariable(string name);
	}
}
