/*
 * Wraps one PDF document opened in the helper and exposes its editing operations as remote calls.
 * Every member borrows the owning PDFProcessor's pipe session and sends interface id 1 with its
 * own member id, from 1 to 26. Operations that act on a page range share the Pages step, which
 * writes the header and both page numbers. Each member then appends its own arguments in a fixed
 * order and runs ExecuteRemote, which throws PDFProcessorException when the helper returns a
 * non-zero result. Dispose ends the whole helper session, not just this document.
 */
using System;

namespace TORMENEX.easyPDF.PDFProcessor
{
    /// <summary>
    /// A PDF opened by <see cref="PDFProcessor.OpenFile"/>. Page numbers are zero-based; positions are
    /// in points unless a member says otherwise. Close, CloseEncrypt or CloseDecrypt write the output.
    /// </summary>
    public sealed class PDFProcessorHandle : IDisposable
    {
        /// <summary>
        /// The owning processor; set to null by Dispose, after which every member throws
        /// ObjectDisposedException through c.
        /// </summary>
        PDFProcessor m_processor;

        internal PDFProcessorHandle(PDFProcessor processor)
        {
            m_processor = processor;
        }

        /// <summary>
        /// Ends the helper session; an unclosed document is dropped.
        /// </summary>
        public void Dispose()
        {
            // Release acts on the processor, so the session it shares with any other handle opened
            // from it ends too. A later call through the processor starts a new helper that does
            // not have this document open.
            if (m_processor != null)
            {
                m_processor.Release();
                m_processor = null;
            }
        }

        /// <summary>
        /// Reaching the pipe through the processor's c property starts a new helper if the session
        /// was released.
        /// </summary>
        IPC c
        {
            get
            {
                if (m_processor == null)
                    throw new ObjectDisposedException("PDFProcessorHandle");
                return m_processor.c;
            }
        }

        /// <summary>
        /// Writes the header and the range but does not execute, so every caller must append its
        /// own arguments and call ExecuteRemote.
        /// </summary>
        void Pages(int ifaceMethod, int pageFrom, int pageTo)
        {
            c.CallMethod(1, ifaceMethod);
            c.Send(pageFrom);
            c.Send(pageTo);
        }

        /// <summary>
        /// The page count is the first value after the result code.
        /// </summary>
        public int GetPageCount()
        {
            c.CallMethod(1, 1);
            c.ExecuteRemote();
            int result;
            c.Receive(out result);
            return result;
        }

        /// <summary>
        /// The rotation enum goes out as its int value.
        /// </summary>
        public void RotatePages(int pageFrom, int pageTo, prcPageRotation rotation)
        {
            Pages(2, pageFrom, pageTo);
            c.Send((int)rotation);
            c.ExecuteRemote();
        }

