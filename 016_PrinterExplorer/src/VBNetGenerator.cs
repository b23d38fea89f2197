/*
 * Builds VB.NET source text in one StringBuilder, with VBStyleGenerator writing literals into the
 * same buffer. Callers use the same protocol as the other generators: an opener (Declare, Assign,
 * DeclareAndAssign, DeclareAndConstruct, Call, SetProperty, Return, If), then Arg* calls, then
 * End. BeginArg separates call arguments with commas and lets an assignment take only one value.
 * Blocks are indented by a level counter times three spaces, and they close with explicit keywords
 * such as "End Try" and "End If". ToString returns the text built so far.
 */
using System;
using System.Linq;
using System.Text;
using FormsExplorer;

namespace PrinterExplorer
{
    public class VBNetGenerator : ICodeGenerator
    {
        /// <summary>
        /// Shared with vbstyle, so keywords and literals land in the buffer in call order.
        /// </summary>
        private StringBuilder sb;
        private VBStyleGenerator vbstyle;

        private bool insideParens;
        private bool insideAssignment;
        private bool firstArg;
        private bool insideIf;
        /// <summary>
        /// Nesting level; each indent writes tabs * tabSpaces spaces, so level 2 gives six spaces.
        /// </summary>
        private int tabs;
        private int tabSpaces;
        /// <summary>
        /// True once the current line is indented. Call and SetProperty check it, so they continue
        /// a line that Assign, If or Return has opened.
        /// </summary>
        private bool lineTabbed;

        public VBNetGenerator()
        {
            Reset();
        }

        private void Reset()
		{
            this.sb = new StringBuilder();
            vbstyle = new VBStyleGenerator(sb);
            this.insideParens = false;
            this.insideIf = false;
            this.tabs = 0;
            this.tabSpaces = 3;
            this.lineTabbed = false;
        }

