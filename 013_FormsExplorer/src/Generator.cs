/*
 * Two ICodeGenerator implementations turn a sequence of calls into Java or C# source text, which
 * is appended to a private StringBuilder and read back with ToString. Callers drive them one
 * statement at a time. A starter such as Assign, Call, SetProperty, Return or DeclareAndConstruct
 * writes the indentation and the left side, Arg* methods append comma-separated literals through a
 * CStyleGenerator that writes into the same builder, and End closes parentheses and the statement.
 * The shared fields insideParens, insideAssignment and firstArg enforce this call order, throwing
 * when a statement starts inside an open one or an argument appears outside one. Block methods
 * move the tabs counter, so each opener needs its matching closer to keep the indentation right.
 */
using System;
using System.Text;

namespace FormsExplorer
{
    /// <summary>
    /// Emits Java. Properties become get/set method calls, events are rejected, and the catch-all
    /// becomes a typed catch of Exception.
    /// </summary>
    public class JavaGenerator : ICodeGenerator
    {
        // state
        private StringBuilder sb; // source being built
        /// <summary>
        /// Bound to the same builder as sb, so literals it writes land in order with this class's
        /// own appends.
        /// </summary>
        private CStyleGenerator cstyle; // c-style code utilites
        private int insideParens; // number of nested parenthesis (i.e. constructors, method
        // calls, and arguments)
        private bool insideAssignment; // flag to determine if current expression is inside an
        // assignment
        private bool insideIf; // flag that is set while an if condition is being written
        private bool firstArg; // flag that decides if the first argument (and subsequent
        // properties) will be separated by a comma
        private int tabs; // current number of indentes
        /// <summary>
        /// Indentation width is tabs * tabSpaces spaces, e.g. 2 levels * 3 = 6 leading spaces.
        /// </summary>
        private int tabSpaces; // number of spaces in a single indent
        /// <summary>
        /// Set by statement starters and cleared by End (when it writes ';') and by Comment, so
        /// that Call and Comment indent only at the start of a line.
        /// </summary>
        private bool lineTabbed; // a flag that decides if indentation has been added to a line being built

        // constructor
        public JavaGenerator()
        {
            Reset();
        }

        // resets state.
        private void Reset()
        {
            sb = new StringBuilder();
            // A fresh builder needs a fresh CStyleGenerator, otherwise literals would go to the
            // old builder.
            cstyle = new CStyleGenerator(sb);
            insideParens = 0;
            insideIf = false;

            tabs = 0;
            tabSpaces = 3;
            lineTabbed = false;
        }

        // ICodeGenerator Members        
        public void Tab()
        {
            // Adds one indentation level that stays in effect for every later line.
            tabs++;
        }

        public void Try()
        {
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            // Writes try and { at the current level, then indents the body one level deeper;
            // Catch, CatchAll, Finally or EndTry must follow to step back out.
            sb.AppendLine("try");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;            
        }

        public void CatchAll()
        {
            // Java needs a typed catch, so the catch-all is written as catch(Exception ex_all)
            // through Catch.
            Catch("Exception", "ex_all");
        }

        public void Catch(string type, string name)
        {
            // Steps back out of the previous try or catch body so its closing brace lines up with
            // the opener; the later tabs++ leaves the net level unchanged.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.Append("catch(");
            sb.Append(type);
            sb.Append(' ');
            sb.Append(name);
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;            
        }

        public void Finally()
        {
            // Closes the previous try or catch body, then opens the finally body at the same depth
            // it had.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("finally");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;                        
        }

        public void Rethrow(string name)
        {
            // Writes throw followed by the given variable name, rethrowing the caught exception
            // object.
            sb.Append("throw ");
            sb.Append(name);
            sb.AppendLine(";");
        }

        public void EndTry()
        {
            // Closes the body last opened by Try, Catch, CatchAll or Finally and drops one level.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
        }

        public void WriteExceptionToConsole(string name)
        {
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            // Emits a line printing the exception's getMessage() result to standard output; name
            // must be the variable bound by the enclosing catch.
            sb.Append("System.out.println(");
            sb.Append(name);
            sb.AppendLine(".getMessage());");
        }

        public void WriteExceptionToConsoleOrGui(string name)
        {
            // The Java output has no GUI branch, so this emits the same line as the console form.
            WriteExceptionToConsole(name);     
        }

