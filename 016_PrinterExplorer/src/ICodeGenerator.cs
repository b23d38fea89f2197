/*
 * Specifies a generator driven by a sequence of void calls that take only names or plain values,
 * so anything it builds must accumulate inside the implementing object. Paired calls such as Try
 * with EndTry, or If with EndIf, bracket blocks, and separate Arg calls supply values.
 */
namespace PrinterExplorer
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

    void End();

    void ArgString(string s);
    void ArgBool(bool b);
    void ArgInt(int i);
    void ArgDouble(double d);
    /// <summary>
    /// Pairs a numeric size with its unit, which is passed as a plain int.
    /// </summary>
    void ArgDimension(double d, int unit);
    void ArgColor(uint u);
    void ArgEnum(string type, string value);
    /// <summary>
    /// Takes the same two strings as ArgEnum, the enum type and value names.
    /// </summary>
    void ArgEnumToInt(string type, string value);
    void ArgVariable(string name);
  }
}
