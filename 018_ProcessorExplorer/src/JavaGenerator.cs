/*
 * Turns a sequence of ICodeGenerator calls into Java source text, collected in one StringBuilder
 * that ToString returns. Block methods write whole lines and raise or lower the tabs counter, so
 * nesting shows as indentation. Statement methods instead leave a line open by setting
 * insideParens or insideAssignment; Arg methods then add values and End closes the line. The
 * flags, firstArg and lineTabbed are shared state that decide whether a statement may start,
 * whether a comma is needed and whether the line is already indented. Literal formatting is handed
 * to a CStyleGenerator built over the same builder.
 */
using System;
using System.Text;

namespace ProcessorExplorer
{
    public class JavaGenerator : ICodeGenerator
    {
        /// <summary>
        /// All output goes into this one builder. Reset, which replaces it, is private and only
        /// runs from the constructor, so each instance produces one program.
        /// </summary>
        private StringBuilder sb;
        /// <summary>
        /// Constructed over sb, so the Arg methods can delegate each literal to it right after
        /// BeginArg has written any separator.
        /// </summary>
        private CStyleGenerator cstyle;
        /// <summary>
        /// True while an argument list is open. Call refuses to start while it is set, and End
        /// closes the list with ")" or ");".
        /// </summary>
        private bool insideParens;
        /// <summary>
        /// Set by Assign, DeclareAndAssign, Return and the setter helpers. Outside parentheses it
        /// allows exactly one argument, and it makes End write ";".
        /// </summary>
        private bool insideAssignment;
        /// <summary>
        /// Set between If and Then, so that End closes a call used as the condition with ")" alone,
        /// without ";" or a line break.
        /// </summary>
        private bool insideIf;
        /// <summary>
        /// True until the first argument of the open statement is written. BeginArg uses it to put
        /// ", " before each later argument.
        /// </summary>
        private bool firstArg;
        /// <summary>
        /// Spaces per level. Indentation is tabs * tabSpaces, so tabs = 2 gives 6 spaces.
        /// </summary>
        private int tabSpaces;
        private int tabs;
        /// <summary>
        /// Records that the current line already has its indentation. Call checks it so that it
        /// indents only when it starts a fresh line, and writes on the same line after Assign or
        /// If.
        /// </summary>
        private bool lineTabbed;

        public JavaGenerator()
        {
            Reset();
        }

        /// <summary>
        /// insideAssignment and firstArg are not set here and keep their default of false.
        /// </summary>
        private void Reset()
        {
            sb = new StringBuilder();
            cstyle = new CStyleGenerator(sb);
            insideParens = false;
            insideIf = false;
            tabs = 0;
            tabSpaces = 3;
            lineTabbed = false;
        }

        #region ICodeGenerator Members

        /// <summary>
        /// Only raises the level. Just the block closers lower it again, so this sets a base
        /// indentation for everything that follows.
        /// </summary>
        public void Tab()
        {
            tabs++;
        }