        /// <summary>
        /// The four edges go out as doubles in the order left, top, right, bottom.
        /// </summary>
        public void CropPages(int pageFrom, int pageTo, double left, double top, double right, double bottom)
        {
            Pages(3, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(right); c.Send(bottom);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Uses the same arguments as SetDocumentInfoXMP; only the member id differs, 4 here and 5
        /// there.
        /// </summary>
        public void SetDocumentInfo(string title, string author, string subject, string keywords, string creator)
        {
            DocumentInfo(4, title, author, subject, keywords, creator);
        }

        public void SetDocumentInfoXMP(string title, string author, string subject, string keywords, string creator)
        {
            DocumentInfo(5, title, author, subject, keywords, creator);
        }

        void DocumentInfo(int method, string title, string author, string subject, string keywords, string creator)
        {
            c.CallMethod(1, method);
            c.Send(title); c.Send(author); c.Send(subject); c.Send(keywords); c.Send(creator);
            c.ExecuteRemote();
        }

        /// <summary>
        /// The caption goes first, then depth, page, zoom type as an int, and the expanded flag as
        /// one byte.
        /// </summary>
        public void AppendBookmark(string caption, int depth, int page, prcZoomType zoomType, bool expanded)
        {
            c.CallMethod(1, 6);
            c.Send(caption); c.Send(depth); c.Send(page); c.Send((int)zoomType); c.Send(expanded);
            c.ExecuteRemote();
        }

        public void DeleteAllBookmarks()
        {
            c.CallMethod(1, 7);
            c.ExecuteRemote();
        }

        public void AttachFile(string fileName, string description)
        {
            c.CallMethod(1, 8);
            c.Send(fileName); c.Send(description);
            c.ExecuteRemote();
        }

        public void RemoveAttachedFiles()
        {
            c.CallMethod(1, 9);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Offsets are in inches.
        /// </summary>
        public void AddWatermark(prcWmarkHPosition hPosition, prcWmarkVPosition vPosition, prcWmarkZOrder zOrder,
            prcWmarkAlignment alignment, double hOffset, double vOffset, bool firstPageOnly, string fontName,
            double fontSize, prcFontEmbedding embedding, double angle, uint color, double opacity, bool outline, string text)
        {
            // Same member as AddWatermarkOnLayer, with visible on screen, printed and exported all
            // set to true and an empty layer name.
            AddWatermarkOnLayer(hPosition, vPosition, zOrder, alignment, hOffset, vOffset, firstPageOnly, fontName,
                fontSize, embedding, angle, color, opacity, outline, text, true, true, true, "");
        }

        /// <summary>
        /// Offsets are in inches.
        /// </summary>
        public void AddWatermarkOnLayer(prcWmarkHPosition hPosition, prcWmarkVPosition vPosition, prcWmarkZOrder zOrder,
            prcWmarkAlignment alignment, double hOffset, double vOffset, bool firstPageOnly, string fontName,
            double fontSize, prcFontEmbedding embedding, double angle, uint color, double opacity, bool outline, string text,
            bool showOnScreen, bool printOnPaper, bool exportToPdf, string layerName)
        {
            // Nineteen values follow the header; the enums go out as ints, the color as a uint and
            // the flags as single bytes.
            c.CallMethod(1, 10);
            c.Send((int)hPosition); c.Send((int)vPosition); c.Send((int)zOrder); c.Send((int)alignment);
            c.Send(hOffset); c.Send(vOffset); c.Send(firstPageOnly); c.Send(fontName); c.Send(fontSize);
            c.Send((int)embedding); c.Send(angle); c.Send(color); c.Send(opacity); c.Send(outline); c.Send(text);
            c.Send(showOnScreen); c.Send(printOnPaper); c.Send(exportToPdf); c.Send(layerName);
            c.ExecuteRemote();
        }

        /// <summary>
        /// AddStamp and AddStamp2 differ only in member id and in how pages are chosen: a
        /// first-page-only flag here, a page range there.
        /// </summary>
        public void AddStamp(string imageFileName, bool firstPageOnly, prcStampHPosition hPosition, prcStampVPosition vPosition,
            prcStampZOrder zOrder, double hOffset, double vOffset, uint transparentColor, double zoom)
        {
            c.CallMethod(1, 11);
            c.Send(imageFileName); c.Send(firstPageOnly);
            Stamp(hPosition, vPosition, zOrder, hOffset, vOffset, transparentColor, zoom);
        }

        public void AddStamp2(string imageFileName, int pageFrom, int pageTo, prcStampHPosition hPosition, prcStampVPosition vPosition,
            prcStampZOrder zOrder, double hOffset, double vOffset, uint transparentColor, double zoom)
        {
            c.CallMethod(1, 12);
            c.Send(imageFileName); c.Send(pageFrom); c.Send(pageTo);
            Stamp(hPosition, vPosition, zOrder, hOffset, vOffset, transparentColor, zoom);
        }

        /// <summary>
        /// The shared tail for both stamp members; it also runs ExecuteRemote, so callers must not
        /// call it again.
        /// </summary>
        void Stamp(prcStampHPosition hPosition, prcStampVPosition vPosition, prcStampZOrder zOrder,
            double hOffset, double vOffset, uint transparentColor, double zoom)
        {
            c.Send((int)hPosition); c.Send((int)vPosition); c.Send((int)zOrder);
            c.Send(hOffset); c.Send(vOffset); c.Send(transparentColor); c.Send(zoom);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Position is in inches.
        /// </summary>
        public void AddTrueTypePDFText(int pageFrom, int pageTo, double x, double y, string text, string fontName,
            double fontSize, prcFontEmbedding embedding, uint color)
        {
            // Uses the same Pages prefix as the annotation members; only x and y are given in
            // inches.
            Pages(13, pageFrom, pageTo);
            c.Send(x); c.Send(y); c.Send(text); c.Send(fontName); c.Send(fontSize); c.Send((int)embedding); c.Send(color);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Member ids 14 to 21 all start with Pages, then send coordinates, then their own text,
        /// enum and color fields.
        /// </summary>
        public void AddFreeText(int pageFrom, int pageTo, double left, double top, string text, string author,
            string subject, double fontSize, prcDefaultFont font, uint color)
        {
            Pages(14, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(text); c.Send(author); c.Send(subject);
            c.Send(fontSize); c.Send((int)font); c.Send(color);
            c.ExecuteRemote();
        }

        public void AddNote(int pageFrom, int pageTo, double left, double top, string text, string author,
            string subject, prcNoteIcon icon, uint color, bool initiallyOpened)
        {
            Pages(15, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(text); c.Send(author); c.Send(subject);
            c.Send((int)icon); c.Send(color); c.Send(initiallyOpened);
            c.ExecuteRemote();
        }

        public void AddHyperlink(int pageFrom, int pageTo, double left, double top, double right, double bottom,
            string url, prcAnnotBorderStyle borderStyle, uint color)
        {
            Pages(16, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(right); c.Send(bottom);
            c.Send(url); c.Send((int)borderStyle); c.Send(color);
            c.ExecuteRemote();
        }

        public void AddInternalLink(int pageFrom, int pageTo, double left, double top, double right, double bottom,
            int destPage, prcDestinationType destType, double destLeft, double destTop, prcAnnotBorderStyle borderStyle, uint color)
        {
            Pages(17, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(right); c.Send(bottom);
            c.Send(destPage); c.Send((int)destType); c.Send(destLeft); c.Send(destTop); c.Send((int)borderStyle); c.Send(color);
            c.ExecuteRemote();
        }

        public void AddAttachment(int pageFrom, int pageTo, double left, double top, string fileName, string author,
            string subject, string description, prcAttachIcon icon, uint color)
        {
            Pages(18, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(fileName); c.Send(author); c.Send(subject); c.Send(description);
            c.Send((int)icon); c.Send(color);
            c.ExecuteRemote();
        }

        public void AddRubberStamp(int pageFrom, int pageTo, double left, double top, double right, double bottom,
            string text, string author, string subject, prcStampIcon icon, uint color)
        {
            Pages(19, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(right); c.Send(bottom);
            c.Send(text); c.Send(author); c.Send(subject); c.Send((int)icon); c.Send(color);
            c.ExecuteRemote();
        }

        public void AddSquareCircle(int pageFrom, int pageTo, double left, double top, double right, double bottom,
            double lineWidth, string text, string author, string subject, bool square, uint fillColor, uint lineColor, double opacity)
        {
            Pages(20, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(right); c.Send(bottom); c.Send(lineWidth);
            c.Send(text); c.Send(author); c.Send(subject); c.Send(square); c.Send(fillColor); c.Send(lineColor); c.Send(opacity);
            c.ExecuteRemote();
        }

        public void AddHighlight(int pageFrom, int pageTo, double left, double top, double right, double bottom,
            string text, string author, string subject, uint color)
        {
            Pages(21, pageFrom, pageTo);
            c.Send(left); c.Send(top); c.Send(right); c.Send(bottom);
            c.Send(text); c.Send(author); c.Send(subject); c.Send(color);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Stamps one page of another PDF on a page; position in points, size in percent.
        /// </summary>
        public void StampPDFonPDF(string stampFileName, string password, int stampPage, int destPage,
            double left, double top, double percentage, bool whiteFill)
        {
            // Takes a single destination page rather than a range, so it writes its own header
            // instead of using Pages.
            c.CallMethod(1, 22);
            c.Send(stampFileName); c.Send(password); c.Send(stampPage); c.Send(destPage);
            c.Send(left); c.Send(top); c.Send(percentage); c.Send(whiteFill);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Write-only; it is sent as a SetProperty request with one byte for the flag.
        /// </summary>
        public bool OptimizeBeforeClose
        {
            set
            {
                c.SetProperty(1, 23);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Close, CloseEncrypt and CloseDecrypt (ids 24, 25 and 26) write the output file named in
        /// OpenFile. The helper session stays open until Dispose.
        /// </summary>
        public void Close()
        {
            c.CallMethod(1, 24);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Both passwords are sent as strings first, then the encryption level and the four
        /// permission enums as ints.
        /// </summary>
        public void CloseEncrypt(string openPassword, string ownerPassword, prcSecEncryption encryption,
            prcSecAnnotationPerm annotationPerm, prcSecExtractionPerm extractionPerm,
            prcSecModificationPerm modificationPerm, prcSecPrintingPerm printingPerm)
        {
            c.CallMethod(1, 25);
            c.Send(openPassword); c.Send(ownerPassword); c.Send((int)encryption); c.Send((int)annotationPerm);
            c.Send((int)extractionPerm); c.Send((int)modificationPerm); c.Send((int)printingPerm);
            c.ExecuteRemote();
        }

        public void CloseDecrypt()
        {
            c.CallMethod(1, 26);
            c.ExecuteRemote();
        }
    }
}
