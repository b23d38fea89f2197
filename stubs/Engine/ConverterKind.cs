// Stand-in for the engine's PDF-to-image converter helper (bepconv.exe, loader byte 'C'), which
// can't be had here. It speaks the protocol of 009's IPC class (tormenex_easypdf.cs): object 0 is
// the PDFConverter, 1 its PDF2Image, 2 its PDFConverterMonitor. Properties set are kept per
// connection and object and returned on get (zero/empty when unset); PDF2Image.Convert reads the
// input PDF's pages with PDFsharp, sends OnInit, OnPageStart per page and OnEnd to the client,
// honours a cancel, and writes one blank image per page in range in the asked format, colour and
// resolution, sized from the page. A LicenseKey that is set is refused; without one it works as an
// unlicensed trial.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace EngineStandIn
{
    internal static partial class Program
    {
        static partial void AddConverterKinds(List<Kind> kinds)
        {
            kinds.Add(new Kind { LoaderByte = 'C', ExeName = "bepconv.exe", Serve = pipe => new ConverterSession(pipe).Run() });
        }
    }

    /// <summary>One client connection of the converter helper.</summary>
    internal sealed class ConverterSession
    {
        const uint FuncCallMethod = 0xCAFEBABE;
        const uint FuncSetProperty = 0xFACE00F0;
        const uint FuncGetProperty = 0xFACE11F1;
        const uint FuncQuit = 0xEFFFF;
        const uint FuncEventReturn = 0x1DEED;
        const uint FuncReturn = 0xFADED;
        const uint CallbackInit = 0xDECADE01;
        const uint CallbackPageStart = 0xDECADE02;
        const uint CallbackEnd = 0xDECADE03;

        // cnvResult codes (009's enum).
        const int R_SUCCESS = 0;
        const int R_INVALID_PARAM = unchecked((int)-2147155967);
        const int R_INVALID_PDF = unchecked((int)-2147155966);
        const int R_INFILE_OPEN_FAILED = unchecked((int)-2147155964);
        const int R_OUTFILE_OPEN_FAILED = unchecked((int)-2147155963);
        const int R_PDF_ENCRYPTED = unchecked((int)-2147155962);
        const int R_INVALID_PASSWORD = unchecked((int)-2147155961);
        const int R_USER_CANCELED = unchecked((int)-2147155958);
        const int R_LICENSE_INVALID = unchecked((int)-2147155957);
        const int R_FEATURE_NOT_ENABLED = unchecked((int)-2147155950);

        const int ObjConverter = 0, ObjPDF2Image = 1;

        // PDF2Image property numbers (009's PDF2Image class).
        const int PImageFormat = 4, PImageResolution = 6, PImageColor = 7, PMinDigits = 8,
            PAddPageNumber = 9, PSeparator = 10, PTiffMultiPage = 11, PTiffResX = 13, PTiffResY = 14;

        /// <summary>Value kind of each property the client can get or set, by (object, member).</summary>
        static readonly Dictionary<int, Dictionary<int, Type>> PropertyTypes = new Dictionary<int, Dictionary<int, Type>>
        {
            { ObjConverter, new Dictionary<int, Type> { { 1, typeof(string) }, { 3, typeof(int) }, { 4, typeof(int) } } },
            { ObjPDF2Image, new Dictionary<int, Type> {
                { 2, typeof(int) }, { 3, typeof(int) }, { 4, typeof(int) }, { 5, typeof(int) }, { 6, typeof(int) },
                { 7, typeof(int) }, { 8, typeof(int) }, { 9, typeof(bool) }, { 10, typeof(string) }, { 11, typeof(bool) },
                { 12, typeof(int) }, { 13, typeof(int) }, { 14, typeof(int) } } },
        };

        readonly Stream pipe;
        readonly Dictionary<long, object> properties = new Dictionary<long, object>();

        public ConverterSession(Stream pipe)
        {
            this.pipe = pipe;
            // The library's version is the one its install folder names (easyPDF 8).
            properties[Key(ObjConverter, 3)] = 8;
            properties[Key(ObjConverter, 4)] = 0;
        }

        static long Key(int obj, int member) { return ((long)obj << 32) | (uint)member; }

        public void Run()
        {
            byte[] frame;
            while ((frame = Wire.ReadFrame(pipe)) != null)
            {
                WireReader r = new WireReader(frame);
                uint func = r.UInt32();
                int obj = r.Int32();
                int member = r.Int32();
                WireWriter reply = new WireWriter();
                int result;
                if (func == FuncQuit)
                {
                    reply.UInt32(FuncReturn).Int32(R_SUCCESS).SendOn(pipe);
                    return;
                }
                else if (func == FuncSetProperty)
                    result = SetProperty(obj, member, r);
                else if (func == FuncGetProperty)
                    result = GetProperty(obj, member, reply);
                else if (func == FuncCallMethod)
                    result = CallMethod(obj, member, r);
                else
                    result = R_INVALID_PARAM;
                WireWriter head = new WireWriter().UInt32(FuncReturn).Int32(result);
                if (result == R_SUCCESS) head.Raw(reply.ToArray());
                head.SendOn(pipe);
            }
        }

        int SetProperty(int obj, int member, WireReader r)
        {
            Type t;
            Dictionary<int, Type> types;
            if (!PropertyTypes.TryGetValue(obj, out types) || !types.TryGetValue(member, out t)) return R_INVALID_PARAM;
            object value = t == typeof(int) ? (object)r.Int32() : t == typeof(bool) ? (object)r.Bool() : r.String();
            if (obj == ObjConverter && member == 1)
                return R_LICENSE_INVALID;   // the stand-in knows no valid key
            if (obj == ObjConverter) return R_INVALID_PARAM;   // the rest are read-only
            properties[Key(obj, member)] = value;
            return R_SUCCESS;
        }

        int GetProperty(int obj, int member, WireWriter reply)
        {
            Type t;
            Dictionary<int, Type> types;
            if (!PropertyTypes.TryGetValue(obj, out types) || !types.TryGetValue(member, out t)) return R_INVALID_PARAM;
            if (obj == ObjConverter && member == 1) return R_INVALID_PARAM;   // write-only
            object v;
            properties.TryGetValue(Key(obj, member), out v);
            if (t == typeof(int)) reply.Int32(v == null ? 0 : (int)v);
            else if (t == typeof(bool)) reply.Bool(v != null && (bool)v);
            else reply.String((string)v ?? string.Empty);
            return R_SUCCESS;
        }

        int Int(int member) { object v; return properties.TryGetValue(Key(ObjPDF2Image, member), out v) ? (int)v : 0; }
        bool Bool(int member) { object v; return properties.TryGetValue(Key(ObjPDF2Image, member), out v) && (bool)v; }
        string Str(int member) { object v; return properties.TryGetValue(Key(ObjPDF2Image, member), out v) ? (string)v : string.Empty; }

        int CallMethod(int obj, int member, WireReader r)
        {
            if (obj == ObjConverter && member == 2)
            {
                properties[Key(ObjConverter, 2)] = r.String();   // Initialize: the string is kept
                return R_SUCCESS;
            }
            if (obj == ObjPDF2Image && member == 1)
                return Convert(r.String(), r.String(), r.String(), r.Int32(), r.Int32());
            return R_INVALID_PARAM;
        }

        /// <summary>
        /// Sends one callback and returns the client's answer (0 continue, -1 cancel); -1 when the
        /// client has gone.
        /// </summary>
        int Callback(WireWriter call)
        {
            call.SendOn(pipe);
            byte[] frame = Wire.ReadFrame(pipe);
            if (frame == null) return -1;
            WireReader r = new WireReader(frame);
            if (r.UInt32() != FuncEventReturn) return -1;
            return r.Int32();
        }

        int End(int errCode)
        {
            Callback(new WireWriter().UInt32(CallbackEnd).Int32(errCode));
            return errCode;
        }

        /// <summary>PDF2Image.Convert(InputFileName, OutputFileName, Password, From, To).</summary>
        int Convert(string input, string output, string password, int from, int to)
        {
            if (!File.Exists(input)) return R_INFILE_OPEN_FAILED;

            // Page sizes in points, as the page is shown (rotation applied).
            List<SizeF> pages = new List<SizeF>();
            try
            {
                using (PdfDocument doc = PdfReader.Open(input, password, PdfDocumentOpenMode.Import))
                {
                    foreach (PdfPage page in doc.Pages)
                    {
                        PdfRectangle box = page.MediaBox;
                        bool turned = ((page.Elements.GetInteger("/Rotate") % 180) + 180) % 180 == 90;
                        pages.Add(turned ? new SizeF((float)box.Height, (float)box.Width) : new SizeF((float)box.Width, (float)box.Height));
                    }
                }
            }
            catch (Exception)
            {
                bool encrypted = Encoding.ASCII.GetString(File.ReadAllBytes(input)).Contains("/Encrypt");
                if (!encrypted) return R_INVALID_PDF;
                return string.IsNullOrEmpty(password) ? R_PDF_ENCRYPTED : R_INVALID_PASSWORD;
            }

            int count = pages.Count;
            int last = to == -1 ? count : to;
            if (from < 1 || from > count || last < from || last > count) return R_INVALID_PARAM;

            int format = Int(PImageFormat);
            if (format < 0 || format > 5) return R_INVALID_PARAM;
            bool tiff = format == 4;
            bool oneFile = (tiff && Bool(PTiffMultiPage)) || from == last;
            int resX = tiff ? Int(PTiffResX) : Int(PImageResolution);
            int resY = tiff ? Int(PTiffResY) : resX;
            if (resX <= 0) resX = 96;   // unset: screen resolution
            if (resY <= 0) resY = resX;

            if (Callback(new WireWriter().UInt32(CallbackInit)) == -1) return End(R_USER_CANCELED);

            List<ImagePage> tiffPages = new List<ImagePage>();
            for (int p = from; p <= last; p++)
            {
                string name = OutputName(output, p, oneFile);
                if (Callback(new WireWriter().UInt32(CallbackPageStart).Int32(p).Int32(count).String(name)) == -1)
                    return End(R_USER_CANCELED);

                ImagePage img = new ImagePage
                {
                    Width = Math.Max(1, (int)Math.Round(pages[p - 1].Width / 72.0 * resX)),
                    Height = Math.Max(1, (int)Math.Round(pages[p - 1].Height / 72.0 * resY)),
                    ResX = resX,
                    ResY = resY,
                    Color = Int(PImageColor),
                };
                try
                {
                    if (tiff && oneFile)
                    {
                        tiffPages.Add(img);
                        if (p == last) BlankImage.WriteTiff(name, tiffPages);
                    }
                    else
                        BlankImage.Write(name, format, img);
                }
                catch (NotSupportedException)
                {
                    return End(R_FEATURE_NOT_ENABLED);
                }
                catch (Exception)
                {
                    return End(R_OUTFILE_OPEN_FAILED);
                }
            }
            return End(R_SUCCESS);
        }

        /// <summary>
        /// The file of page p: "out.png" gives "out" + separator + the page number padded to the
        /// minimum digits + ".png"; a single output file keeps the name unless the page number is
        /// asked for there too.
        /// </summary>
        string OutputName(string output, int p, bool oneFile)
        {
            if (oneFile && !Bool(PAddPageNumber)) return output;
            string ext = Path.GetExtension(output);
            string stem = output.Substring(0, output.Length - ext.Length);
            return stem + Str(PSeparator) + p.ToString().PadLeft(Math.Max(1, Int(PMinDigits)), '0') + ext;
        }
    }

    internal sealed class ImagePage
    {
        public int Width, Height, ResX, ResY, Color;
    }

    /// <summary>Writes blank (white) page images.</summary>
    internal static class BlankImage
    {
        const int ClrBW = 0, ClrGray = 1, Clr8Bit = 2;

        public static void Write(string path, int format, ImagePage page)
        {
            switch (format)
            {
                case 4: WriteTiff(path, new List<ImagePage> { page }); return;
                case 5: WriteEmf(path, page); return;
            }
            ImageFormat fmt = format == 0 ? ImageFormat.Bmp : format == 1 ? ImageFormat.Jpeg : format == 2 ? ImageFormat.Png : ImageFormat.Gif;
            // JPEG holds no palette images; GIF holds nothing but.
            int color = format == 1 ? 3 : format == 3 && page.Color > Clr8Bit ? Clr8Bit : page.Color;
            PixelFormat pf = color == ClrBW ? PixelFormat.Format1bppIndexed
                : color == ClrGray || color == Clr8Bit ? PixelFormat.Format8bppIndexed : PixelFormat.Format24bppRgb;
            using (Bitmap b = new Bitmap(page.Width, page.Height, pf))
            {
                b.SetResolution(page.ResX, page.ResY);
                byte fill = 0xFF;
                if (pf == PixelFormat.Format8bppIndexed)
                {
                    ColorPalette pal = b.Palette;
                    if (color == ClrGray)
                        for (int i = 0; i < pal.Entries.Length; i++) pal.Entries[i] = System.Drawing.Color.FromArgb(i, i, i);
                    else
                        pal.Entries[pal.Entries.Length - 1] = System.Drawing.Color.White;
                    b.Palette = pal;
                    fill = (byte)(pal.Entries.Length - 1);
                }
                else if (pf == PixelFormat.Format1bppIndexed)
                {
                    ColorPalette pal = b.Palette;
                    pal.Entries[0] = System.Drawing.Color.Black;
                    pal.Entries[1] = System.Drawing.Color.White;
                    b.Palette = pal;
                }
                BitmapData data = b.LockBits(new Rectangle(0, 0, page.Width, page.Height), ImageLockMode.WriteOnly, pf);
                byte[] row = Enumerable.Repeat(fill, Math.Abs(data.Stride)).ToArray();
                for (int y = 0; y < page.Height; y++)
                    System.Runtime.InteropServices.Marshal.Copy(row, 0, data.Scan0 + y * data.Stride, row.Length);
                b.UnlockBits(data);
                b.Save(path, fmt);
            }
        }

        /// <summary>
        /// Baseline uncompressed TIFF, one image file directory per page (System.Drawing under Mono
        /// writes neither multi-page TIFF nor palette TIFF): white in the asked colour depth and
        /// resolution.
        /// </summary>
        public static void WriteTiff(string path, List<ImagePage> pages)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write((byte)'I'); w.Write((byte)'I'); w.Write((ushort)42);
                long nextIfdLink = w.BaseStream.Position;
                w.Write(0u);
                foreach (ImagePage page in pages)
                {
                    int bits = page.Color == ClrBW ? 1 : page.Color == 3 ? 24 : 8;
                    int samples = bits == 24 ? 3 : 1;
                    int stride = (page.Width * bits + 7) / 8;
                    // Pixels: white is 0 with WhiteIsZero (BW), 255 for grey and RGB, the last
                    // colour-map entry for 8-bit colour.
                    long pixels = w.BaseStream.Position;
                    byte[] row = Enumerable.Repeat(page.Color == ClrBW ? (byte)0 : (byte)0xFF, stride).ToArray();
                    for (int y = 0; y < page.Height; y++) w.Write(row);
                    long res = w.BaseStream.Position;
                    w.Write((uint)page.ResX); w.Write(1u); w.Write((uint)page.ResY); w.Write(1u);
                    long bps = w.BaseStream.Position;
                    if (samples == 3) { w.Write((ushort)8); w.Write((ushort)8); w.Write((ushort)8); }
                    long map = w.BaseStream.Position;
                    if (page.Color == Clr8Bit)
                        for (int ch = 0; ch < 3; ch++)
                            for (int i = 0; i < 256; i++) w.Write((ushort)(i * 257));
                    if (w.BaseStream.Position % 2 == 1) w.Write((byte)0);

                    List<uint[]> tags = new List<uint[]>();   // tag, type, count, value
                    tags.Add(new uint[] { 256, 4, 1, (uint)page.Width });
                    tags.Add(new uint[] { 257, 4, 1, (uint)page.Height });
                    tags.Add(samples == 3 ? new uint[] { 258, 3, 3, (uint)bps } : new uint[] { 258, 3, 1, (uint)bits });
                    tags.Add(new uint[] { 259, 3, 1, 1 });
                    tags.Add(new uint[] { 262, 3, 1, page.Color == ClrBW ? 0u : page.Color == ClrGray ? 1u : page.Color == Clr8Bit ? 3u : 2u });
                    tags.Add(new uint[] { 273, 4, 1, (uint)pixels });
                    tags.Add(new uint[] { 277, 3, 1, (uint)samples });
                    tags.Add(new uint[] { 278, 4, 1, (uint)page.Height });
                    tags.Add(new uint[] { 279, 4, 1, (uint)(stride * page.Height) });
                    tags.Add(new uint[] { 282, 5, 1, (uint)res });
                    tags.Add(new uint[] { 283, 5, 1, (uint)res + 8 });
                    tags.Add(new uint[] { 296, 3, 1, 2 });
                    if (page.Color == Clr8Bit) tags.Add(new uint[] { 320, 3, 768, (uint)map });

                    long ifd = w.BaseStream.Position;
                    w.BaseStream.Position = nextIfdLink;
                    w.Write((uint)ifd);
                    w.BaseStream.Position = ifd;
                    w.Write((ushort)tags.Count);
                    foreach (uint[] t in tags)
                    {
                        w.Write((ushort)t[0]); w.Write((ushort)t[1]); w.Write(t[2]);
                        if (t[1] == 3 && t[2] == 1) { w.Write((ushort)t[3]); w.Write((ushort)0); }
                        else w.Write(t[3]);
                    }
                    nextIfdLink = w.BaseStream.Position;
                    w.Write(0u);
                }
            }
        }

        /// <summary>
        /// An empty enhanced metafile (header and end record) framing the page (libgdiplus records
        /// no metafiles): the frame is in 0.01 mm, the bounds in pixels at the asked resolution.
        /// </summary>
        static void WriteEmf(string path, ImagePage page)
        {
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                const int headerSize = 108, eofSize = 20;
                // EMR_HEADER
                w.Write(1u); w.Write((uint)headerSize);
                w.Write(0); w.Write(0); w.Write(page.Width - 1); w.Write(page.Height - 1);   // bounds
                w.Write(0); w.Write(0);
                w.Write((int)Math.Round(page.Width * 2540.0 / page.ResX)); w.Write((int)Math.Round(page.Height * 2540.0 / page.ResY));   // frame
                w.Write(0x464D4520u);   // " EMF"
                w.Write(0x10000u);
                w.Write((uint)(headerSize + eofSize));
                w.Write(2u);            // records
                w.Write((ushort)1); w.Write((ushort)0);   // handles, reserved
                w.Write(0u); w.Write(0u); w.Write(0u);      // description, palette entries
                w.Write(page.ResX * 10); w.Write(page.ResY * 10);   // device size in pixels (a 254 mm = 10 in square)
                w.Write(254); w.Write(254);                                       // device size in mm
                w.Write(0u); w.Write(0u); w.Write(0u);      // pixel format, OpenGL
                w.Write(254000); w.Write(254000);           // device size in micrometres
                // EMR_EOF
                w.Write(14u); w.Write((uint)eofSize); w.Write(0u); w.Write(16u); w.Write((uint)eofSize);
            }
        }
    }
}
