using System.Globalization;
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
                // Quote, backslash, CR, LF and tab are escaped, so a multi-line value stays one
                // literal; any other control character and the line and paragraph separators,
                // which C# reads as line ends, are written as \uXXXX.
                if (c == '"')
                    sb.Append("\\\"");
                else if (c == '\\')
                    sb.Append("\\\\");
                else if (c == '\r')
                    sb.Append("\\r");
                else if (c == '\n')
                    sb.Append("\\n");
                else if (c == '\t')
                    sb.Append("\\t");
                else if (char.IsControl(c) || c == '\u2028' || c == '\u2029')
                    sb.AppendFormat("\\u{0:X4}", (int)c);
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
            // The shortest text that reads back as the same value, with a decimal point whatever
            // the culture, e.g. 1.25 gives 1.25 and 2 gives 2.0.
            sb.Append(RealText(d));
        }

        public void FloatLiteral(double d)
        {
            // As DoubleLiteral plus an f suffix, e.g. 1.25 gives 1.25f.
            sb.Append(RealText(d));
            sb.Append('f');
        }

        /// <summary>
        /// The value in the invariant culture, round-trip, with ".0" added where it would
        /// otherwise read as an integer (before the exponent, if any).
        /// </summary>
        public static string RealText(double d)
        {
            string text = d.ToString("R", CultureInfo.InvariantCulture);
            if (text.IndexOf('.') < 0)
            {
                int exponent = text.IndexOf('E');
                text = exponent < 0 ? text + ".0" : text.Insert(exponent, ".0");
            }
            return text;
        }

        public void EnumLiteral(string type, string value)
        {
            sb.Append(type);
            sb.Append('.');
            sb.Append(value);
        }
    }
}