        // special
        public void Try()
        {
            // Writes "try" and "{" at the current level, then indents the body one level deeper.
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("try");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void CatchAll()
        {
            // Binds the fixed variable ex_all, so a later Rethrow or WriteExceptionToConsole
            // inside this block must be given "ex_all".
            Catch("Exception", "ex_all");
        }
        public void Catch(string type, string name)
        {
            // Steps out one level to close the previous block, then steps back in for the catch
            // body, so tabs ends where it started. With tabs = 2, "}" and "catch(...)" get 3
            // spaces and the body keeps 6.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.Append("catch(");
            sb.Append(type);
            sb.Append(' ');
            sb.Append(name);
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void Finally()
        {
            // Uses the same step out, then step back in, pattern as Catch to close the previous
            // block and open the finally body.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("finally");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void Rethrow(string name)
        {
            // Writes a complete statement at the current level and changes no state flags.
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            // rethrowing in java needs the name of the variable. In C++, it just uses "throw;".
            sb.Append("throw ");
            sb.Append(name);
            sb.AppendLine(";");
        }
        public void EndTry()
        {
            // Closes the last try, catch or finally body one level out. This matches the increment
            // left by the block that opened it.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
        }
        public void WriteExceptionToConsole(string name)
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            // Emits a complete println statement that prints the exception's getMessage() result.
            sb.Append("System.out.println(");
            sb.Append(name);
            sb.AppendLine(".getMessage());");
        }
        public void WriteExceptionToConsoleOrGui(string name)
        {
            // Writes the same console statement as WriteExceptionToConsole.
            WriteExceptionToConsole(name);
        }
        public void Return()
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            // Leaves the line open. insideAssignment lets one argument follow, and End appends
            // ";". For example, Return(); ArgInt(0); End() gives "return ", then the literal, then
            // ";".
            sb.Append("return ");
            lineTabbed = true;
            insideAssignment = true;
            firstArg = true;
        }
        public void If()
        {
            // Set before "if(" is written, so a Call used as the condition continues on this line
            // without indenting again.
            lineTabbed = true;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            // The condition comes from BoolVariable, MemberProperty or a Call closed by End, and
            // Then adds the closing parenthesis. If(); Call("o","ok"); End(); Then() gives
            // "if(o.ok())" followed by "{" on its own line.
            sb.Append("if(");
            insideIf = true;
        }
        public void BoolVariable(string name)
        {
            // Writes the name bare, without BeginArg, so it neither adds a comma nor uses up
            // firstArg.
            sb.Append(name);
        }
        public void Then()
        {
            // Cleared before the ")" is written, so any later End closes normal calls with ");".
            insideIf = false;
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void Else()
        {
            // Closes the then body one level out and opens the else body back at the same depth.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("else");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void EndIf()
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
        }

        // statements
        // begin
        public void Declare(string className, string obj)
        {
            // Writes the whole declaration at once. Declare("Foo","f") gives "Foo f;" and leaves
            // no statement open.
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(className);
            sb.Append(' ');
            sb.Append(obj);
            sb.AppendLine(";");
        }
        /// <summary>
        /// Like Return: "f = " is followed by one argument, or by a Call that continues on the same
        /// line, and then End.
        /// </summary>
        public void Assign(string obj)
        {
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(obj);
            sb.Append(" = ");
            insideAssignment = true;
            firstArg = true;
        }
        /// <summary>
        /// DeclareAndAssign("Foo","f") gives "Foo f = " and expects one value or a Call, then End.
        /// </summary>
        public void DeclareAndAssign(string className, string obj)
        {
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(className);
            sb.Append(' ');
            sb.Append(obj);
            sb.Append(" = ");
            insideAssignment = true;
            firstArg = true;
        }
        /// <summary>
        /// The class name is repeated after new, and the constructor's argument list stays open.
        /// DeclareAndConstruct("Foo","f") gives "Foo f = new Foo(", and End adds ");".
        /// </summary>
        public void DeclareAndConstruct(string className, string obj)
        {
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(className);
            sb.Append(' ');
            sb.Append(obj);
            sb.Append(" = new ");
            sb.Append(className);
            sb.Append('(');
            insideParens = true;
            firstArg = true;
        }
        public void Call(string obj, string name)
        {
            // Only an open argument list blocks a call. An open assignment is allowed, so
            // Assign("x"); Call("p","get"); End() gives "x = p.get();".
            if (insideParens)
                throw new Exception("Cannot start function here");
            if (!lineTabbed)
            {
                lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; i++)
                    sb.Append(' ');
            }
            sb.Append(obj);
            sb.Append('.');
            sb.Append(name);
            sb.Append('(');
            insideParens = true;
            firstArg = true;
        }
        // special
        public void SetProperty(string obj, string name)
        {
            // SetProperty("p","Name") gives "p.setName(". The value becomes an argument, and End
            // writes ");" and clears both flags.
            Call(obj, "set" + name);
            insideAssignment = true;
        }
        // special
        public void SetMemberProperty(string obj, string member, string name)
        {
            // Chains through a getter: SetMemberProperty("p","M","N") gives "p.getM().setN(".
            Call(obj + ".get" + member + "()", "set" + name);
            insideAssignment = true;
        }
        public void SetIndexedProperty(string obj, string name)
        {
            // Opens the same setter call as SetProperty but leaves insideAssignment unset. Its
            // arguments still go into the open parentheses, separated by commas.
            Call(obj, "set" + name);
        }
        public void MemberProperty(string obj, string name)
        {
            // Writes a getter call without BeginArg, so it adds no comma and does not count as an
            // argument.
            sb.Append(obj);
            sb.Append(".get");
            sb.Append(name);
            sb.Append("()");
        }
        // special
        public void CallDispose(string obj)
        {
            // Emits "obj.dispose(", which End completes as a normal call.
            Call(obj, "dispose");
        }
        // end
        public void End()
        {
            // An open argument list takes priority over an assignment. One End finishes both "x =
            // p.get(" and "p.setName(", and it clears every flag that was set.
            if (insideParens)
            {
                if (insideIf)
                    sb.Append(')');
                else
                    sb.AppendLine(");");
                insideParens = false;
                insideAssignment = false;
                lineTabbed = false;
            }
            else if (insideAssignment)
            {
                sb.AppendLine(";");
                insideAssignment = false;
                lineTabbed = false;
            }
            else
            {
                // End with nothing open is rejected, so each statement needs exactly one End.
                throw new Exception("Cannot end here");
            }
        }

        private void BeginArg()
        {
            // Inside parentheses, every argument after the first is preceded by ", ". After "=" or
            // "return", a second argument throws, and with nothing open any argument throws.
            if (insideParens)
            {
                if (!firstArg)
                    sb.Append(", ");
            }
            else if (insideAssignment)
            {
                if (!firstArg)
                    throw new Exception("Multiple arguments are not premitted");
            }
            else
            {
                throw new Exception("Cannot use argument here");
            }
            firstArg = false;
        }
        public void ArgString(string s)
        {
            BeginArg();
            cstyle.StringLiteral(s);
        }
        public void ArgBool(bool b)
        {
            BeginArg();
            cstyle.BoolLiteral(b);
        }
        public void ArgInt(int i)
        {
            BeginArg();
            cstyle.IntLiteral(i);
        }
        public void ArgDouble(double d)
        {
            BeginArg();
            cstyle.DoubleLiteral(d);
        }
        // special
        public void ArgDimension(double d, int unit)
        {
            // Scales the value by the factor for its unit code before writing it. For example, d =
            // 2 with unit = 1 writes 144.0.
            if (unit == 0)
            {
                ArgDouble(d);
            }
            else if (unit == 1)
            {
                ArgDouble(d * 72.0);
            }
            else if (unit == 2)
            {
                ArgDouble(d * 2.834645669291339);
            }
        }
        // special
        public void ArgColor(uint u)
        {
            // Colors are written as hexadecimal unsigned literals through the shared formatter.
            BeginArg();
            cstyle.UnsignedLiteralHex(u);
        }
        // special
        public void ArgEnum(string type, string value)
        {
            BeginArg();
            cstyle.EnumLiteral(type, value);
        }
        public void ArgEnumToInt(string type, string value)
        {
            BeginArg();
            cstyle.EnumLiteral(type, value);
            // Appends ".ToInt()" directly after the enum literal, so the argument is written as a
            // conversion call on the enum value.
            sb.Append(".ToInt()");
        }
        public void ArgVariable(string name)
        {
            BeginArg();
            // The variable name is written exactly as given.
            sb.Append(name);
        }

        public override string ToString()
        {
            // Returns everything written so far. The builder is not cleared, so repeated calls
            // return growing text.
            return sb.ToString();
        }

        #endregion
    }
}
