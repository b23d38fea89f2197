using System;
using System.Windows;
using System.Windows.Controls;
using System.Text;
using FormsExplorer;

namespace PrinterExplorer {
	public class CsharpGenerator : ICodeGenerator {
		public CsharpGenerator() {
			Reset();
		}

		/** Reset the state of this Generator.
		 * Removes any data written through the generator
		 * and sets default settings. */
		private void Reset() {
			// The literal helper writes into this same builder, so its output lands in sequence
			// with everything else appended here.
			sb = new StringBuilder();
			cstyle = new CStyleGenerator(sb);
			insideParens = false;
			insideIf = false;
			tabs = 0;
			// Indentation is always tabs * tabSpaces spaces, so depth 2 gives 6 spaces.
			tabSpaces = 3;
			lineTabbed = false;
		}

		/** Adds a tab layer to the code. */
		public void Tab() {
			tabs++;
		}
		
		public void Try() {
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("try");
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("{");
			tabs++;
		}
		
			/// <summary>
			/// Must follow Try or a Catch; the decrement puts the closing brace back at the level
			/// of the try keyword.
			/// </summary>
			public void CatchAll() {
				tabs--;
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("}");
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("catch");
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("{");
				tabs++;
			}

			public void Catch(string type, string name) {
				tabs--;
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("}");
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.Append("catch(");
				sb.Append(type);
				sb.Append(' ');
				sb.Append(name);
				sb.AppendLine(")");
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("{");
				tabs++;
			}
		
			public void Finally() {
				tabs--;
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("}");
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("finally");
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("{");
				tabs++;
			}

			public void Rethrow(string name) {
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("throw;");
			}

		public void EndTry() {
			tabs--;
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("}");
		}

		public void WriteExceptionToConsole(string name) {
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.Append("System.Console.WriteLine(");
			sb.Append(name);
			sb.AppendLine(".Message);");
		}

		public void WriteExceptionToConsoleOrGui(string name) {
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			// The generated snippet expects prnResult, MessageBox and a bool named console to be
			// in scope where it is pasted.
			sb.AppendLine("if(" + name + ".ErrorCode == prnResult.PRN_R_LICENSE_EXPIRED)");
			for (int i=0; i<tabs*tabSpaces; i++) sb.Append(' ');
			sb.AppendLine("{");
			tabs++;
			{
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("if(MessageBox.Show(\"Your license has expired.\\n\\nWould you like to request a trial extension? Clicking Yes will launch your web browser.\", \"License Expired\", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) == System.Windows.Forms.DialogResult.Yes)");
				// The single-statement if body has no braces, so the extra level only indents that
				// line.
				tabs++;
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
				sb.AppendLine("System.Diagnostics.Process.Start(@\"http://www.sdk-vendor.example/faqs/requesting-trial-extension.htm\");");
				tabs--;
			}
			tabs--;
			for (int i=0; i<tabs*tabSpaces; i++) sb.Append(' ');
			sb.AppendLine("}");
			for (int i=0; i<tabs*tabSpaces; i++) sb.Append(' ');
			sb.AppendLine("else if(console)");
			// Raising the level lets WriteExceptionToConsole indent its line under the else if.
			tabs++;
			this.WriteExceptionToConsole(name);
			tabs--;
			for (int i=0; i<tabs*tabSpaces; i++) sb.Append(' ');
			sb.AppendLine("else");
			tabs++;
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("MessageBox.Show("+name+".Message, \"easyPDF Error\");");
			tabs--;
		}

		/** Start a return statement. Currently it requires exactly one
		 * argument up to End */
		public void Return() {
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.Append("return ");
			// Marks the line as started so a following Call continues after "return " instead of
			// indenting again.
			lineTabbed = true;

			// Treated like an assignment: exactly one argument, then End writes the semicolon.
			insideAssignment = true;
			firstArg = true;
		}

