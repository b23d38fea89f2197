using System.Text;

namespace FormsExplorer
{
    /// <summary>
    /// Writes C#-style literals for field data into a caller-owned StringBuilder; each method
    /// appends only, so call order sets the output order.
    /// </summary>
    class CStyleGenerator
    {
        StringBuilder sb;

        public CStyleGenerator(StringBuilder a_sb)
        {
            sb = a_sb;
        }

        public void StringLiteral(string s)
        {
            sb.Append('"');
            foreach (char c in s)
            {
                // Only quote and backslash are escaped; newlines and other control characters are
                // copied raw and end up inside the literal.
                if (c == '"')
                    sb.Append("\\\"");
                else if (c == '\\')
                    sb.Append("\\\\");
                else
                    sb.Append(c);
            }
            sb.Append('"');
        }

        public void CharLiteral(char c)
        {
            sb.Append('\'');
            // Both quote kinds are escaped here, so the same char can be written in either string
            // or char context.
            if (c == '"')
                sb.Append("\\\"");
            else if (c == '\'')
                sb.Append("\\'");
            else if (c == '\\')
                sb.Append("\\\\");
            else
                sb.Append(c);
            sb.Append('\'');
        }

        public void BoolLiteral(bool b)
        {
            sb.Append(b ? "true" : "false");
        }

        public void IntLiteral(int i)
        {
            sb.Append(i);
        }

        public void UnsignedLiteralHex(uint u)
        {
            // Upper-case hex with no padding, e.g. 255 gives 0xFF.
            sb.AppendFormat("0x{0:X}", u);
        }

        public void DoubleLiteral(double d)
        {
            // Rounds to one decimal place and uses the current culture's separator, e.g. 2.35 may
            // give 2.4 or 2,4.
            sb.AppendFormat("{0:0.0}", d);
        }

        public void FloatLiteral(double d)
        {
            // Same rounding as DoubleLiteral plus an f suffix, e.g. 1.25 gives 1.3f.
            sb.AppendFormat("{0:0.0}f", d);
        }

        public void EnumLiteral(string type, string value)
        {
            sb.Append(type);
            sb.Append('.');
            sb.Append(value);
        }
    }
}