        public void Tab()
        {
            tabs++;
        }
        /// <summary>
        /// Writes "Try" at the current level, then raises the level for the try body.
        /// </summary>
        public void Try()
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine("Try");
            tabs++;
        }
        public void CatchAll()
        {
            // The level drops so "Catch" lines up with "Try", then rises again for the handler
            // body.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine("Catch");
            tabs++;
        }
        /// <summary>
        /// VB puts the variable first: ("T", "e") writes "Catch e As T".
        /// </summary>
        public void Catch(string type, string name)
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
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
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine("Finally");
            tabs++;
        }

        /// <summary>
        /// A bare "Throw" rethrows the current exception; the name is not written.
        /// </summary>
        public void Rethrow(string name)
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine("Throw");
        }

        public void EndTry()
        {
            // Drops the handler level and writes "End Try" at the level of "Try", which leaves
            // tabs as it was before Try.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine("End Try");
        }

        public void WriteExceptionToConsole(string name)
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            // Writes the Message property of the named exception variable.
            sb.Append("System.Console.WriteLine(");
            sb.Append(name);
            sb.AppendLine(".Message)");
        }
        
        /// <summary>
        /// The emitted code refers to a "console" variable and to prnResult, which the surrounding
        /// sample must provide. The indent level is the same on exit as on entry.
        /// </summary>
        public void WriteExceptionToConsoleOrGui(string name)
        {
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine(string.Format("If {0}.ErrorCode = prnResult.PRN_R_LICENSE_EXPIRED Then", name));
            // Each nested If raises the level before its body and lowers it before its "End If" or
            // "Else". That pairing brings the level back to its value on entry.
            tabs++;
            for (int i = 0; i < tabs * tabSpaces; i++) 
            {
                sb.Append(' ');
            }
            sb.AppendLine("If MessageBox.Show(\"Your license has expired.\" & Environment.NewLine & Environment.NewLine & \"Would you like to request a trial extension? Clicking Yes will launch your web browser.\", \"License Expired\", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) = System.Windows.Forms.DialogResult.Yes Then");
            tabs++;
            for (int i = 0; i < tabs * tabSpaces; i++) 
            {
                sb.Append(' ');
            }
            // Runs only when the user answers Yes to the message box above.
            sb.AppendLine("System.Diagnostics.Process.Start(\"http://www.sdk-vendor.example/faqs/requesting-trial-extension.htm\")");
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++) 
            {
                sb.Append(' ');
            }
            sb.AppendLine("End If");
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine("Else If console Then");
            // WriteExceptionToConsole indents from tabs itself, so the level is raised around the
            // call.
            tabs++;
            WriteExceptionToConsole(name);
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            sb.AppendLine("Else");
            tabs++;
            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            sb.AppendLine(string.Format("MessageBox.Show({0}.Message, \"easyPDF Error\")", name));
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            sb.AppendLine("End If");
        }

        public void Return()
        {
            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            // Leaves an assignment-like state open so one value may follow, and End ends the line.
            this.sb.Append("Return ");
            lineTabbed = true;
            insideAssignment = true;
            firstArg = true;
        }

        public void If()
        {
            // Marks the line as indented so a following Call continues the condition. insideIf
            // keeps End from ending the line.
            this.lineTabbed = true;

            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            
            this.sb.Append("If ");
            insideIf = true;
        }

        public void BoolVariable(string name)
        {
            this.sb.Append(name);
        }

        public void Then()
        {
            insideIf = false;
            // Appends " Then" to the condition line and raises the level for the body.
            this.sb.AppendLine(" Then");
            tabs++;
        }
        
        public void Else()
        {
            // Writes "Else" at the level of the matching "If", then raises the level for the else
            // body.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            this.sb.AppendLine("Else");
            tabs++;
        }

        public void EndIf()
        {
            // Lowers the level back to that of the matching "If" before writing "End If".
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            this.sb.AppendLine("End If");
        }

        /// <summary>
        /// Writes the whole "Dim obj As className" line with its newline and opens no state. End
        /// after it would throw.
        /// </summary>
        public void Declare(string className, string obj)
        {
            if (this.insideParens || this.insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; i++)
            {
                sb.Append(' ');
            }
            this.lineTabbed = true;
            this.sb.Append("Dim ");
            this.sb.Append(obj);
            this.sb.Append(" As ");
            this.sb.AppendLine(className);
        }
        
        public void Assign(string obj)
        {
            if (this.insideParens || this.insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            this.lineTabbed = true;
            this.sb.Append(obj);
            this.sb.Append(" = ");
            this.insideAssignment = true;
            this.firstArg = true;
        }

        /// <summary>
        /// For example, ("int", "n") writes "Dim n As Integer = ", and the value and End complete
        /// the line.
        /// </summary>
        public void DeclareAndAssign(string className, string obj)
        {
            if (this.insideParens || this.insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            this.lineTabbed = true;
            this.sb.Append("Dim ");
            this.sb.Append(obj);
            this.sb.Append(" As ");
            // Callers name the integer type as "int", which VB spells Integer.
            this.sb.Append(className == "int" ? "Integer" : className);
            this.sb.Append(" = ");
            this.insideAssignment = true;
            this.firstArg = true;
        }

        /// <summary>
        /// Writes "Dim obj As New className(" and opens parentheses; arguments and End close the
        /// line.
        /// </summary>
        public void DeclareAndConstruct(string className, string obj)
        {
            if (this.insideParens || this.insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; i++) {
                sb.Append(' ');
            }
            this.lineTabbed = true;
            this.sb.Append("Dim ");
            this.sb.Append(obj);
            this.sb.Append(" As New ");
            this.sb.Append(className);
            this.sb.Append('(');
            this.insideParens = true;
            this.firstArg = true;
        }

        public void Call(string obj, string name)
        {
            // Only open parentheses are refused, so a call can form the value of an assignment or
            // of Return.
            if (this.insideParens)
                throw new Exception("Cannot start function here");

            if (lineTabbed == false)
            {
                this.lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; i++) {
                    sb.Append(' ');
                }
            }
            this.sb.Append(obj);
            this.sb.Append('.');
            this.sb.Append(name);
            this.sb.Append('(');
            this.insideParens = true;
            this.firstArg = true;
        }

        /// <summary>
        /// Uses VB property syntax "obj.name = ", which takes one value before End.
        /// </summary>
        public void SetProperty(string obj, string name)
        {
            if (this.insideParens || this.insideAssignment)
                throw new Exception("Cannot set property here");

            if (lineTabbed == false)
            {
                this.lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; i++) {
                    sb.Append(' ');
                }
            }
            this.sb.Append(obj);
            this.sb.Append('.');
            this.sb.Append(name);
            this.sb.Append(" = ");
            this.insideAssignment = true;
            this.firstArg = true;
        }

        public void SetMemberProperty(string obj, string member, string name)
        {
            // Joins object and member into the target, so ("a", "B", "C") writes "a.B.C = ".
            SetProperty(obj+"."+member, name);
        }

        public void SetIndexedProperty(string obj, string name)
        {
            // Written as a call to the set_ accessor, so all its values go inside parentheses as
            // separate arguments.
            Call(obj, "set_" + name);
        }

        /// <summary>
        /// Appends "obj.name" inline with no indent and no argument separator, for use inside a
        /// condition or after another opener.
        /// </summary>
        public void MemberProperty(string obj, string name)
        {
            sb.Append(obj);
            sb.Append(".");
            sb.Append(name);
        }

        public void CallDispose(string obj)
        {
            // Opens a Dispose( call; End then closes it with no arguments.
            Call(obj, "Dispose");
        }

        public void End()
        {
            if (this.insideParens)
            {
                // Inside an If condition no newline is written, so Then can append " Then" to the
                // same line.
                if (this.insideIf) {
                    this.sb.Append(')');
                }
                else {
                    this.sb.AppendLine(")");
                }
                insideAssignment = false;
                insideParens = false;
            }
            else if (insideAssignment)
            {
                this.sb.AppendLine();
                insideAssignment = false;
            }
            else
                throw new Exception("Cannot end here");

            // Cleared in both branches, so the next opener writes its own indent.
            this.lineTabbed = false;
        }

        private void BeginArg()
        {
            // Inside parentheses every argument but the first is preceded by ", ". Inside an
            // assignment or Return a second value throws.
            if (insideParens)
            {
                if (!firstArg) {
                    sb.Append(", ");
                }
            }
            else if (insideAssignment)
            {
                if (this.firstArg == false)
                    throw new Exception("Multiple arguments are not premitted");
            }
            else
                throw new Exception("Cannot use argument here");

            this.firstArg = false;
        }

        public void ArgString(string s)
        {
            this.BeginArg();
            vbstyle.StringLiteral(s);
        }

        public void ArgBool(bool b)
        {
            this.BeginArg();
            vbstyle.BoolLiteral(b);
        }

        public void ArgInt(int i)
        {
            this.BeginArg();
            vbstyle.IntLiteral(i);
        }

        public void ArgDouble(double d)
        {
            this.BeginArg();
            vbstyle.DoubleLiteral(d);
        }

        public void ArgDimension(double d, int unit)
        {
            // Converts the value to points; unit 1 (inch) multiplies by 72, so 2 gives 144.
            switch (unit) {
                case 0:
                    ArgDouble(d);
                    break;
                case 1:
                    ArgDouble(d * 72.0);
                    break;
                case 2:
                    // This factor equals 72/25.4 points per millimetre, so 10 gives about 28.35.
                    ArgDouble(d * 2.834645669291339);
                    break;
            }
        }

        public void ArgColor(uint u)
        {
            this.BeginArg();
            vbstyle.UnsignedLiteralHex(u);
        }

        public void ArgEnum(string type, string value)
        {
            this.BeginArg();
            vbstyle.EnumLiteral(type, value);
        }

        public void ArgEnumToInt(string type, string value)
        {
            this.BeginArg();
            // CInt turns the enum member into its integer value.
            sb.Append("CInt(");
            vbstyle.EnumLiteral(type, value);
            sb.Append(')');
        }

        public void ArgVariable(string name)
        {
            this.BeginArg();
            sb.Append(name);
        }

        public override string ToString()
        {
            return sb.ToString();
        }
    }
}
