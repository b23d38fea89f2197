// Stand-in for the engine's processor helper (bepproc.exe, loader byte 'R'), which can't be had
// here. Serves the calls of TORMENEX.easyPDF.PDFProcessor (PDFProcessor/src) on the real PDF with
// PDFsharp: interface 0 is the processor (1 LicenseKey, 2 IsEncrypted, 3 OpenFile), interface 1 the
// opened document (member numbers as in PDFProcessorHandle.cs). Page numbers are zero-based;
// positions are points from the page's top left unless the client says inches.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Text;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Annotations;
using PdfSharp.Pdf.IO;

namespace EngineStandIn
{
    internal static partial class Program
    {
        static partial void AddProcessorKinds(List<Kind> kinds)
        {
            kinds.Add(new Kind { LoaderByte = 'R', ExeName = "bepproc.exe", Serve = pipe => new ProcessorSession().Serve(pipe) });
        }
    }

    internal sealed class ProcessorSession
    {
        const uint FuncReturn = 0x000FADED;
        const int INTERNAL = unchecked((int)0x80050000), INVALID_PARAM = unchecked((int)0x80050001),
            INVALID_PDF = unchecked((int)0x80050002), INFILE_OPEN_FAILED = unchecked((int)0x80050004),
            OUTFILE_OPEN_FAILED = unchecked((int)0x80050005), INVALID_PASSWORD = unchecked((int)0x80050007),
            OWNER_PASSWORD_REQUIRED = unchecked((int)0x80050008), LICENSE_INVALID = unchecked((int)0x8005000B);

        sealed class Failure : Exception { public int Code; public Failure(int code) { Code = code; } }

        PdfDocument doc;
        string output, password;
        bool inputEncrypted, optimize;

        public void Serve(NamedPipeServerStream pipe)
        {
            byte[] frame;
            while ((frame = Wire.ReadFrame(pipe)) != null)
            {
                WireReader r = new WireReader(frame);
                r.UInt32();   // call, get or set: the member number tells them apart here
                int iface = r.Int32(), member = r.Int32();
                WireWriter result = new WireWriter();
                int code = 0;
                try { Call(iface, member, r, result); }
                catch (Failure f) { code = f.Code; }
                catch (Exception e) { Console.Error.WriteLine("bepproc: " + e.Message); code = INTERNAL; }
                WireWriter reply = new WireWriter().UInt32(FuncReturn).Int32(code);
                if (code == 0) reply.Raw(result.ToArray());
                reply.SendOn(pipe);
            }
        }

