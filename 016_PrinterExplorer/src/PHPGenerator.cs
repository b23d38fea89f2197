/*
 * Builds PHP source text from a sequence of ICodeGenerator calls, appending everything to one
 * StringBuilder whose contents ToString returns. Literal values are written by a CStyleGenerator
 * built over that same builder, so its output interleaves with the text appended here. A statement
 * is opened by Assign, DeclareAndConstruct, Call, SetProperty, Return or CallDispose, filled by
 * Arg* calls, and closed by End. The flags insideParens, insideAssignment, insideIf and firstArg
 * decide where commas, ")" and ";" go. Block methods track nesting in tabs and must be paired, as
 * Try, Catch or CatchAll, EndTry, or If, Then, Else, EndIf.
 */
using System;
using System.Text;
using FormsExplorer;

namespace PrinterExplorer
{
    public class PHPGenerator : ICodeGenerator
    {
        /// <summary>
        /// The trailing backslash lets a class name be appended directly to form a fully qualified
        /// name, used by constructors, catch types and enum constants.
        /// </summary>
        private const string apiNamespace = @"TORMENEX\easyPDF\Printer\";

        private StringBuilder sb;
        /// <summary>
        /// Writes string, bool, int, double and hex literals into sb for the Arg* methods.
        /// </summary>
        private CStyleGenerator cstyle;
        /// <summary>
        /// True once the current line's indent is written, so a Call that continues an assignment,
        /// return or if-condition adds no second indent.
        /// </summary>
        private bool lineTabbed;
        private bool insideParens;
        private bool insideAssignment;
        private bool insideIf;
        private bool firstArg;
        /// <summary>
        /// Indent is tabs * tabSpaces spaces; with tabSpaces 3, two levels give 6 spaces.
        /// </summary>
        private int tabs;
        private int tabSpaces;

        public PHPGenerator()
        {
            Reset();
        }

        private void Reset()
        {
            sb = new StringBuilder();
            // The generator is created over the new builder, so both write into the same text.
            cstyle = new CStyleGenerator(sb);
            insideParens = false;
            insideIf = false;
            tabs = 0;
            tabSpaces = 3;
            lineTabbed = false;
        }

        #region ICodeGenerator Members

        public void Tab()
        {
            // Writes nothing; only later lines are indented one level deeper.
            tabs++;
        }

