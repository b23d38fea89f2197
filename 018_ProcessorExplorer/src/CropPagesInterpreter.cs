/*
 * Replays one recorded Crop Pages step, either as generated source code or as a direct CropPages
 * call on a PDF processor handle. Both methods read the from page, the to page, the left value and
 * one unit index, then the right, top and bottom values. This matches ProcCropPages.WriteToStream,
 * and the single unit applies to all four edges. Negative page numbers stand for the last page,
 * resolved through a pageCount variable in generated code or through GetPageCount at run time.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ProcessorExplorer
{
    class CropPagesInterpreter : IProgramInterpreter
    {
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            // Read user entered input from the stream
            int ipag1 = stream.ReadInt();
            int ipag2 = stream.ReadInt();

            double left = stream.ReadDouble();
            // The unit index sits right after the left value; right, top and bottom carry no unit
            // of their own.
            int leftUnit = stream.ReadInt();

            double right = stream.ReadDouble();

            double top = stream.ReadDouble();
            double bottom = stream.ReadDouble();

            // Either bound being negative needs pageCount, and the shared flag keeps its
            // declaration to one per program.
            if (ipag1 < 0 || ipag2 < 0)
            {
                if (!pageCountKnown)
                {
                    code.DeclareAndAssign("int", "pageCount");
                    code.Call("handle", "GetPageCount");
                    code.End();

                    pageCountKnown = true;
                }
            }
            
            code.Call("handle", "CropPages");
            if (ipag1 < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(ipag1);
            if (ipag2 < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(ipag2);
            // Generated code keeps the values in the user's unit and passes the unit to
            // ArgDimension; the edges go out as left, top, right, bottom, not in the order they
            // were read.
            code.ArgDimension(left, leftUnit);
            code.ArgDimension(top, leftUnit);
            code.ArgDimension(right, leftUnit);
            code.ArgDimension(bottom, leftUnit);
            code.End();

            return code.ToString();
        }

        /// <summary>
        /// Must read the fields in exactly the order GenerateCode does.
        /// </summary>
        public void Run(FuncReadStream stream, TORMENEX.easyPDF.PDFProcessor.PDFProcessorHandle handle)
        {
            // Read user entered input from the stream
            int ipag1 = stream.ReadInt();
            int ipag2 = stream.ReadInt();

            double left = stream.ReadDouble();
            int leftUnit = stream.ReadInt();

            double right = stream.ReadDouble();

            double top = stream.ReadDouble();
            double bottom = stream.ReadDouble();

            if (ipag1 < 0)
                ipag1 = handle.GetPageCount() - 1;
            if (ipag2 < 0)
                ipag2 = handle.GetPageCount() - 1;

            // Unit 1 is inches at 72 points each, so 8.5 by 11 becomes 612 by 792 points; an index
            // other than 1 or 2 leaves the values as entered.
            if (leftUnit == 1) // if unit is inches, convert to points
            {
                left *= 72.0;
                top *= 72.0;
                right *= 72.0;
                bottom *= 72.0;
            }
            else
            if (leftUnit == 2) // if unit is mm, convert to points
            {
                // 72 / 25.4 points per millimetre, so 10 mm gives about 28.35 points.
                left *= 2.834645669291339;
                top *= 2.834645669291339;
                right *= 2.834645669291339;
                bottom *= 2.834645669291339;
            }

            // Edges are passed as left, top, right, bottom.
            handle.CropPages(ipag1, ipag2,
                left, top, right, bottom);
        }
    }
}