        void Call(int iface, int member, WireReader r, WireWriter w)
        {
            if (iface == 0)
            {
                switch (member)
                {
                    case 1: throw new Failure(LICENSE_INVALID);   // no key is valid here
                    case 2: w.Bool(Encoding.ASCII.GetString(File.ReadAllBytes(Existing(r.String()))).Contains("/Encrypt")); return;
                    case 3: Open(r.String(), r.String(), r.String()); return;
                }
                throw new Failure(INVALID_PARAM);
            }
            if (doc == null) throw new Failure(INVALID_PARAM);
            switch (member)
            {
                case 1: w.Int32(doc.PageCount); return;
                case 2: { int from = r.Int32(), to = r.Int32(), rot = r.Int32() * 90; foreach (PdfPage p in Pages(from, to)) p.Rotate = (p.Rotate + rot) % 360; return; }
                case 3:
                    {
                        int from = r.Int32(), to = r.Int32();
                        double left = r.Double(), top = r.Double(), right = r.Double(), bottom = r.Double();
                        foreach (PdfPage p in Pages(from, to))
                        {
                            PdfRectangle m = p.MediaBox;
                            p.CropBox = new PdfRectangle(new XPoint(m.X1 + left, m.Y1 + bottom), new XPoint(m.X2 - right, m.Y2 - top));
                        }
                        return;
                    }
                case 4:
                case 5:
                    doc.Info.Title = r.String(); doc.Info.Author = r.String(); doc.Info.Subject = r.String();
                    doc.Info.Keywords = r.String(); doc.Info.Creator = r.String();
                    if (member == 5)
                    {
                        PdfDictionary xmp = new PdfDictionary(doc);
                        xmp.Elements.SetName("/Type", "/Metadata"); xmp.Elements.SetName("/Subtype", "/XML");
                        xmp.CreateStream(Encoding.UTF8.GetBytes("<?xpacket begin=\"\" id=\"W5M0MpCehiHzreSzNTczkc9d\"?><x:xmpmeta xmlns:x=\"adobe:ns:meta/\"><rdf:RDF xmlns:rdf=\"http://www.w3.org/1999/02/22-rdf-syntax-ns#\"><rdf:Description rdf:about=\"\" xmlns:dc=\"http://purl.org/dc/elements/1.1/\" xmlns:pdf=\"http://ns.adobe.com/pdf/1.3/\" xmlns:xmp=\"http://ns.adobe.com/xap/1.0/\">"
                            + "<dc:title><rdf:Alt><rdf:li xml:lang=\"x-default\">" + Xml(doc.Info.Title) + "</rdf:li></rdf:Alt></dc:title><dc:creator><rdf:Seq><rdf:li>" + Xml(doc.Info.Author) + "</rdf:li></rdf:Seq></dc:creator>"
                            + "<dc:description><rdf:Alt><rdf:li xml:lang=\"x-default\">" + Xml(doc.Info.Subject) + "</rdf:li></rdf:Alt></dc:description><pdf:Keywords>" + Xml(doc.Info.Keywords) + "</pdf:Keywords><xmp:CreatorTool>" + Xml(doc.Info.Creator) + "</xmp:CreatorTool>"
                            + "</rdf:Description></rdf:RDF></x:xmpmeta><?xpacket end=\"w\"?>"));
                        doc.Internals.AddObject(xmp);
                        doc.Internals.Catalog.Elements["/Metadata"] = xmp.Reference;
                    }
                    return;
                case 6:
                    {
                        string caption = r.String(); int depth = r.Int32(), page = r.Int32(), zoom = r.Int32(); bool expanded = r.Bool();
                        PdfPage target = Pages(page, page)[0];
                        PdfOutlineCollection level = doc.Outlines;
                        for (int i = 0; i < depth && level.Count > 0; i++) level = level[level.Count - 1].Outlines;
                        PdfOutline o = level.Add(caption, target, expanded);
                        o.PageDestinationType = new[] { PdfPageDestinationType.Xyz, PdfPageDestinationType.Fit, PdfPageDestinationType.FitV, PdfPageDestinationType.FitH, PdfPageDestinationType.Xyz }[zoom];
                        if (zoom == 0) o.Zoom = 1;
                        return;
                    }
                case 7: doc.Outlines.Clear(); return;
                case 8:
                    {
                        string file = Existing(r.String()), description = r.String();
                        doc.AddEmbeddedFile(Path.GetFileName(file), file);
                        PdfArray names = doc.Internals.Catalog.Elements.GetDictionary("/Names").Elements.GetDictionary("/EmbeddedFiles").Elements.GetArray("/Names");
                        ((PdfDictionary)Resolve(names.Elements[names.Elements.Count - 1])).Elements.SetString("/Desc", description);
                        return;
                    }
                case 9:
                    {
                        PdfDictionary names = doc.Internals.Catalog.Elements.GetDictionary("/Names");
                        PdfDictionary files = names == null ? null : names.Elements.GetDictionary("/EmbeddedFiles");
                        if (files != null) files.Elements.GetArray("/Names").Elements.Clear();
                        return;
                    }
                case 10: Watermark(r); return;
                case 11:
                case 12:
                    {
                        string image = Existing(r.String());
                        List<PdfPage> pages = member == 11 ? (r.Bool() ? Pages(0, 0) : Pages(0, doc.PageCount - 1)) : Pages(r.Int32(), r.Int32());
                        int h = r.Int32(), v = r.Int32(), z = r.Int32(); double hOff = r.Double(), vOff = r.Double(); r.UInt32(); double zoom = r.Double();
                        XImage img = XImage.FromFile(image);
                        foreach (PdfPage p in pages)
                            using (XGraphics g = Graphics(p, z == 1))
                            {
                                double wi = img.PointWidth * zoom / 100, he = img.PointHeight * zoom / 100;
                                g.DrawImage(img, Place(h, p.Width.Point, wi, hOff), Place(v, p.Height.Point, he, vOff), wi, he);
                            }
                        return;
                    }
                case 13:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double x = r.Double() * 72, y = r.Double() * 72; string text = r.String(), font = r.String(); double size = r.Double(); r.Int32(); uint color = r.UInt32();
                        foreach (PdfPage p in pages)
                            using (XGraphics g = Graphics(p, false))
                                g.DrawString(text, new XFont(font, size), new XSolidBrush(Color(color, 1)), x, y, XStringFormats.TopLeft);
                        return;
                    }
                case 14:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double left = r.Double(), top = r.Double(); string text = r.String(), author = r.String(), subject = r.String();
                        double size = r.Double(); int font = r.Int32(); uint color = r.UInt32();
                        string[] fonts = { "Courier", "Courier-Bold", "Courier-Oblique", "Courier-BoldOblique", "Helvetica", "Helvetica-Bold", "Helvetica-Oblique", "Helvetica-BoldOblique",
                            "Times-Roman", "Times-Bold", "Times-Italic", "Times-BoldItalic", "Symbol", "ZapfDingbats" };
                        foreach (PdfPage p in pages)
                            Annot(p, "FreeText", left, top, left + size * 0.6 * Math.Max(text.Length, 1), top + size * 1.5, text, author, subject, color)
                                .Elements.SetString("/DA", string.Format(System.Globalization.CultureInfo.InvariantCulture, "/{0} {1} Tf {2:0.###} {3:0.###} {4:0.###} rg",
                                    fonts[font], size, (color & 0xFF) / 255.0, ((color >> 8) & 0xFF) / 255.0, ((color >> 16) & 0xFF) / 255.0));
                        return;
                    }
                case 15:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double left = r.Double(), top = r.Double(); string text = r.String(), author = r.String(), subject = r.String();
                        int icon = r.Int32(); uint color = r.UInt32(); bool open = r.Bool();
                        string[] icons = { "Comment", "Help", "Insert", "Key", "NewParagraph", "Note", "Paragraph" };
                        foreach (PdfPage p in pages)
                        {
                            PdfAnnotation a = Annot(p, "Text", left, top, left + 20, top + 20, text, author, subject, color);
                            a.Elements.SetName("/Name", "/" + icons[icon]);
                            a.Elements.SetBoolean("/Open", open);
                        }
                        return;
                    }
                case 16:
                case 17:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double left = r.Double(), top = r.Double(), right = r.Double(), bottom = r.Double();
                        PdfItem action;
                        if (member == 16)
                        {
                            PdfDictionary uri = new PdfDictionary(doc);
                            uri.Elements.SetName("/S", "/URI"); uri.Elements.SetString("/URI", r.String());
                            action = uri;
                        }
                        else
                        {
                            int destPage = r.Int32(), type = r.Int32(); double destLeft = r.Double(), destTop = r.Double();
                            PdfPage dest = Pages(destPage, destPage)[0];
                            PdfArray d = new PdfArray(doc);
                            d.Elements.Add(dest.Reference);
                            if (type == 0) d.Elements.Add(new PdfName("/Fit"));
                            else if (type == 1) { d.Elements.Add(new PdfName("/FitH")); d.Elements.Add(new PdfReal(dest.MediaBox.Y2 - destTop)); }
                            else { d.Elements.Add(new PdfName("/XYZ")); d.Elements.Add(new PdfReal(destLeft)); d.Elements.Add(new PdfReal(dest.MediaBox.Y2 - destTop)); d.Elements.Add(PdfNull.Value); }
                            action = d;
                        }
                        int style = r.Int32(); uint color = r.UInt32();
                        foreach (PdfPage p in pages)
                        {
                            PdfAnnotation a = Annot(p, "Link", left, top, right, bottom, null, null, null, color);
                            a.Elements[member == 16 ? "/A" : "/Dest"] = action;
                            PdfArray border = new PdfArray(doc, new PdfInteger(0), new PdfInteger(0), new PdfInteger(style == 0 ? 0 : new[] { 1, 2, 3 }[(style - 1) % 3]));
                            if (style >= 4 && style <= 6) border.Elements.Add(new PdfArray(doc, new PdfInteger(3)));
                            a.Elements["/Border"] = border;
                        }
                        return;
                    }
                case 18:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double left = r.Double(), top = r.Double(); string file = Existing(r.String()), author = r.String(), subject = r.String(), description = r.String();
                        int icon = r.Int32(); uint color = r.UInt32();
                        string[] icons = { "Graph", "Paperclip", "PushPin", "Tag" };
                        PdfDictionary ef = new PdfDictionary(doc);
                        ef.Elements.SetName("/Type", "/EmbeddedFile");
                        ef.CreateStream(File.ReadAllBytes(file));
                        doc.Internals.AddObject(ef);
                        PdfDictionary efs = new PdfDictionary(doc);
                        efs.Elements["/F"] = ef.Reference;
                        PdfDictionary fs = new PdfDictionary(doc);
                        fs.Elements.SetName("/Type", "/Filespec"); fs.Elements.SetString("/F", Path.GetFileName(file)); fs.Elements.SetString("/Desc", description);
                        fs.Elements["/EF"] = efs;
                        foreach (PdfPage p in pages)
                        {
                            PdfAnnotation a = Annot(p, "FileAttachment", left, top, left + 20, top + 20, description, author, subject, color);
                            a.Elements.SetName("/Name", "/" + icons[icon]);
                            a.Elements["/FS"] = fs;
                        }
                        return;
                    }
                case 19:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double left = r.Double(), top = r.Double(), right = r.Double(), bottom = r.Double();
                        string text = r.String(), author = r.String(), subject = r.String(); int icon = r.Int32(); uint color = r.UInt32();
                        string[] icons = { "Approved", "AsIs", "Confidential", "Departmental", "Draft", "Experimental", "Expired", "Final", "ForComment",
                            "ForPublicRelease", "NotApproved", "NotForPublicRelease", "Sold", "TopSecret" };
                        foreach (PdfPage p in pages)
                            Annot(p, "Stamp", left, top, right, bottom, text, author, subject, color).Elements.SetName("/Name", "/" + icons[icon]);
                        return;
                    }
                case 20:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double left = r.Double(), top = r.Double(), right = r.Double(), bottom = r.Double(), width = r.Double();
                        string text = r.String(), author = r.String(), subject = r.String(); bool square = r.Bool();
                        uint fill = r.UInt32(), color = r.UInt32(); double opacity = r.Double();
                        foreach (PdfPage p in pages)
                        {
                            PdfAnnotation a = Annot(p, square ? "Square" : "Circle", left, top, right, bottom, text, author, subject, color);
                            PdfDictionary bs = new PdfDictionary(doc);
                            bs.Elements.SetReal("/W", width);
                            a.Elements["/BS"] = bs;
                            a.Elements["/IC"] = Rgb(fill);
                            a.Opacity = opacity / 100;   // percent
                        }
                        return;
                    }
                case 21:
                    {
                        List<PdfPage> pages = Pages(r.Int32(), r.Int32());
                        double left = r.Double(), top = r.Double(), right = r.Double(), bottom = r.Double();
                        string text = r.String(), author = r.String(), subject = r.String(); uint color = r.UInt32();
                        foreach (PdfPage p in pages)
                        {
                            double y1 = p.MediaBox.Y2 - top, y2 = p.MediaBox.Y2 - bottom;
                            Annot(p, "Highlight", left, top, right, bottom, text, author, subject, color).Elements["/QuadPoints"] =
                                new PdfArray(doc, new PdfReal(left), new PdfReal(y1), new PdfReal(right), new PdfReal(y1), new PdfReal(left), new PdfReal(y2), new PdfReal(right), new PdfReal(y2));
                        }
                        return;
                    }
                case 22:
                    {
                        string file = Existing(r.String()), pw = r.String(); int stampPage = r.Int32(), destPage = r.Int32();
                        double left = r.Double(), top = r.Double(), percent = r.Double(); bool white = r.Bool();
                        PdfDocument src = OpenPdf(file, pw);
                        src.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                        MemoryStream ms = new MemoryStream();
                        src.Save(ms, false);
                        XPdfForm form = XPdfForm.FromStream(ms);
                        if (stampPage < 0 || stampPage >= form.PageCount) throw new Failure(INVALID_PARAM);
                        form.PageIndex = stampPage;
                        PdfPage p = Pages(destPage, destPage)[0];
                        double wi = form.PointWidth * percent / 100, he = form.PointHeight * percent / 100;
                        using (XGraphics g = Graphics(p, false))
                        {
                            if (white) g.DrawRectangle(XBrushes.White, left, top, wi, he);
                            g.DrawImage(form, left, top, wi, he);
                        }
                        return;
                    }
                case 23: optimize = r.Bool(); return;
                case 24:
                    if (inputEncrypted) doc.SecuritySettings.OwnerPassword = password;   // stays encrypted as it came
                    Save();
                    return;
                case 25:
                    {
                        string user = r.String(), owner = r.String(); r.Int32();
                        int annot = r.Int32(), extract = r.Int32(), modify = r.Int32(), print = r.Int32();
                        doc.SecuritySettings.UserPassword = user;
                        doc.SecuritySettings.OwnerPassword = owner;
                        doc.SecurityHandler.SetEncryptionToV2With128Bits();
                        doc.SecuritySettings.PermitAnnotations = annot == 2;
                        doc.SecuritySettings.PermitFormsFill = annot != 0;
                        doc.SecuritySettings.PermitExtractContent = extract == 2;
                        doc.SecuritySettings.PermitModifyDocument = modify == 2;
                        doc.SecuritySettings.PermitAssembleDocument = modify != 0;
                        doc.SecuritySettings.PermitPrint = print != 0;
                        doc.SecuritySettings.PermitFullQualityPrint = print == 2;
                        Save();
                        return;
                    }
                case 26:
                    doc.SecurityHandler.SetEncryptionToNoneAndResetPasswords();
                    Save();
                    return;
            }
            throw new Failure(INVALID_PARAM);
        }

        static string Existing(string file)
        {
            if (!File.Exists(file)) throw new Failure(INFILE_OPEN_FAILED);
            return file;
        }

        static PdfDocument OpenPdf(string file, string pw)
        {
            try { return PdfReader.Open(Existing(file), pw, PdfDocumentOpenMode.Modify); }
            catch (PdfReaderException e) { throw new Failure(e.Message.Contains("owner password") ? OWNER_PASSWORD_REQUIRED : e.Message.Contains("password") ? INVALID_PASSWORD : INVALID_PDF); }
            catch (Failure) { throw; }
            catch (Exception) { throw new Failure(INVALID_PDF); }
        }

        void Open(string input, string outputFile, string pw)
        {
            doc = OpenPdf(input, pw);
            output = outputFile;
            password = pw;
            inputEncrypted = Encoding.ASCII.GetString(File.ReadAllBytes(input)).Contains("/Encrypt");
            optimize = false;
        }

        void Save()
        {
            if (optimize)
            {
                doc.Options.CompressContentStreams = true;
                doc.Options.FlateEncodeMode = PdfFlateEncodeMode.BestCompression;
            }
            try { doc.Save(output); }
            catch (Exception) { throw new Failure(OUTFILE_OPEN_FAILED); }
            finally { doc = null; }
        }

        List<PdfPage> Pages(int from, int to)
        {
            if (from < 0 || to < from || to >= doc.PageCount) throw new Failure(INVALID_PARAM);
            List<PdfPage> pages = new List<PdfPage>();
            for (int i = from; i <= to; i++) pages.Add(doc.Pages[i]);
            return pages;
        }

        static XGraphics Graphics(PdfPage p, bool below)
        {
            Program.EnsureFonts();
            return XGraphics.FromPdfPage(p, below ? XGraphicsPdfPageOptions.Prepend : XGraphicsPdfPageOptions.Append);
        }

        /// <summary>Where a box of the given size starts along one page side: near, centred or far (0, 1, 2), moved by the offset.</summary>
        static double Place(int position, double side, double size, double offset)
        {
            return position == 0 ? offset : position == 1 ? (side - size) / 2 + offset : side - size - offset;
        }

        // Colours come as the callers write them: 0x00BBGGRR, red in the low byte.
        static XColor Color(uint bgr, double opacity)
        {
            return XColor.FromArgb((int)Math.Round(Math.Max(0, Math.Min(1, opacity)) * 255), (int)(bgr & 0xFF), (int)((bgr >> 8) & 0xFF), (int)((bgr >> 16) & 0xFF));
        }

        PdfArray Rgb(uint bgr)
        {
            return new PdfArray(doc, new PdfReal((bgr & 0xFF) / 255.0), new PdfReal(((bgr >> 8) & 0xFF) / 255.0), new PdfReal(((bgr >> 16) & 0xFF) / 255.0));
        }

        static PdfItem Resolve(PdfItem item)
        {
            PdfSharp.Pdf.Advanced.PdfReference reference = item as PdfSharp.Pdf.Advanced.PdfReference;
            return reference != null ? reference.Value : item;
        }

        static string Xml(string s)
        {
            return System.Security.SecurityElement.Escape(s ?? string.Empty);
        }

        /// <summary>An annotation of the given subtype over left/top/right/bottom (points from the top left).</summary>
        PdfAnnotation Annot(PdfPage p, string subtype, double left, double top, double right, double bottom,
            string contents, string author, string subject, uint color)
        {
            PdfTextAnnotation a = new PdfTextAnnotation(doc);
            a.Elements.SetName("/Subtype", "/" + subtype);
            a.Rectangle = new PdfRectangle(new XPoint(left, p.MediaBox.Y2 - bottom), new XPoint(right, p.MediaBox.Y2 - top));
            if (contents != null) a.Contents = contents;
            if (author != null) a.Title = author;
            if (subject != null) a.Subject = subject;
            a.Elements["/C"] = Rgb(color);
            p.Annotations.Add(a);
            return a;
        }

        void Watermark(WireReader r)
        {
            int h = r.Int32(), v = r.Int32(), z = r.Int32(); r.Int32();
            double hOff = r.Double() * 72, vOff = r.Double() * 72; bool firstOnly = r.Bool();
            string font = r.String(); double size = r.Double(); r.Int32(); double angle = r.Double();
            uint color = r.UInt32(); double opacity = r.Double(); bool outline = r.Bool(); string text = r.String();
            r.Bool(); r.Bool(); r.Bool(); r.String();   // the layer and its screen/print/export use are not kept
            Program.EnsureFonts();
            XFont f = new XFont(font, size);
            XColor c = Color(color, opacity / 100);   // opacity in percent
            foreach (PdfPage p in firstOnly ? Pages(0, 0) : Pages(0, doc.PageCount - 1))
                using (XGraphics g = Graphics(p, z == 1))
                {
                    XSize s = g.MeasureString(text, f);
                    double x = Place(h, p.Width.Point, s.Width, hOff), y = Place(v, p.Height.Point, s.Height, vOff);
                    g.RotateAtTransform(-angle, new XPoint(x + s.Width / 2, y + s.Height / 2));
                    if (outline)
                    {
                        XGraphicsPath path = new XGraphicsPath();
                        path.AddString(text, f.FontFamily, f.Style, size, new XPoint(x, y), XStringFormats.TopLeft);
                        g.DrawPath(new XPen(c, 1), path);
                    }
                    else
                        g.DrawString(text, f, new XSolidBrush(c), x, y, XStringFormats.TopLeft);
                }
        }
    }
}