		/** Starts an if statement. Use Then and Else to finish the conditional.
		 * Currently Else is required. Only boolean variables can be passed
		 * to If. */
		public void If() {
			lineTabbed = true;
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.Append("if(");
			insideIf = true;
		}

		/** Add a boolean variable to the current expression. */
		public void BoolVariable(string name) {
			sb.Append(name);
		}

		/** Appends a THEN clause to the code. Currently all IFs
		 * need to have an ELSE, so you can't use this function. */
		public void Then() {
			insideIf = false;
			// Closes the condition paren opened by If, so End inside a condition must not have
			// closed it.
			sb.AppendLine(")");

			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("{");
			tabs++;
		}

		/** Appends an ELSE clause to the code. This also ends the
		 * current if statement. Currently all IFs need to have
		 * an ELSE, so pretty much use this whenever you use
		 * an IF. */
		public void Else() {
			// Closes the block opened by Then.
			tabs--;
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("}");

			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("else");
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("{");
			tabs++;
		}

		/** Appends the final curly-brace to end an IF and an ELSE that
		 * were previously added to the code. */
		public void EndIf() {
			tabs--;
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			sb.AppendLine("}");
		}

		/** Declares an object of the given type. */
		public void Declare(string className, string obj) {
			if (insideParens || insideAssignment) throw new Exception("Cannot start function here");
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			lineTabbed = true;
			sb.Append(className);
			sb.Append(" ");
			sb.Append(obj);
			sb.AppendLine(";");
		}

		/** Assigns object to a property or variable. */
		public void Assign(string obj) {
			if (insideParens || insideAssignment) throw new Exception("Cannot start function here");
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			lineTabbed = true;
			sb.Append(obj);
			sb.Append(" = ");
			insideAssignment = true;
			firstArg = true;
		}

		/** Declares an object of the given type and immediately assigns a value to it. */
		public void DeclareAndAssign(string className, string obj) {
			if (insideParens || insideAssignment) throw new Exception("Cannot start function here");
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			lineTabbed = true;
			sb.Append(className);
			sb.Append(" ");
			sb.Append(obj);
			sb.Append(" = ");
			insideAssignment = true;
			firstArg = true;
		}

		/** Declares an object of the given type and immediately calls the
		 * constructor of that object with the given arguments. */
		public void DeclareAndConstruct(string className, string obj) {
			if (insideParens || insideAssignment) throw new Exception("Cannot start function here");
			for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			lineTabbed = true;
			sb.Append(className);
			sb.Append(" ");
			sb.Append(obj);
			sb.Append(" = new ");
			sb.Append(className);
			sb.Append("(");
			insideParens = true;
			firstArg = true;
		}

		/** Begins a method call on the specified object. */
		public void Call(string obj, string name) {
			// Only an open argument list is refused, so a call can form the right side of an
			// assignment or return.
			if (insideParens) throw new Exception("Cannot start function here");
			// When Assign, Return or If already indented the line, the call continues on it.
			if (!lineTabbed) {
				lineTabbed = true;
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			}
			sb.Append(obj);
			sb.Append('.');
			sb.Append(name);
			sb.Append('(');
			insideParens = true;
			firstArg = true;
		}

		/** Sets a property of an object within a statement. */
		public void SetProperty(string obj, string name) {
			if (insideParens || insideAssignment) throw new Exception("Cannot set property here");
			if (!lineTabbed) {
				lineTabbed = true;
				for (int i=0; i<(tabs*tabSpaces); i++) sb.Append(' ');
			}
			sb.Append(obj);
			sb.Append('.');
			sb.Append(name);
			sb.Append(" = ");
			insideAssignment = true;
			firstArg = true;
		}

		/** Use this function to set a property within a struct using
		 * dot notation. */
		public void SetMemberProperty(string obj, string member, string name) {
			SetProperty(obj+"."+member, name);
		}

		public void SetIndexedProperty(string obj, string name) {
			// Sets the property through its accessor method, so End closes it with ");" like any
			// call.
			Call(obj, "set_"+name);
		}
		
