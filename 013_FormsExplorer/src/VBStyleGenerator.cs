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
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                // A quote inside a VB string is written twice. VB strings have no escapes, so CR,
                // LF and tab are joined in as constants: "a" & vbCrLf & "b"; any other control
                // character and the line and paragraph separators, as ChrW(&H2028).
                if (c == '"')
                    sb.Append("\"\"");
                else if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n')
                {
                    sb.Append("\" & vbCrLf & \"");
                    i++;
                }
                else if (c == '\r')
                    sb.Append("\" & vbCr & \"");
                else if (c == '\n')
                    sb.Append("\" & vbLf & \"");
                else if (c == '\t')
                    sb.Append("\" & vbTab & \"");
                else if (char.IsControl(c) || c == '\u2028' || c == '\u2029')
                    sb.AppendFormat("\" & ChrW(&H{0:X}) & \"", (int)c);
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
            // As CStyleGenerator: round-trip, invariant culture, always with a decimal point.
            sb.Append(CStyleGenerator.RealText(d));
        }

        public void FloatLiteral(double d)
        {
            sb.Append(CStyleGenerator.RealText(d));
            sb.Append('F');
        }

        public void EnumLiteral(string type, string value)
        {
            sb.Append(type);
            sb.Append('.');
            sb.Append(value);
        }
    }
}
