using System.Text;

namespace FormsExplorer
{
    /// <summary>
    /// Writes Visual Basic .NET literals for field data into a caller-owned StringBuilder; each
    /// method appends only, so call order sets the output order.
    /// </summary>
    class VBStyleGenerator
    {
        StringBuilder sb;

        public VBStyleGenerator(StringBuilder a_sb)
        {
            sb = a_sb;
        }

        public void StringLiteral(string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                // A quote inside a VB string is written twice; nothing else is escaped.
                if (c == '"')
                    sb.Append("\"\"");
                else
                    sb.Append(c);
            }
            sb.Append('"');
        }

        public void CharLiteral(char c)
        {
            sb.Append('"');
            if (c == '"')
                sb.Append("\"\"");
            else
                sb.Append(c);
            sb.Append("\"c");
        }

        public void BoolLiteral(bool b)
        {
            sb.Append(b ? "True" : "False");
        }

        public void IntLiteral(int i)
        {
            sb.Append(i);
        }

        public void UnsignedLiteralHex(uint u)
        {
            // Upper-case hex with no padding and the UInteger suffix, e.g. 255 gives &HFFUI.
            sb.AppendFormat("&H{0:X}UI", u);
        }

        public void DoubleLiteral(double d)
        {
            sb.AppendFormat("{0:0.0}", d);
        }

        public void FloatLiteral(double d)
        {
            sb.AppendFormat("{0:0.0}F", d);
        }

        public void EnumLiteral(string type, string value)
        {
            sb.Append(type);
            sb.Append('.');
            sb.Append(value);
        }
    }
}