        // special
        public void Try()
        {
            // Writes "try" and "{" at the current indent, then raises the level so the body sits
            // one level in; at tabs 1 the line is "   try".
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("try");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        // special
        public void CatchAll()
        {
            // Lowers the level first so the closing brace of the previous body lines up with its
            // "try", then reopens a body one level in.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            // The catch-all always binds $e, which is the variable that Rethrow must be given.
            sb.AppendLine("catch(Exception $e)");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void Catch(string type, string name)
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.Append("catch(");
            // Catch("Ex","e") gives "catch(" plus the namespace prefix, "Ex $e)".
            sb.Append(apiNamespace);
            sb.Append(type);
            sb.Append(" $");
            sb.Append(name);
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void Finally()
        {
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
            // Lowers the level before writing, and writes no brace.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.Append("throw $");
            sb.Append(name);
            sb.AppendLine(";");
        }
        public void EndTry()
        {
            // Closes the last open catch or finally body at the level of its "try".
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("}");
        }
        public void WriteExceptionToConsole(string name)
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.Append("echo $");
            sb.Append(name);
            // PHP echo takes comma-separated values, so name "e" gives: echo $e->getMessage(),
            // "\n";
            sb.AppendLine("->getMessage(), \"\\n\";");
        }
        public void WriteExceptionToConsoleOrGui(string name)
        {
            // PHP output has no GUI, so this writes the same console echo.
            WriteExceptionToConsole(name);
        }
        public void Return()
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.Append("return ");
            lineTabbed = true;
            // Return acts like an assignment: exactly one Arg, or a Call, may follow, and End
            // writes ";".
            insideAssignment = true;
            firstArg = true;
        }
        public void If()
        {
            lineTabbed = true;
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.Append("if(");
            // insideIf makes End close a call with ")" rather than ");". If(), Call("p","ok"),
            // End(), Then() gives "if($p->ok())" followed by "{" on the next line.
            insideIf = true;
        }
        public void BoolVariable(string name)
        {
            // Appends with no BeginArg, so it adds no comma and needs no open statement; it is
            // meant for if-conditions.
            sb.Append('$');
            sb.Append(name);
        }
        public void Then()
        {
            // Writes the ")" that closes "if(" and opens the body one level in.
            insideIf = false;
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }
        public void Else()
        {
            // Closes the then-body and opens the else-body at the same level.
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
        // a 'declare' in PHP is just an assignment
        public void Declare(string className, string obj)
        {
            // PHP has no variable declarations, so this only checks that no statement is open and
            // writes nothing.
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
        }
        public void Assign(string obj)
        {
            // Refused while a statement is open, since a new assignment cannot begin
            // mid-expression.
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append('$');
            sb.Append(obj);
            sb.Append(" = ");
            insideAssignment = true;
            firstArg = true;
        }
        public void DeclareAndAssign(string className, string obj)
        {
            // PHP variables are untyped, so the class name is dropped.
            Assign(obj);
        }
        public void DeclareAndConstruct(string className, string obj)
        {
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append('$');
            sb.Append(obj);
            sb.Append(" = new ");
            // Constructors use the full namespaced class. For example,
            // DeclareAndConstruct("Cls","p") gives "$p = new TORMENEX\easyPDF\Printer\Cls(".
            sb.Append(apiNamespace);
            sb.Append(className);
            sb.Append('(');
            // This sets insideParens, not insideAssignment, so constructor arguments are
            // comma-separated and End writes ");".
            insideParens = true;
            firstArg = true;
        }
        public void Call(string obj, string name)
        {
            // Only an open argument list blocks a call. A call may therefore follow an open
            // assignment: Assign("x"), Call("p","f"), ArgVariable("y"), End() gives "$x =
            // $p->f($y);".
            if (insideParens)
                throw new Exception("Cannot start function here");
            if (!lineTabbed)
            {
                lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; i++)
                    sb.Append(' ');
            }
            sb.Append('$');
            sb.Append(obj);
            sb.Append("->");
            sb.Append(name);
            sb.Append('(');
            insideParens = true;
            firstArg = true;
        }
        // special
        public void SetProperty(string obj, string name)
        {
            // LicenseKey is written as a direct property assignment; any other name becomes a
            // setter call such as "$o->setName(".
            if (name == "LicenseKey")
            {
                if (insideParens || insideAssignment)
                    throw new Exception("Cannot start function here");
                for (int i = 0; i < tabs * tabSpaces; i++)
                    sb.Append(' ');
                lineTabbed = true;
                sb.Append('$');
                sb.Append(obj);
                sb.Append("->");
                sb.Append(name);
                sb.Append(" = ");
                insideAssignment = true;
            }
            else
            {
                Call(obj, "set" + name);
            }
            // On the setter path insideParens is also set; End and BeginArg test it first, so
            // arguments are comma-separated and End writes ");".
            insideAssignment = true;
        }
        // special
        public void SetMemberProperty(string obj, string member, string name)
        {
            // The "$" prefix that Call adds goes before the whole string, so
            // SetMemberProperty("o","M","N") gives "$o->getM()->setN(".
            Call(obj + "->get" + member + "()", "set" + name);
            insideAssignment = true;
        }
        public void SetIndexedProperty(string obj, string name)
        {
            // Opens the setter's argument list; each later Arg adds a comma-separated value.
            Call(obj, "set" + name);
        }
        public void MemberProperty(string obj, string name)
        {
            // Appended inline without BeginArg, so no comma or open-statement check is applied.
            sb.Append('$');
            sb.Append(obj);
            sb.Append("->get");
            sb.Append(name);
            sb.Append("()");
        }
        // special
        public void CallDispose(string obj)
        {
            if (insideParens || insideAssignment)
                throw new Exception("Cannot start function here");
            for (int i = 0; i < tabs * tabSpaces; i++)
                sb.Append(' ');
            sb.Append('$');
            sb.Append(obj);
            // Releases the object by assigning null; End writes the ";".
            sb.Append(" = null");
            insideAssignment = true;
        }
        // end
        public void End()
        {
            // The parens case is tested before the assignment case because a call inside an
            // assignment sets both flags and one End closes both. With nothing open, End throws,
            // so End calls must match statement starters one-to-one.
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
                throw new Exception("Cannot end here");
            }
        }

        private void BeginArg()
        {
            // Inside parens every value after the first gets ", "; in an assignment only one value
            // is allowed; anywhere else an argument throws.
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
            // Each Arg method runs BeginArg first so the separator or the error comes before the
            // literal.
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
            // Unit 0 passes d unchanged. Unit 1 scales by 72, so 2 gives 144. Unit 2 scales by
            // 72/25.4, so 25.4 gives 72.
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
            BeginArg();
            // Colours are written as hexadecimal unsigned literals.
            cstyle.UnsignedLiteralHex(u);
        }
        // special
        public void ArgEnum(string type, string value)
        {
            BeginArg();
            // Enum values become class constants. For example, ArgEnum("T","V") gives
            // TORMENEX\easyPDF\Printer\T::V.
            sb.Append(apiNamespace);
            sb.Append(type);
            sb.Append("::");
            sb.Append(value);
        }
        public void ArgEnumToInt(string type, string value)
        {
            // PHP class constants are used as they stand, so no int conversion is written.
            ArgEnum(type, value);
        }
        public void ArgVariable(string name)
        {
            BeginArg();
            sb.Append('$');
            sb.Append(name);
        }

        public override string ToString()
        {
            // Returns all text written so far; the builder is not cleared, so a later call
            // includes earlier output.
            return sb.ToString();
        }

        #endregion
    }
}
