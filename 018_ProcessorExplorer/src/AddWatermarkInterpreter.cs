/*
 * Turns one stored watermark command into either generated source text or a live call on a
 * PDFProcessorHandle. GenerateCode and Run read the same fields in the same order that
 * ProcAddWatermark.WriteToStream writes them, so any change to that layout has to be made in all
 * three places. Both choose between AddWatermark and its OnLayer form from the three visibility
 * flags. Both map stored indices onto positional enum tables and pass the arguments in one fixed
 * order.
 */
using System;
using TORMENEX.easyPDF.PDFProcessor;

namespace ProcessorExplorer {
    class AddWatermarkInterpreter : IProgramInterpreter {

        /// <summary>
        /// Accepts every stream and leaves hardcodedFilenamesPresent untouched.
        /// </summary>
        public bool Validate(FuncReadStream stream, ref bool hardcodedFilenamesPresent) {
            return true;
        }

        /// <summary>
        /// Emits a call on "handle" whose argument order mirrors the library call in Run, then
        /// returns code.ToString(); pageCountKnown is left unchanged.
        /// </summary>
        public string GenerateCode(FuncReadStream stream, ICodeGenerator code, ref bool pageCountKnown) {
	
            // watermark command
		
            String text = stream.ReadString();

            int range = stream.ReadInt();

            int hpos = stream.ReadInt();
            int vpos = stream.ReadInt();
            int zorder = stream.ReadInt();
            int alignment = stream.ReadInt();

            double hOffset = stream.ReadDouble();
            int hUnit = stream.ReadInt();

            double vOffset = stream.ReadDouble();
            // Only one unit index is stored, so the vertical offset reuses the horizontal one.
            int vUnit = hUnit;

            String font = stream.ReadString();
            double fontSize = stream.ReadDouble();

            int embed = stream.ReadInt();
            double angle = stream.ReadDouble();

            bool outline = stream.ReadBool();
            UInt32 color = (UInt32)stream.ReadInt();

            double opacity = stream.ReadDouble();

            bool showOnScreen = stream.ReadBool();
            bool printOnPaper = stream.ReadBool();
            bool exportToPdf = stream.ReadBool();

            // The short form is used only when all three flags are true; for example printOnPaper
            // false on its own switches to the OnLayer call, which also takes the flags and a
            // layer name.
            bool useExtendedForm = !showOnScreen || !printOnPaper || !exportToPdf;

            if (useExtendedForm) {
                code.Call("handle", "AddWatermarkOnLayer");
            }
            else {
                code.Call("handle", "AddWatermark");
            }

            // Each table maps a stored combo index to an enum name by position, so index 1 in s1
            // yields PRC_WMARK_HPOS_CENTER; an index outside a table, such as -1, throws
            // IndexOutOfRangeException.
            string[] s1 = new string[3] { "PRC_WMARK_HPOS_LEFT", "PRC_WMARK_HPOS_CENTER", "PRC_WMARK_HPOS_RIGHT" };
            string[] s2 = new string[3] { "PRC_WMARK_VPOS_TOP", "PRC_WMARK_VPOS_CENTER", "PRC_WMARK_VPOS_BOTTOM" };
            string[] s3 = new string[2] { "PRC_WMARK_ZORDER_TOP", "PRC_WMARK_ZORDER_BOTTOM" };
            string[] s4 = new string[3] { "PRC_WMARK_ALIGN_LEFT", "PRC_WMARK_ALIGN_CENTER", "PRC_WMARK_ALIGN_RIGHT" };

            code.ArgEnum("prcWmarkHPosition", s1[hpos]);
            code.ArgEnum("prcWmarkVPosition", s2[vpos]);
            code.ArgEnum("prcWmarkZOrder", s3[zorder]);
            code.ArgEnum("prcWmarkAlignment", s4[alignment]);
            // The stored offset goes out divided by 72 alongside the unit index, so a stored 36 is
            // passed as 0.5.
            code.ArgDimension(hOffset / 72.0, hUnit);
            code.ArgDimension(vOffset / 72.0, vUnit);
            // A stored 1 (all pages) passes false. Any other value passes true, which matches range ==
            // 2 in Run.
            if (range == 1) {
                code.ArgBool(false);
            }  
            else {
                code.ArgBool(true);
            }
            // From here the arguments follow the same order as the library call in Run (font,
            // size, embedding, angle, color, opacity, outline, text), so reordering either side
            // breaks the match.
            code.ArgString(font);
            code.ArgDouble(fontSize);

            string[] s5 = new string[3] { "PRC_FONT_EMBED_NONE", "PRC_FONT_EMBED_SUBSET", "PRC_FONT_EMBED_FULLSET" };

            code.ArgEnum("prcFontEmbedding", s5[embed]);
            code.ArgDouble(angle);
            code.ArgColor(color);
            code.ArgDouble(opacity);
            code.ArgBool(outline);
            code.ArgString(text);

            if (useExtendedForm) {
                code.ArgBool(showOnScreen);
                code.ArgBool(printOnPaper);
                code.ArgBool(exportToPdf);
                code.ArgString(""); // target PDF layer not used for this kind of watermark = no PDF layers needed at all
            }

            code.End();

            return code.ToString();
        }

