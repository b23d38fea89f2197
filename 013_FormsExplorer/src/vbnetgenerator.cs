/*
 * Builds VB.NET source text in one StringBuilder from a sequence of calls through ICodeGenerator.
 * Statement starters such as Declare, Assign, Call, SetProperty and Return indent the line and
 * open either an argument list or an assignment. The Arg methods then append values through
 * BeginArg, and End closes what is open and ends the line. Block methods like Try, Catch, If,
 * Then, Else, EndIf and EndTry shift a shared indentation level, so they must be called in
 * matching order. Literal formatting goes to a VBStyleGenerator that writes into the same builder,
 * and ToString returns the accumulated text.
 */
using System;
using System.Text;

namespace FormsExplorer
{
public class VBNetGenerator : ICodeGenerator
{
  private StringBuilder sb;
  /// <summary>
  /// Shares sb with this class, so the literals it writes land in order with the rest of the
  /// output.
  /// </summary>
  VBStyleGenerator vbstyle;
  /// <summary>
  /// Nesting depth of open parentheses; End closes one level per call.
  /// </summary>
  private int insideParens;
  /// <summary>
  /// True while a value is expected after "=" or "Return "; only one argument is accepted then.
  /// </summary>
  private bool insideAssignment;
  /// <summary>
  /// Tells BeginArg whether a ", " separator is needed before the next value.
  /// </summary>
  private bool firstArg;
  private bool insideIf;
  /// <summary>
  /// Indentation level; each level is tabSpaces spaces, so tabs 2 with tabSpaces 3 gives 6 spaces.
  /// </summary>
  private int tabs;
  private int tabSpaces;
  /// <summary>
  /// Set once the current line has its indentation, so a Call or SetProperty that follows Return or
  /// If does not indent again.
  /// </summary>
  private bool lineTabbed;
  public VBNetGenerator()
  {
    Reset();
  }
  private void Reset()
  {
    sb		   = new StringBuilder();
    // Created after sb so that it writes into this builder.
    vbstyle	   = new VBStyleGenerator(sb);
    insideParens   = 0;
    insideIf       = false;
    tabs	   = 0;
    tabSpaces	   = 3;
    lineTabbed     = false;
  }
  public void Tab()
  {
    tabs++;  
  }
  public void Try()
  {
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("Try");
    tabs++;
  }
  public void CatchAll()
  {
    // Steps back to the Try level so Catch lines up with Try, then indents again for the handler
    // body.
    tabs--;  
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("Catch");
    tabs++;  
  }
  public void Catch(string type, string name)
  {
    tabs--;  
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.Append("Catch ");
    sb.Append(name);
    sb.Append(" As ");
    sb.Append(type);
    sb.AppendLine();
    tabs++;  
  }
  public void Finally()
  {
    tabs--;  
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("Finally");
    tabs++;  
  }
  public void Rethrow(string name)
  {
    /* name may be ignored by a specific language implementation */
    sb.AppendLine("Throw");
  }
  public void EndTry()
  {
    // Closes the body opened by Try and keeps the level at the Try line's indentation.
    tabs--;  
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("End Try");
  }
  public void WriteExceptionToConsole(string name)
  {
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.Append("System.Console.WriteLine(");
    sb.Append(name);
    sb.AppendLine(")");
  }
  /// <summary>
  /// Emits a nested If block in the generated code. A license-expired error code prompts with a
  /// message box and can start a browser process. Otherwise the exception goes to the console when
  /// the generated code's console flag is set, or to a message box. The tabs increments and
  /// decrements are paired, so the level is unchanged on return.
  /// </summary>
  public void WriteExceptionToConsoleOrGui(string name)
  {
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine(String.Format("If {0}.ErrorCode = docResult.DOC_R_LICENSE_EXPIRED Then", name));
    ++tabs;

    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("If MessageBox.Show(\"Your license has expired.\" & Environment.NewLine & Environment.NewLine & \"Would you like to request a trial extension? Clicking Yes will launch your web browser.\", \"License Expired\", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) = System.Windows.Forms.DialogResult.Yes Then");
    ++tabs;

    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("System.Diagnostics.Process.Start(\"http://www.sdkvendor.example/sdk/faqs/requesting-trial-extension.htm\")");
    
    --tabs;

    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("End If");
    --tabs;

    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("Else If console Then");
    ++tabs;

    WriteExceptionToConsole(name);

    --tabs;
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("Else");
    ++tabs;

    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine(String.Format("MessageBox.Show({0}.Message, \"easyPDF Error\")", name));

    --tabs;
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("End If");
  }
  public void Return()
  {
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.Append("Return ");
    // Marks the line as indented and opens a single-value slot, so a following Call writes "Return
    // obj.M(" with no extra spaces.
    lineTabbed	     = true;
    insideAssignment = true;
    firstArg	     = true;
  }
  public void If()
  {
    lineTabbed	     = true;
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.Append("If ");
    insideIf         = true;
  }
  public void BoolVariable(string name)
  {
    sb.Append(name);
  }
  public void Then()
  {
    insideIf	     = false;
    // Ends the condition line and indents the body; EndIf undoes this increment.
    sb.AppendLine(" Then");
    tabs++;
  }
  public void Else()
  {
    tabs--;
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("Else");
    tabs++;
  }
  public void EndIf()
  {
    tabs--;
   for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    sb.AppendLine("End If");
  }
  private void DeclareImpl(string className, string obj, bool privateMember)
  {
    // Declarations are whole statements, so they are refused while an argument list or assignment
    // is still open.
    if(insideParens > 0 || insideAssignment)
      throw new Exception("Cannot start function here");
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    lineTabbed = true;

    // Member declarations become "Friend WithEvents" fields, which lets them be used with event
    // handlers; locals use "Dim".
    if(privateMember)
      sb.Append("Friend WithEvents ");
    else
      sb.Append("Dim ");
    sb.Append(obj);
    sb.Append(" As ");

    // The line is finished here, so no End call follows a declaration.
    sb.AppendLine(className);
  }
  public void Declare(string className, string obj)
  {
    DeclareImpl(className, obj, false);
  }
  public void DeclareMember(string className, string obj)
  {
    DeclareImpl(className, obj, true);
  }
  public void Assign(string obj)
  {
    if(insideParens > 0 || insideAssignment)
      throw new Exception("Cannot start function here");
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    lineTabbed = true;
    sb.Append(obj);
    sb.Append(" = ");

    insideAssignment = true;
    firstArg         = true;
  }
  public void AssignAndConstruct(string className,string obj)
  {
    if(insideParens > 0 || insideAssignment)
      throw new Exception("Cannot start function here");
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    lineTabbed = true;
    sb.Append(obj);
    sb.Append(" = New ");
    sb.Append(className);
    // Opens the constructor's argument list at depth 1; a later End writes ")" and ends the line.
    sb.Append('(');

    insideParens    = 1;
    firstArg        = true;
  }
  public void DeclareAndAssign(string className, string obj)
  {
    if(insideParens > 0 || insideAssignment)
      throw new Exception("Cannot start function here");
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    lineTabbed = true;
    sb.Append("Dim ");
    sb.Append(obj);
    sb.Append(" As ");
    sb.Append(className);
    sb.Append(" = ");

    insideAssignment = true;
    firstArg         = true;
  }
  public void DeclareAndConstruct(string className, string obj)
  {
    if(insideParens > 0 || insideAssignment)
      throw new Exception("Cannot start function here");
    for(int i = 0; i < tabs * tabSpaces; ++i)
      sb.Append(' ');
    lineTabbed = true;
    sb.Append("Dim ");
    sb.Append(obj);
    sb.Append(" As New ");
    sb.Append(className);
    sb.Append('(');

    insideParens    = 1;
    firstArg        = true;
  }
  public void Construct(string className)
  {
    sb.Append("new ");
    sb.Append(className);
    sb.Append('(');

    insideParens++;
    firstArg        = true;
  }
  /// <summary>
  /// Allowed inside an assignment, but not inside parentheses. For example, Assign("x") then
  /// Call("o","M") gives "x = o.M(". The first End closes the parenthesis without a newline because
  /// the assignment is still open, and a second End ends the line.
  /// </summary>
  public void Call(string obj, string name)
  {
    if(insideParens > 0)
      throw new Exception("Cannot start function here");
    if(!lineTabbed)
    {
      lineTabbed    = true;
      for(int i = 0; i < tabs * tabSpaces; ++i)
	sb.Append(' ');
    }
    
    sb.Append(obj);
    sb.Append('.');
    sb.Append(name);
    sb.Append('(');

    insideParens    = 1;
    firstArg        = true;
  }
  public void SetProperty(string obj,string name)
  {
    if(insideParens > 0 || insideAssignment)
      throw new Exception("Cannot set property here");
    if(!lineTabbed)
    {
      lineTabbed    = true;
      for(int i = 0; i < tabs * tabSpaces; ++i)
	sb.Append(' ');
    }
    
    sb.Append(obj);
    sb.Append('.');
    sb.Append(name);
    sb.Append(" = ");

    insideAssignment = true;
    firstArg        = true;
  }
  public void SetMemberProperty(string obj,string member,string name)
  {
    SetProperty(obj + "." + member, name);
  }
  public void SetIndexedProperty(string obj, string name)
  {
    // An indexed property is written as a call to its set_ accessor, so the index and value are
    // passed as ordinary arguments.
    Call(obj,"set_" + name);
  }
  public void MemberProperty(string obj,string name)
  {
    sb.Append(obj);
    sb.Append(".");
    sb.Append(name);
  }
  public void AddEventHandler(string obj,string name,string type,string handler)
  {
    if(insideParens > 0 || insideAssignment)
      throw new Exception("Cannot set property here");
    if(!lineTabbed)
    {
      lineTabbed  = true;
      for(int i = 0; i < tabs * tabSpaces; ++i)
	sb.Append(' ');
    }
    sb.Append("AddHandler ");
    sb.Append(obj);
    sb.Append('.');
    sb.Append(name);
    sb.Append(", AddressOf ");

    // The whole statement is finished here and needs no End; the type parameter is not written.
    sb.AppendLine(handler);
    }
  public void CallDispose(string obj)
  {
    Call(obj, "Dispose");
  }
  public void End()
  {
    if(insideParens > 0)
    {
      sb.Append(')');
      
      insideParens--;

      // Ends the line only when the outermost parenthesis closes and no assignment is waiting for
      // it.
      if(insideParens == 0 && !insideAssignment)
      {
	sb.AppendLine();

	insideAssignment	= false;
	lineTabbed		= false;
      }
    }
    else if(insideAssignment)
    {
     sb.AppendLine();

      insideAssignment	= false;
      lineTabbed	= false;
    }	  
    else
      throw new Exception("Cannot end here");
  }
  /// <summary>
  /// Inside parentheses, every value after the first is preceded by ", ". An assignment accepts
  /// only one value, and anywhere else a value throws.
  /// </summary>
  private void BeginArg()
  {
    if(insideParens > 0)
    {
      if(!firstArg)
	sb.Append(", ");
    }
    else if(insideAssignment)
    {
      if(!firstArg)
        throw new Exception("Multiple arguments are not premitted");
    }
    else
      throw new Exception("Cannot use argument here");
    firstArg	 = false;
  }
  public void ArgString(string s)
  {
    BeginArg();
    vbstyle.StringLiteral(s);
  }
  public void ArgStringArray(string[] items)
  {
    BeginArg();

    
    sb.Append("New String() {");
    tabs++;
    // Reuses firstArg for the element separators. Each element goes on its own indented line,
    // joined by ", _" line continuations. For example, {"a","b"} gives "New String() {", then an
    // indented "a", _, then an indented "b}". firstArg is set false again afterwards, so the next
    // argument gets a comma.
    firstArg = true;
    foreach(string s in items)
    {
      if(!firstArg)
	sb.Append(", _");    
      firstArg = false;
      sb.AppendLine();
      for(int i = 0; i < tabs * tabSpaces; ++i)
	sb.Append(' ');
      vbstyle.StringLiteral(s);
    }
    sb.Append('}');
    firstArg = false;
    tabs--;
  }
  public void ArgBool(bool b)
  {
    BeginArg();
    vbstyle.BoolLiteral(b);
  }
  public void ArgInt(int i)
  {
    BeginArg();
    vbstyle.IntLiteral(i);
  }
  public void ArgDouble(double d)
  {
    BeginArg();
    vbstyle.DoubleLiteral(d);
  }
  public void ArgFloat(double d)
  {
    BeginArg();
    vbstyle.FloatLiteral(d);
  }
  /// <summary>
  /// unit 0 passes d through, unit 1 multiplies by 72, and unit 2 multiplies by 72/25.4, so 25.4
  /// becomes 72.
  /// </summary>
  public void ArgDimension(double d, int unit)
  {
    if(unit == 0)
      ArgDouble(d);
    else if(unit == 1)
      ArgDouble(d * 72.0);
    else if(unit == 2)
      ArgDouble(d * (72 / 25.4));
  }
  public void ArgColor(uint u)
  {
    BeginArg();
    vbstyle.UnsignedLiteralHex(u);
  }
  public void ArgEnum(string type,string value)
  {
    BeginArg();
    vbstyle.EnumLiteral(type,value);
  }
  public void ArgEnumLogicalOr(string type,string[] values)
  {
    BeginArg();
    // Joins the values with " Or " and converts the result back to the enum type. For example, A
    // and B give "CType(A Or B, T)".
    sb.Append("CType(" );
    
    bool first = true;
    foreach(string s in values)
    {
      if(!first)
        sb.Append(" Or " );
      sb.Append(s);
      first = false;
    }

    sb.Append(", " );
    sb.Append(type);
    sb.Append(')' );
  }
  public void ArgEnumToInt(string type,string value)
  {
    BeginArg();
    sb.Append("CInt(" );
    vbstyle.EnumLiteral(type,value);
    sb.Append(')' );
  }
  public void ArgVariable(string name)
  {
    BeginArg();
    sb.Append(name);
  }
  public void ArgChar(char c)
  {
    BeginArg();
    vbstyle.CharLiteral(c);
  }
  public void Comment(string s)
  {
    if(!lineTabbed)
    {
      lineTabbed    = true;
      for(int i = 0; i < tabs * tabSpaces; ++i)
	sb.Append(' ');
    }
    
    sb.Append("'");
    // An empty text yields a bare "'" line; either way the line ends here, so lineTabbed is
    // cleared.
    if(s.Length > 0)
    {
      sb.Append(' ');
      sb.AppendLine(s);
    }
    else
    {
      sb.AppendLine();
    }

    lineTabbed = false;
  }
  public string ThisMember(string obj)
  {
    // An empty name refers to the instance itself as "Me"; otherwise the result is "Me.name".
    if(obj.Length > 0)
      return "Me." + obj;
    else
    return "Me";
    }
  public override string ToString()
  {
    return sb.ToString();
  }
}
}
