/*
 * Builds Python source text in a StringBuilder from a sequence of ICodeGenerator calls. A caller
 * describes try blocks, if blocks, assignments, calls and property sets one piece at a time, then
 * reads the text back with ToString. Indentation is one tab per level of the tabs counter: block
 * openers add a level, and the matching end or handler calls take it away. Statement starters set
 * insideParens or insideAssignment, Arg methods append values through BeginArg, and End closes the
 * statement; calling these out of that order throws. Literal formatting goes to a CStyleGenerator
 * that writes into the same builder.
 */
using System;
using System.Text;
using FormsExplorer;
using System.Windows;

namespace PDF2ImageExplorer
{
	class PythonGenerator : ICodeGenerator
	{
		/// <summary>
		/// Prefix written before class names in constructors, before exception types in Catch and
		/// before enum types in ArgEnum.
		/// </summary>
		private const string apiNamespace = "easyPDFConverter.";

		private StringBuilder sb;
		private CStyleGenerator cstyle;
		/// <summary>
		/// True once the current line has been indented, so a Call that follows Assign, Return or
		/// If continues that line instead of indenting again.
		/// </summary>
		private bool lineTabbed;
		private bool insideParens;
		private bool insideAssignment;
		private bool insideIf;
		/// <summary>
		/// insideCatch and isCatchEmpty track whether the handler block just opened has a statement
		/// yet. Every statement emitter clears isCatchEmpty, and closing a handler while it is
		/// still set writes pass, because Python rejects an empty block.
		/// </summary>
		private bool insideCatch;
		private bool isCatchEmpty;
		/// <summary>
		/// BeginArg clears this after the first argument, so each later argument gets a leading
		/// comma.
		/// </summary>
		private bool firstArg;
		private int tabs;

		public PythonGenerator()
		{
			this.Reset();
		}

		private void Reset()
		{
			this.sb = new StringBuilder();
			// The literal writer shares this builder, so it must be created after sb; the literals
			// it writes land in order with everything else.
			this.cstyle = new CStyleGenerator(this.sb);
			this.insideParens = false;
			this.insideIf = false;
			this.insideCatch = false;
			this.isCatchEmpty = false;
			this.tabs = 0;
			this.lineTabbed = false;
		}