        public void Return()
        {
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            // The line stays open after return; insideAssignment makes the next Arg* the single
            // returned value, and End then writes the semicolon.
            sb.Append("return ");

            lineTabbed = true;
            insideAssignment = true;
            firstArg = true;
        }

        public void If()
        {
            // lineTabbed is set because the condition continues on this line through BoolVariable.
            lineTabbed = true;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.Append("if(");
            insideIf = true;
        }

        public void BoolVariable(string name)
        {
            // Appends the name raw, without BeginArg or any state check, so it belongs between If
            // and Then.
            sb.Append(name);
        }

        public void Then()
        {
            insideIf = false;
            // Closes the condition, opens the block and indents one level; Else or EndIf lowers it
            // again.
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }

        public void Else()
        {
            // Closes the then-block at the if's own level and opens the else-block one level
            // deeper.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("else");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }

        public void EndIf()
        {
            // Closes the then- or else-block and returns to the level of the if.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
        }

        private void DeclareImpl(string className, string obj, bool privateMember)
        {
            // A declaration must stand alone, so an open call or assignment throws before anything
            // is written.
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            if (privateMember)
                sb.Append("private ");
            sb.Append(className);
            sb.Append(" ");
            sb.Append(obj);
            // The statement is finished here, so no End follows a declaration.
            sb.AppendLine(";");
        }

        public void Declare(string className, string obj)
        {
            // Writes e.g. Button b; with no modifier.
            DeclareImpl(className, obj, false);
        }

        public void DeclareMember(string className, string obj)
        {
            // Same output as Declare, prefixed with private.
            DeclareImpl(className, obj, true);
        }

        /// <summary>
        /// Writes obj = and opens an assignment. Exactly one Arg*, Construct or Call may follow,
        /// and the closing End writes ';'.
        /// </summary>
        public void Assign(string obj)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(obj);
            sb.Append(" = ");
            insideAssignment = true;
            firstArg = true;
        }


        /// <summary>
        /// Opens a constructor call without setting insideAssignment, so one End after the
        /// arguments writes both ')' and ';'. Example: ("Foo","x"), ArgInt(3), End gives x = new
        /// Foo(3);.
        /// </summary>
        public void AssignAndConstruct(string className, string obj)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(obj);
            sb.Append(" = new ");
            sb.Append(className);
            sb.Append('(');
            insideParens++;
            firstArg = true;
        }