        /// <summary>
        /// Replays the command directly on handle, converting the offsets first; it reads the
        /// stream exactly as GenerateCode does.
        /// </summary>
        public void Run(FuncReadStream stream, PDFProcessorHandle handle) {
	
            // watermark command

            String text = stream.ReadString();

            int range = stream.ReadInt();

            int hpos = stream.ReadInt();
            int vpos = stream.ReadInt();
            int zorder = stream.ReadInt();
            int alignment = stream.ReadInt();

            double hOffset = stream.ReadDouble();
            int hUnit = stream.ReadInt();

            double vOffset = stream.ReadDouble();
            int vUnit = hUnit;

            String font = stream.ReadString();
            double fontSize = stream.ReadDouble();

            int embed = stream.ReadInt();
            double angle = stream.ReadDouble();

            bool outline = stream.ReadBool();
            UInt32 color = (UInt32)stream.ReadInt();

            double opacity = stream.ReadDouble();

            bool showOnScreen = stream.ReadBool();
            bool printOnPaper = stream.ReadBool();
            bool exportToPdf = stream.ReadBool();

            bool useExtendedForm = !showOnScreen || !printOnPaper || !exportToPdf;

            // Unit 1 multiplies the offset by 72 and unit 2 by 2.834645669291339, while any other
            // unit, such as 0, leaves it as stored. After the later division by 72, a stored 1 is
            // passed as 1.0 with unit 1, about 0.0394 with unit 2 and about 0.0139 with unit 0.
            if (hUnit == 1)
                hOffset *= 72.0;
            else if (hUnit == 2)
                hOffset *= 2.834645669291339;
            if (vUnit == 1)
                vOffset *= 72.0;
            else if (vUnit == 2)
                vOffset *= 2.834645669291339;

            prcWmarkHPosition[] e1 = new prcWmarkHPosition[3] { prcWmarkHPosition.PRC_WMARK_HPOS_LEFT, prcWmarkHPosition.PRC_WMARK_HPOS_CENTER, prcWmarkHPosition.PRC_WMARK_HPOS_RIGHT };
            prcWmarkVPosition[] e2 = new prcWmarkVPosition[3] { prcWmarkVPosition.PRC_WMARK_VPOS_TOP, prcWmarkVPosition.PRC_WMARK_VPOS_CENTER, prcWmarkVPosition.PRC_WMARK_VPOS_BOTTOM };
            prcWmarkZOrder[] e3 = new prcWmarkZOrder[2] { prcWmarkZOrder.PRC_WMARK_ZORDER_TOP, prcWmarkZOrder.PRC_WMARK_ZORDER_BOTTOM };
            prcWmarkAlignment[] e4 = new prcWmarkAlignment[3] { prcWmarkAlignment.PRC_WMARK_ALIGN_LEFT, prcWmarkAlignment.PRC_WMARK_ALIGN_CENTER, prcWmarkAlignment.PRC_WMARK_ALIGN_RIGHT };
            prcFontEmbedding[] e5 = new prcFontEmbedding[3] { prcFontEmbedding.PRC_FONT_EMBED_NONE, prcFontEmbedding.PRC_FONT_EMBED_SUBSET, prcFontEmbedding.PRC_FONT_EMBED_FULLSET };

            if (useExtendedForm) {
                // range == 2 is true only for a stored 2, which the form writes whenever its first
                // range button is not checked; the trailing empty string is the same layer
                // argument GenerateCode emits.
                handle.AddWatermarkOnLayer(e1[hpos], e2[vpos], e3[zorder], e4[alignment],
                    hOffset / 72.0, vOffset / 72.0, range == 2, font,
                    fontSize, e5[embed], angle, color, opacity, outline, text,
                    showOnScreen, printOnPaper, exportToPdf, "");
            } else {
                handle.AddWatermark(e1[hpos], e2[vpos], e3[zorder], e4[alignment],
                    hOffset / 72.0, vOffset / 72.0, range == 2, font,
                    fontSize, e5[embed], angle, color, opacity, outline, text);
            }
	
            
        }
    }
}