		public void Tab() { this.tabs++; }
		/// <summary>
		/// Writes try: at the current level and indents the body; at tabs 1 it writes one tab and
		/// try:, leaving tabs at 2.
		/// </summary>
		public void Try() { for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("try:"); this.tabs++; }
		/// <summary>
		/// Each handler opener steps back one level to align with try:, writes its header, then
		/// indents again, so tabs ends where it started. A pass is written first only when the
		/// previous handler received no statement.
		/// </summary>
		public void CatchAll() { if (this.insideCatch && this.isCatchEmpty) { for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("pass"); } this.tabs--; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("except:"); this.tabs++; this.insideCatch = true; this.isCatchEmpty = true; }
		/// <summary>
		/// Only the exception type gets the prefix; name is bound with as.
		/// </summary>
		public void Catch(string type, string name) { if (this.insideCatch && this.isCatchEmpty) { for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("pass"); } this.tabs--; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.Append("except "); this.sb.Append(apiNamespace); this.sb.Append(type); this.sb.Append(" as "); this.sb.Append(name); this.sb.AppendLine(":"); this.tabs++; this.insideCatch = true; this.isCatchEmpty = true; }
		public void Finally() { if (this.insideCatch && this.isCatchEmpty) { for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("pass"); } this.tabs--; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("finally:"); this.tabs++; this.insideCatch = true; this.isCatchEmpty = true; }
		/// <summary>
		/// name is not used; a bare raise re-raises the exception being handled.
		/// </summary>
		public void Rethrow(string name) { this.isCatchEmpty = false; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("raise"); }
		/// <summary>
		/// Removes the level Try added; Python has no closing keyword, so nothing else is written
		/// besides a possible pass.
		/// </summary>
		public void EndTry() { if (this.insideCatch && this.isCatchEmpty) { for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("pass"); } this.tabs--; this.insideCatch = false; }
		public void WriteExceptionToConsole(string name) { this.isCatchEmpty = false; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.Append("print("); this.sb.Append(name); this.sb.AppendLine(")"); }
		/// <summary>
		/// Python output has only the console form, so the GUI variant delegates.
		/// </summary>
		public void WriteExceptionToConsoleOrGui(string name) { this.WriteExceptionToConsole(name); }
		/// <summary>
		/// Leaves an open one-value statement, so a single Arg or a Call must follow before End.
		/// </summary>
		public void Return() { this.isCatchEmpty = false; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.Append("return "); this.lineTabbed = true; this.insideAssignment = true; this.firstArg = true; }
		/// <summary>
		/// insideIf makes End close a call's parenthesis without a newline, so Then can add the
		/// colon on the same line.
		/// </summary>
		public void If() { this.isCatchEmpty = false; this.lineTabbed = true; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.Append("if "); this.insideIf = true; }
		public void BoolVariable(string name) { this.sb.Append(name); }
		/// <summary>
		/// Ends the condition line and indents the body; EndIf only removes that level again.
		/// </summary>
		public void Then() { this.insideIf = false; this.lineTabbed = false; this.sb.AppendLine(":"); this.tabs++; }
		public void Else() { this.tabs--; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.AppendLine("else:"); this.tabs++; }
		public void EndIf() { this.tabs--; }
		/// <summary>
		/// Python has no declarations, so this writes nothing and only checks that no statement is
		/// open.
		/// </summary>
		public void Declare(string className, string obj) { if (this.insideParens || this.insideAssignment) { throw new Exception("Cannot start function here"); } }
		public void Assign(string obj) { if (this.insideParens || this.insideAssignment) { throw new Exception("Cannot start function here"); } this.isCatchEmpty = false; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.lineTabbed = true; this.sb.Append(obj); this.sb.Append(" = "); this.insideAssignment = true; this.firstArg = true; }
		public void DeclareAndAssign(string className, string obj) { this.Assign(obj); }
		public void DeclareAndConstruct(string className, string obj) { if (this.insideParens || this.insideAssignment) { throw new Exception("Cannot start function here"); } this.isCatchEmpty = false; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.lineTabbed = true; this.sb.Append(obj); this.sb.Append(" = "); this.sb.Append(apiNamespace); this.sb.Append(className); this.sb.Append('('); this.insideParens = true; this.firstArg = true; }
		public void Call(string obj, string name)
		{
			if (this.insideParens) { throw new Exception("Cannot start function here"); }
			this.isCatchEmpty = false;
			// Indents only if no earlier starter has done so on this line; after Assign("x"),
			// Call("c","run") yields x = c.run( on one line.
			if (!this.lineTabbed) { this.lineTabbed = true; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } }
			this.sb.Append(obj);
			this.sb.Append('.');
			this.sb.Append(name);
			this.sb.Append('(');
			this.insideParens = true;
			this.firstArg = true;
		}
		public void SetProperty(string obj, string name)
		{
			// LicenseKey is written as a plain attribute assignment; every other property becomes
			// a setter call, so SetProperty("c","Dpi") opens c.setDpi(.
			if (name == "LicenseKey")
			{
				if (this.insideParens || this.insideAssignment) { throw new Exception("Cannot start function here"); }
				this.isCatchEmpty = false;
				for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); }
				this.lineTabbed = true;
				this.sb.Append(obj);
				this.sb.Append('.');
				this.sb.Append(name);
				this.sb.Append(" = ");
				this.insideAssignment = true;
			}
			else
			{
				this.Call(obj, "set" + name);
			}
			// This is set on both paths; on the setter path End still closes the parenthesis,
			// because it checks insideParens first.
			this.insideAssignment = true;
		}
		public void SetMemberProperty(string obj, string member, string name)
		{
			// The member is reached through its getter, so ("c","Opt","Dpi") opens
			// c.getOpt().setDpi(.
			this.Call(obj + ".get" + member + "()", "set" + name);
			this.insideAssignment = true;
		}
		public void SetIndexedProperty(string obj, string name)
		{
			this.Call(obj, "set" + name);
		}
		/// <summary>
		/// Appends a getter call inline with no indentation, for use inside a line that has already
		/// been started.
		/// </summary>
		public void MemberProperty(string obj, string name) { this.isCatchEmpty = false; this.sb.Append(obj); this.sb.Append(".get"); this.sb.Append(name); this.sb.Append("()"); }
		/// <summary>
		/// Disposal is written as assigning None; End must still finish the line.
		/// </summary>
		public void CallDispose(string obj) { if (this.insideParens || this.insideAssignment) { throw new Exception("Cannot start function here"); } this.isCatchEmpty = false; for (int i = 0; i < this.tabs; i++) { this.sb.Append('\t'); } this.sb.Append(obj); this.sb.Append(" = None"); this.insideAssignment = true; }
		/// <summary>
		/// Closes whatever statement is open. A call gets ")" (with no newline inside an if
		/// condition), and an assignment just ends the line; with nothing open it throws. The flags
		/// and lineTabbed are cleared, so the next starter indents anew.
		/// </summary>
		public void End()
		{
			if (this.insideParens)
			{
				if (this.insideIf) { this.sb.Append(')'); }
				else { this.sb.AppendLine(")"); }
				this.insideParens = false;
				this.insideAssignment = false;
				this.lineTabbed = false;
			}
			else if (this.insideAssignment)
			{
				this.sb.AppendLine();
				this.insideAssignment = false;
				this.lineTabbed = false;
			}
			else
			{
				throw new Exception("Cannot end here");
			}
		}

		private void BeginArg()
		{
			if (this.insideParens)
			{
				if (!this.firstArg)
				{
					this.sb.Append(", ");
				}
			}
			else if (this.insideAssignment)
			{
				// An assignment or return takes exactly one value; a second Arg throws.
				if (!this.firstArg) { throw new Exception("Multiple arguments are not premitted"); }
			}
			else { throw new Exception("Cannot use argument here"); }
			this.firstArg = false;
		}
		public void ArgString(string s)
		{
			this.BeginArg();
			cstyle.StringLiteral(s);
		}
		public void ArgBool(bool b)
		{
			this.BeginArg();
			// Python spells booleans True and False, so this bypasses the C-style writer.
			this.sb.Append(b ? "True" : "False");
		}
		public void ArgInt(int i)
		{
			this.BeginArg();
			cstyle.IntLiteral(i);
		}
		public void ArgDouble(double d)
		{
			this.BeginArg();
			cstyle.DoubleLiteral(d);
		}
		public void ArgDimension(double d, int unit)
		{
			// Unit 0 passes the value through, unit 1 multiplies by 72 and unit 2 by 72/25.4; 2.0
			// with unit 1 becomes 144. Any other unit writes nothing and uses no argument slot.
			if (unit == 0) { this.ArgDouble(d); }
			else if (unit == 1) { this.ArgDouble(d * 72.0); }
			else if (unit == 2) { this.ArgDouble(d * (72.0 / 25.4)); }
		}
		public void ArgColor(uint u)
		{
			this.BeginArg();
			cstyle.UnsignedLiteralHex(u);
		}
		public void ArgEnum(string type, string value)
		{
			this.BeginArg();
			this.sb.Append(apiNamespace); this.sb.Append(type); this.sb.Append('.'); this.sb.Append(value);
		}
		/// <summary>
		/// Appends .value to the enum member so its underlying value is passed.
		/// </summary>
		public void ArgEnumToInt(string type, string value) { this.ArgEnum(type, value); this.sb.Append(".value"); }
		public void ArgVariable(string name) { this.BeginArg(); this.sb.Append(name); }

		public override string ToString()
		{
			return this.sb.ToString();
		}
	}
}