        /// <summary>
        /// Like Assign with the type in front; the right side can be a Construct or Call, each of
        /// which needs its own End before the last End writes ';'.
        /// </summary>
        public void DeclareAndAssign(string className, string obj)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(className);
            sb.Append(" ");
            sb.Append(obj);
            sb.Append(" = ");
            insideAssignment = true;
            firstArg = true;
        }


        /// <summary>
        /// className is written twice, as the declared type and as the constructed type; one End
        /// finishes the statement.
        /// </summary>
        public void DeclareAndConstruct(string className, string obj)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(className);
            sb.Append(" ");
            sb.Append(obj);
            sb.Append(" = new ");
            sb.Append(className);
            sb.Append('(');
            insideParens++;
            firstArg = true;
        }


        public void Construct(string className)
        {
            // Neither calls BeginArg nor checks state, so it can follow Assign, DeclareAndAssign
            // or Return without a separator. Trace: DeclareAndAssign("Foo","x"), Construct("Foo"),
            // ArgInt(3), End, End gives Foo x = new Foo(3) and then ';'. The first End withholds
            // ';' because insideAssignment is still set.
            sb.Append("new ");
            sb.Append(className);
            sb.Append('(');
            insideParens++;
            firstArg = true;
        }

        public void Call(string obj, string name)
        {
            // Only an open parenthesis blocks a call; an open assignment does not, which lets a
            // call be the right side of Assign or Return.
            if (insideParens > 0)
                throw new Exception("Cannot start function here");
            // Indents only when the line has not been started, e.g. not after x = has been
            // written.
            if (!lineTabbed)
            {
                lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; ++i)
                    sb.Append(' ');
            }
            sb.Append(obj);
            sb.Append('.');
            sb.Append(name);
            sb.Append('(');

            // Example: Call("a","f"), ArgInt(1), ArgInt(2), End gives a.f(1, 2);.
            insideParens++;
            firstArg = true;
        }

        public void SetProperty(string obj, string name)
        {
            // Java properties become setter calls: ("b","Text") opens b.setText(.
            Call(obj, "set" + name);
            // Set after Call so the call's guard does not see it. The End after the value then
            // writes only ')', and a further End writes ';'.
            insideAssignment = true;
        }

        public void SetMemberProperty(string obj, string member, string name)
        {
            // The member is reached through its getter: ("f","Size","Width") opens
            // f.getSize().setWidth(.
            Call(obj + ".get" + member + "()", "set" + name);
            insideAssignment = true;
        }

        public void SetIndexedProperty(string obj, string name)
        {
            // insideAssignment stays clear, so the arguments are comma-separated and one End
            // closes both the call and the statement.
            Call(obj, "set" + name);
        }

        public void MemberProperty(string obj, string name)
        {
            // Appends the getter expression obj.getName() in place, without BeginArg, indentation
            // or any state change.
            sb.Append(obj);
            sb.Append(".get");
            sb.Append(name);
            sb.Append("()");
        }

        public void AddEventHandler(string obj, string name, string type, string handler)
        {
            // Throws for every input, so no event wiring is ever written to Java output.
            throw new Exception("Java doesn't support events");
        }

        public void CallDispose(string obj)
        {
            // Opens obj.dispose( as a call; End closes it and the statement.
            Call(obj, "dispose");
        }

        public void End()
        {
            // Closes the innermost parenthesis. The ';' and newline come only when no parentheses
            // remain and no assignment is pending, so each nested call or construct needs its own
            // End.
            if (insideParens > 0)
            {
                sb.Append(')');
                insideParens--;
                if (insideParens == 0 && !insideAssignment)
                {
                    sb.AppendLine(";");
                    insideAssignment = false;
                    lineTabbed = false;
                }
            }
            else if (insideAssignment)
            {
                // Finishes an assignment or return that has no open parenthesis, and clears the
                // flag so the next statement can start.
                sb.AppendLine(";");
                insideAssignment = false;
                lineTabbed = false;
            }
            else
                throw new Exception("Cannot end here");
        }

        private void BeginArg()
        {
            // Every Arg* passes through here first. Inside parentheses, every argument after the
            // first is preceded by ', '. Directly after = or return only one value is allowed, and
            // a second throws. Anywhere else an argument throws.
            if (insideParens > 0)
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
                throw new Exception("Cannot use argument here");
            // Cleared after the checks so the next argument of the same call gets a comma.
            firstArg = false;
        }


        public void ArgString(string s)
        {
            BeginArg();
            // Quoting and escaping of the text are done by CStyleGenerator.
            cstyle.StringLiteral(s);
        }

        public void ArgStringArray(string [] items)
        {
            BeginArg();

            throw new Exception("Not implemented");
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

        public void ArgFloat(double d)
        {
            BeginArg();
            cstyle.FloatLiteral(d);
        }

        /// <summary>
        /// Scales d by the unit code before writing it as a double. Code 0 passes d through, 1
        /// multiplies by 72 (2 gives 144), and 2 by 72/25.4 (25.4 gives 72). Any other code writes
        /// nothing and leaves firstArg unchanged.
        /// </summary>
        public void ArgDimension(double d, int unit)
        {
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
                ArgDouble(d * (72.0 / 25.4));
            }
        }

        public void ArgColor(uint u)
        {
            BeginArg();
            // The colour value is written as an unsigned hexadecimal literal.
            cstyle.UnsignedLiteralHex(u);
        }

        public void ArgEnum(string type, string value)
        {
            BeginArg();
            cstyle.EnumLiteral(type, value);
        }

        public void ArgEnumLogicalOr (string type, string [] values)
        {
            // Throws for every input, before BeginArg, so not even a separator is written.
            throw new Exception("Invalid language feature");
        }

        public void ArgEnumToInt(string type, string value)
        {
            BeginArg();
            cstyle.EnumLiteral(type, value);
            // The Java form converts by appending a ToInt() call to the enum literal.
            sb.Append(".ToInt()");
        }

        public void ArgVariable(string name)
        {
            BeginArg();
            // Writes the name unquoted, so it is read as an identifier or expression in the
            // generated code.
            sb.Append(name);
        }

        public void ArgChar(char c)
        {
            BeginArg();
            cstyle.CharLiteral(c);
        }


        public void Comment(string s)
        {
            // If code is already on the line, the comment trails it instead of starting a new
            // indented line.
            if (!lineTabbed)
            {
                for (int i = 0; i < tabs * tabSpaces; ++i)
                    sb.Append(' ');
                lineTabbed = true;
            }
            sb.Append("// ");
            if (s.Length > 0)
                sb.AppendLine(s);
            else
                sb.AppendLine();
            // The line is always ended, so the next output starts a fresh, indented line.
            lineTabbed = false;

        }

        public string ThisMember(string obj)
        {
            // Returns text rather than writing it: an empty obj gives this, and "x" gives this.x.
            if (obj.Length > 0)
                return "this." + obj;
            return "this";
        }

        public override string ToString()
        {
            // Returns everything generated so far; the builder is not cleared, so later calls keep
            // appending.
            return sb.ToString();
        }
    }

    /// <summary>
    /// Emits C# with the same call protocol and state as JavaGenerator. Properties are assigned
    /// directly, events are wired with +=, the catch-all is a bare catch, and string arrays and
    /// OR-ed enum flags are supported.
    /// </summary>
    public class CsharpGenerator : ICodeGenerator
    {
        // state
        private StringBuilder sb; // source being built
        private CStyleGenerator cstyle; // c-style code utilites
        private int insideParens; // number of nested parenthesis (i.e. constructors, method
        // calls, and arguments)
        private bool insideAssignment; // flag to determine if current expression is inside an
        // assignment
        private bool insideIf; // flag that is set while an if condition is being written
        private bool firstArg; // flag that decides if the first argument (and subsequent
        // properties) will be separated by a comma
        private int tabs; // current number of indentes
        private int tabSpaces; // number of spaces in a single indent
        private bool lineTabbed; // a flag that decides if indentation has been added to a line being built

        // constructor
        public CsharpGenerator()
        {
            Reset();
        }

        // resets state.
        private void Reset()
        {
            sb = new StringBuilder();
            // Literals written by cstyle go into this same builder in call order.
            cstyle = new CStyleGenerator(sb);
            insideParens = 0;
            insideIf = false;

            tabs = 0;
            tabSpaces = 3;
            lineTabbed = false;
        }

        // ICodeGenerator Members        
        public void Tab()
        {
            tabs++;
        }

        public void Try()
        {
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("try");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;            
        }

        public void CatchAll()
        {
            // C# allows catch with no type or variable, so this block binds no exception name.
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("catch");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }

        public void Catch(string type, string name)
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.Append("catch(");
            sb.Append(type);
            sb.Append(' ');
            sb.Append(name);
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;            
        }

        public void Finally()
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("finally");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;                        
        }

        public void Rethrow(string name)
        {
            // The name is ignored; a bare throw; rethrows the exception currently being handled.
            sb.AppendLine("throw;");
        }

        public void EndTry()
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
        }

        public void WriteExceptionToConsole(string name)
        {
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            // Passes the exception object itself, so the generated code prints its ToString()
            // output rather than only its message.
            sb.Append("System.Console.WriteLine(");
            sb.Append(name);
            sb.AppendLine(");");
        }

        public void WriteExceptionToConsoleOrGui(string name)
        {
            // Emits a three-way branch on the caught exception. A specific ErrorCode value gets a
            // Yes/No message box, and on Yes the generated code starts a web page through
            // Process.Start. Otherwise it writes to the console when a variable named console is
            // true, and else shows Message in a message box. ErrorCode, docResult, console and
            // MessageBox must all resolve where the output is compiled.
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine(string.Format(@"if({0}.ErrorCode == docResult.DOC_R_LICENSE_EXPIRED)", name));
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine(@"if(MessageBox.Show(""Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser."", ""License Expired"", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)");
            // Single-statement bodies are written without braces, so tabs is raised for just that
            // one line and lowered right after.
            tabs++;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine(@"System.Diagnostics.Process.Start(@""http://www.sdkvendor.example/sdk/faqs/requesting-trial-extension.htm"");");
            tabs--;
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("else if(console)");
            tabs++;
            // Reuses the console writer one level deeper as the unbraced body of else if(console).
            WriteExceptionToConsole(name);
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("else");
            tabs++;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine(string.Format("MessageBox.Show({0}.Message, \"easyPDF Error\");", name));
            // Each raise in this method is matched by a lowering, so the caller's indentation
            // level is unchanged on return.
            tabs--;
        }

        public void Return()
        {
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            // As in the Java form, this opens a single-value slot that End closes with ';'.
            sb.Append("return ");

            lineTabbed = true;
            insideAssignment = true;
            firstArg = true;
        }

        public void If()
        {
            lineTabbed = true;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.Append("if(");
            insideIf = true;
        }

        public void BoolVariable(string name)
        {
            sb.Append(name);
        }

        public void Then()
        {
            insideIf = false;
            sb.AppendLine(")");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }

        public void Else()
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("else");
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("{");
            tabs++;
        }

        public void EndIf()
        {
            tabs--;
            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            sb.AppendLine("}");
        }

        /// <summary>
        /// Rejects an open call or assignment, then writes the complete declaration in one go.
        /// </summary>
        private void DeclareImpl(string className, string obj, bool privateMember)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            if (privateMember)
                sb.Append("private ");
            sb.Append(className);
            sb.Append(" ");
            sb.Append(obj);
            sb.AppendLine(";");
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
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(obj);
            sb.Append(" = ");
            insideAssignment = true;
            firstArg = true;
        }


        /// <summary>
        /// One End after the constructor arguments writes both ')' and ';', since no assignment
        /// flag is set.
        /// </summary>
        public void AssignAndConstruct(string className, string obj)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(obj);
            sb.Append(" = new ");
            sb.Append(className);
            sb.Append('(');
            insideParens++;
            firstArg = true;
        }

        /// <summary>
        /// The right side comes from one Arg*, Construct or Call, and End writes the final ';'.
        /// </summary>
        public void DeclareAndAssign(string className, string obj)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(className);
            sb.Append(" ");
            sb.Append(obj);
            sb.Append(" = ");
            insideAssignment = true;
            firstArg = true;
        }


        public void DeclareAndConstruct(string className, string obj)
        {
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot start function here");

            for (int i = 0; i < tabs * tabSpaces; ++i)
                sb.Append(' ');
            lineTabbed = true;
            sb.Append(className);
            sb.Append(" ");
            sb.Append(obj);
            sb.Append(" = new ");
            sb.Append(className);
            sb.Append('(');
            insideParens++;
            firstArg = true;
        }


        /// <summary>
        /// No separator or state check here, so a constructor can sit on the right side of an
        /// assignment or return.
        /// </summary>
        public void Construct(string className)
        {
            sb.Append("new ");
            sb.Append(className);
            sb.Append('(');
            insideParens++;
            firstArg = true;
        }

        /// <summary>
        /// An open assignment does not block this, so x = a.f(...) can be built from Assign
        /// followed by Call.
        /// </summary>
        public void Call(string obj, string name)
        {
            if (insideParens > 0)
                throw new Exception("Cannot start function here");
            if (!lineTabbed)
            {
                lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; ++i)
                    sb.Append(' ');
            }
            sb.Append(obj);
            sb.Append('.');
            sb.Append(name);
            sb.Append('(');

            insideParens++;
            firstArg = true;
        }

        public void SetProperty(string obj, string name)
        {
            // C# properties are plain assignments: ("b","Text") writes b.Text = , so a single
            // value and one End finish the statement. An open call or assignment throws first.
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot set property here");
            if (!lineTabbed)
            {
                lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; ++i)
                    sb.Append(' ');
            }
            sb.Append(obj);
            sb.Append('.');
            sb.Append(name);
            sb.Append(" = ");

            insideAssignment = true;
            firstArg = true;
        }

        public void SetMemberProperty(string obj, string member, string name)
        {
            // ("f","Size","Width") becomes f.Size.Width = , going through SetProperty's checks.
            SetProperty(obj + "." + member, name);
        }

        public void SetIndexedProperty(string obj, string name)
        {
            // Indexed properties go through their set_ accessor method, with comma-separated
            // arguments and one End.
            Call(obj, "set_" + name);
        }

        public void MemberProperty(string obj, string name)
        {
            // Appends obj.Name in place, without BeginArg or any state change.
            sb.Append(obj);
            sb.Append(".");
            sb.Append(name);
        }

        public void AddEventHandler(string obj, string name, string type, string handler)
        {
            // Writes a whole statement, e.g. ("b","Click","EventHandler","OnClick") gives b.Click
            // += new EventHandler(OnClick);, so no End follows.
            if (insideParens > 0 || insideAssignment)
                throw new Exception("Cannot set property here");
            if (!lineTabbed)
            {
                lineTabbed = true;
                for (int i = 0; i < tabs * tabSpaces; ++i)
                    sb.Append(' ');
            }
            sb.Append(obj);
            sb.Append('.');
            sb.Append(name);
            sb.Append(" += new ");
            sb.Append(type);
            sb.Append('(');
            sb.Append(handler);
            sb.AppendLine(");");
        }

        public void CallDispose(string obj)
        {
            // Opens obj.Dispose( as a call; End closes it and the statement.
            Call(obj, "Dispose");
        }

        public void End()
        {
            // Same closing rules as the Java form: a pending assignment defers ';' until the last
            // End.
            if (insideParens > 0)
            {
                sb.Append(')');
                insideParens--;
                if (insideParens == 0 && !insideAssignment)
                {
                    sb.AppendLine(";");
                    insideAssignment = false;
                    lineTabbed = false;
                }
            }
            else if (insideAssignment)
            {
                sb.AppendLine(";");
                insideAssignment = false;
                lineTabbed = false;
            }
            else
                throw new Exception("Cannot end here");
        }

        private void BeginArg()
        {
            // Inside parentheses every argument after the first is preceded by ', '; after = only
            // one value is allowed; anywhere else an argument throws.
            if (insideParens > 0)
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
                throw new Exception("Cannot use argument here");
            firstArg = false;
        }


        public void ArgString(string s)
        {
            BeginArg();
            cstyle.StringLiteral(s);
        }

        public void ArgStringArray(string [] items)
        {
            // Writes an object[] initializer with each string on its own line, one level deeper
            // than the current one, reusing firstArg as the element separator flag. At tabs 0 with
            // ["a","b"] the output is new object[] {, then a newline, 3 spaces and "a",, then a
            // newline, 3 spaces and "b", then }. An empty array gives new object[] {}.
            BeginArg();

            sb.Append("new object[] {");
            tabs++;
            firstArg = true;

            foreach (string s in items)
            {
                if (!firstArg)
                    sb.Append(',');
                firstArg = false;
                sb.AppendLine();
                for (int i = 0; i < tabs * tabSpaces; ++i)
                    sb.Append(' ');
                cstyle.StringLiteral(s);
            }

            sb.Append('}');
            // Left false so a following argument of the same call is preceded by ', '.
            firstArg = false;
            // Restores the level raised for the elements.
            tabs--;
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

        public void ArgFloat(double d)
        {
            BeginArg();
            cstyle.FloatLiteral(d);
        }

        /// <summary>
        /// Uses the same unit scaling as the Java form; an unknown code writes nothing.
        /// </summary>
        public void ArgDimension(double d, int unit)
        {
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
                ArgDouble(d * (72.0 / 25.4));
            }
        }

        public void ArgColor(uint u)
        {
            BeginArg();
            // Written as an unsigned hexadecimal literal.
            cstyle.UnsignedLiteralHex(u);
        }

        public void ArgEnum(string type, string value)
        {
            BeginArg();
            cstyle.EnumLiteral(type, value);
        }

        /// <summary>
        /// Casts the bitwise OR of the values to the enum type: ("T", ["T.A","T.B"]) gives (T)(T.A
        /// | T.B). The values are written exactly as given, with no type prefix added.
        /// </summary>
        public void ArgEnumLogicalOr(string type, string[] values)
        {
            BeginArg();
            sb.Append('(');
            sb.Append(type);
            sb.Append(")(");
            bool first = true;
            foreach (string s in values)
            {
                if (!first)
                    sb.Append(" | ");
                sb.Append(s);
                first = false;
            }
            sb.Append(')');
        }

        public void ArgEnumToInt(string type, string value)
        {
            BeginArg();
            // C# converts with an (int) cast placed before the enum literal.
            sb.Append("(int)");
            cstyle.EnumLiteral(type, value);
        }

        public void ArgVariable(string name)
        {
            BeginArg();
            // Written unquoted, as an identifier or expression.
            sb.Append(name);
        }

        public void ArgChar(char c)
        {
            BeginArg();
            cstyle.CharLiteral(c);
        }


        public void Comment(string s)
        {
            // Mid-line calls append the comment after the code already on the line.
            if (!lineTabbed)
            {
                for (int i = 0; i < tabs * tabSpaces; ++i)
                    sb.Append(' ');
                lineTabbed = true;
            }
            sb.Append("// ");
            if (s.Length > 0)
                sb.AppendLine(s);
            else
                sb.AppendLine();
            lineTabbed = false;

        }

        public string ThisMember(string obj)
        {
            // An empty obj gives this, and "x" gives this.x.
            if (obj.Length > 0)
                return "this." + obj;
            return "this";
        }

        public override string ToString()
        {
            // Returns all text generated so far without clearing the builder.
            return sb.ToString();
        }
    }

}