		/** Appends a member of an object using dot notation. */
		public void MemberProperty(string obj, string name) {
			sb.Append(obj);
			sb.Append(".");
			sb.Append(name);
		}
		
		/** Calls the Dispose method on the specified object. */
		public void CallDispose(string obj) {
			this.Call(obj, "Dispose");
		}

		/** Finishes the current function call, variable assignment,
		 * or object declaration that is in progress in the code. */
		public void End() {
			if (insideParens) {
				// Inside a condition the call ends with ')' and no semicolon or newline, so the
				// condition can continue.
				if (insideIf) sb.Append(')');
				else sb.AppendLine(");");
				// Clearing the assignment here lets one End finish both an assignment and the call
				// on its right side.
				insideAssignment = false;
				insideParens = false;
			} else if (insideAssignment) {
				sb.AppendLine(";");
				insideAssignment = false;
			} else throw new Exception("Cannot end here");
			// The next statement must indent itself again.
			lineTabbed = false;
		}

		/// <summary>
		/// In an argument list every argument after the first is prefixed with ", "; an assignment
		/// or return takes only one value.
		/// </summary>
		private void BeginArg() {
			if (insideParens) {
				if (!firstArg) sb.Append(", ");
			} else if (insideAssignment) {
				if (!firstArg) throw new Exception("Multiple arguments are not premitted");
			} else throw new Exception("Cannot use argument here");
			firstArg = false;
		}

		/** Appends a string as an argument. */
		public void ArgString(string s) {
			this.BeginArg();
			cstyle.StringLiteral(s);
		}

		/** Appends a boolean as an argument. */
		public void ArgBool(bool b) {
			this.BeginArg();
			cstyle.BoolLiteral(b);
		}

		/** Appends an integer as an argument. */
		public void ArgInt(int i) {
			this.BeginArg();
			cstyle.IntLiteral(i);
		}

		/** Appends a double as an argument. */
		public void ArgDouble(double d) {
			this.BeginArg();
			cstyle.DoubleLiteral(d);
		}

		/** Appends a dimension as an argument, converting the given dimension type to points. */
		public void ArgDimension(double d, int unit) {
			// A unit other than 0, 1 or 2 appends nothing and uses no argument slot.
			switch (unit) {
			case 0: /*inPoints*/
				ArgDouble(d);
				break;
			case 1: /*inInches*/
				// 72 points per inch, so 2 inches become 144.
				ArgDouble(d * 72);
				break;
			case 2: /*inMillimeters*/
				// 25.4 mm is one inch, giving 72 points; 10 mm becomes about 28.35.
				ArgDouble(d * 72/*points per inch*/ / 25.4/*mm per inch*/);
				break;
			}
		}

		/** Appends a unsigned integer as a hex value to the arguments. */
		public void ArgColor(uint u) {
			this.BeginArg();
			cstyle.UnsignedLiteralHex(u);
		}

		/** Appends an enum literal as an argument. */
		public void ArgEnum(string type, string value) {
			this.BeginArg();
			cstyle.EnumLiteral(type, value);
		}

		/** Appends an enum literal as an integer to the arguments. */
		public void ArgEnumToInt(string type, string value) {
			this.BeginArg();
			// The cast goes before the enum literal so the generated code passes its integer
			// value.
			sb.Append("(int)");
			cstyle.EnumLiteral(type, value);
		}

		/** Appends a variable or literal value to the arguments when you don't need to use one of the above. */
		public void ArgVariable(string name) {
			this.BeginArg();
			sb.Append(name);
		}

		/** Returns the result of generation. */
		public override string ToString() {
			return sb.ToString();
		}

		StringBuilder sb;
		CStyleGenerator cstyle;
		bool lineTabbed;
		bool insideParens;
		bool insideAssignment;
		bool insideIf;
		bool firstArg;
		int tabs;
		int tabSpaces;
	}
}
