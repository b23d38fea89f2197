/*
 * Serializes parameters into one comma-separated string and reads them back in the same order.
 * FuncWriteStream appends ints, bools as 1 or 0, invariant-culture doubles and strings, swapping
 * any comma inside a string for the WhiteSpace character. FuncReadStream splits on commas and
 * turns that character back into commas. The fields carry no type tags, so the reads must follow
 * the same sequence of types as the writes. For example, WriteInt(3), WriteBool(true),
 * WriteString("a,b") gives 3, 1, then a, WhiteSpace, b, which reads back as 3, true and "a,b".
 */
using System.Text;
using System;
using System.Globalization;
using System.Windows.Controls;

namespace PrinterExplorer
{
    /// <summary>
    /// 用逗号分隔的参数流，写入
    /// </summary>
    public class FuncWriteStream
    {
        StringBuilder sb;
        /// <summary>
        /// True until the first value is written, so only later values are preceded by a comma.
        /// </summary>
        bool blank;

        public FuncWriteStream()
        {
            sb = new StringBuilder();
            blank = true;
        }

        public void WriteInt(int v)
        {
            if (!blank)
            {
                sb.Append(',');
            }
            blank = false;
            sb.Append(v);
        }

        public void WriteBool(bool v)
        {
            if (!blank)
            {
                sb.Append(',');
            }
            blank = false;
            // Bools go out as 1 or 0, which ReadBool parses as an int.
            sb.Append(v ? 1 : 0);
        }

        public void WriteDouble(double v)
        {
            if (!blank)
            {
                sb.Append(',');
            }
            blank = false;
            // Appended with the invariant culture, so the decimal mark is always '.' and never splits
            // one double into two fields; ReadDouble also parses with the invariant culture.
            sb.Append(v.ToString(CultureInfo.InvariantCulture));
        }

        public void WriteString(string v)
        {
            if (!blank)
            {
                sb.Append(',');
            }
            blank = false;
            foreach (char c in v)
            {
                // inside a string, we change the ',' to a whitespace charraters
                // otherwise it will be confused with a seprator char
                if (c == ',')
                {
                    // use a charactor that indicates no difference when printing
                    sb.Append(FuncWriteStream.WhiteSpace);
                }
                else
                {
                    sb.Append(c);
                }
            }
        }
        public override string ToString()
        {
            return sb.ToString();
        }

        /// <summary>
        /// Shared with FuncReadStream, which turns each occurrence back into a comma.
        /// </summary>
        internal const char WhiteSpace = '\uFEFF';
    }


    /// <summary>
    /// 读取一个用逗号分隔的参数流
    /// </summary>
    public class FuncReadStream
    {
        public FuncReadStream(string buff)
        {
            // An empty buffer still splits into one empty field, so Eof is false until that field
            // is read.
            paramStrs = buff.Split(',');
            paraIndex = 0;
        }

        public bool Eof
        {
            get
            {
                return paraIndex == paramStrs.Length;
            }
        }

        public int ReadInt()
        {
            Validate();
            int v = int.Parse(paramStrs[paraIndex]);
            paraIndex++;
            return v;
        }

        public bool ReadBool()
        {
            Validate();
            // Any nonzero integer reads as true.
            int v = (int.Parse(paramStrs[paraIndex]) == 0) ? 0 : 1;
            paraIndex++;
            return v != 0;
        }

        public double ReadDouble()
        {
            Validate();
            double v = double.Parse(paramStrs[paraIndex], CultureInfo.InvariantCulture);
            paraIndex++;
            return v;
        }

        public string ReadString()
        {
            Validate();
            string t = paramStrs[paraIndex];

            StringBuilder sb = new StringBuilder(t.Length);

            foreach (char c in t)
            {
                if (c == FuncWriteStream.WhiteSpace)
                {
                    // restore the separator char that was replaced when writing
                    sb.Append(',');
                }
                else
                {
                    sb.Append(c);
                }
            }
            paraIndex++;
            return sb.ToString();
        }


        /// <summary>
        /// Rewinds so the same fields can be read again from the first one.
        /// </summary>
        public void SeekToFront()
        {
            paraIndex = 0;
        }



        /// <summary>
        /// Throws once every field has been consumed, before any index past the end of the array is
        /// used.
        /// </summary>
        void Validate()
        {
            if (paraIndex >= paramStrs.Length)
            {
                throw new Exception("End of stream");
            }
        }

        string[] paramStrs;
        int paraIndex;


    }
}
