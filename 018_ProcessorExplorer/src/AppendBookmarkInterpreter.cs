/*
 * Turns one recorded Append Bookmark step into either generated source code or a live call on a
 * PDF processor handle. GenerateCode and Run both read caption, depth, page, zoom index and
 * expanded flag from the stream, in the order that ProcAppendBookmark.WriteToStream stores them,
 * so the three must change together. A negative page stands for the last page. GenerateCode emits
 * the pageCount declaration only once per program through the shared pageCountKnown flag, while
 * Run asks the handle directly.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace ProcessorExplorer
{
    class AppendBookmarkInterpreter : IProgramInterpreter
    {
        /// <summary>
        /// Accepts any stream and leaves the ref flag unchanged.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent)
        {
            return true;
        }

        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown)
        {
            string caption = stream.ReadString();
            int depth = stream.ReadInt();
            int page = stream.ReadInt();
            int zoomIndex = stream.ReadInt();
            bool checkExpanded = stream.ReadBool();

            // pageCountKnown is carried from step to step, so the declaration is emitted at most
            // once however many steps refer to the last page.
            if (page < 0 && !pageCountKnown)
            {
                code.DeclareAndAssign("int", "pageCount");
                code.Call("handle", "GetPageCount");
                code.End();
                pageCountKnown = true;
            }

            // Positions must match the zoom combo box items and the prcZoomType array in Run; an
            // index outside 0 to 4 throws when the array is indexed.
            string[] zoomId = {
                "PRC_ZOOMTYPE_ACTUAL_SIZE",
                "PRC_ZOOMTYPE_FIT_PAGE",
                "PRC_ZOOMTYPE_FIT_HEIGHT",
                "PRC_ZOOMTYPE_FIT_WIDTH",
                "PRC_ZOOMTYPE_INHERIT_ZOOM"
            };

            code.Call("handle", "AppendBookmark");
            code.ArgString(caption);
            code.ArgInt(depth);


            if (page < 0)
                code.ArgVariable("pageCount - 1");
            else
                code.ArgInt(page);


            code.ArgEnum("prcZoomType", zoomId[zoomIndex]);
            code.ArgBool(checkExpanded);
            code.End();

            return code.ToString();
        }

        /// <summary>
        /// Reads the same five fields in the same order as GenerateCode, then performs the call
        /// instead of describing it.
        /// </summary>
        public void Run(FuncReadStream stream, TORMENEX.easyPDF.PDFProcessor.PDFProcessorHandle handle)
        {
            string caption = stream.ReadString();
            int depth = stream.ReadInt();
            int page = stream.ReadInt();
            int zoomIndex = stream.ReadInt();
            bool checkExpanded = stream.ReadBool();

            // With a 10-page document, a page of -1 becomes 9, one less than the count.
            if (page < 0)
                page = handle.GetPageCount() - 1;

            TORMENEX.easyPDF.PDFProcessor.prcZoomType [] zoomType = {
                TORMENEX.easyPDF.PDFProcessor.prcZoomType.PRC_ZOOMTYPE_ACTUAL_SIZE,
                TORMENEX.easyPDF.PDFProcessor.prcZoomType.PRC_ZOOMTYPE_FIT_PAGE,
                TORMENEX.easyPDF.PDFProcessor.prcZoomType.PRC_ZOOMTYPE_FIT_HEIGHT,
                TORMENEX.easyPDF.PDFProcessor.prcZoomType.PRC_ZOOMTYPE_FIT_WIDTH,
                TORMENEX.easyPDF.PDFProcessor.prcZoomType.PRC_ZOOMTYPE_INHERIT_ZOOM
            };

            handle.AppendBookmark(caption, depth, page, zoomType[zoomIndex], checkExpanded);
        }
    }
}
