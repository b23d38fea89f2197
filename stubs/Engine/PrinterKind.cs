// Stand-in for the engine's printer helper (bepprint.exe, loader byte 'P'): the conversion process
// that the Printer library (002/src/IPC.cs and the job, setting and monitor classes of 002/003)
// drives over its pipe. It keeps every property a client sets (per connection and object id) and
// returns it on get; PrinterSetting/IESetting Save keeps values for the next connection; the print
// methods check the input, send the PrintJobMonitor and PrinterMonitor callbacks and honour their
// replies, and write a PDF (PDFsharp) that names the input and the settings it got. No licence key
// is valid here: a key that is set is refused; without one the jobs run as an unlicensed trial.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Text;
using System.Threading;
using Org.BouncyCastle.Asn1;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace EngineStandIn
{
    internal static partial class Program
    {
        static partial void AddPrinterKinds(List<Kind> kinds)
        {
            kinds.Add(new Kind { LoaderByte = 'P', ExeName = "bepprint.exe", Serve = pipe => new PrinterSession(pipe).Run() });
        }
    }

    /// <summary>One Printer connection.</summary>
    internal sealed class PrinterSession
    {
        private const uint FuncCallMethod = 0xCAFEBABE;
        private const uint FuncSetProperty = 0xFAADBAF0;
        private const uint FuncGetProperty = 0xFAADCED1;
        private const uint FuncQuit = 0x000F0FFF;
        private const uint FuncEventReturn = 0x0001DE2D;
        private const uint FuncReturn = 0x000FADED;
        private const uint CallbackPrinterInit = 0xDEADC001;
        private const uint CallbackPrinterStart = 0xDEADC003;
        private const uint CallbackPageStart = 0xDEADC004;
        private const uint CallbackPrinterEnd = 0xDEADC005;

        // prnResult
        private const int R_SUCCESS = 0;
        private const int R_INVALID_PARAM = -2147155967;
        private const int R_LICENSE_INVALID = -2147155965;
        private const int R_CANCELED = -2147155961;
        private const int R_CONVERSION_FAILED = -2147155958;
        private const int R_OPEN_INFILE = -2147155957;
        private const int R_CREATE_OUTFILE = -2147155956;
        // prnConversionResult / prnPrinterResult
        private const int CR_SUCCESS = 0, CR_CONVERSION = -4, CR_CANCELED_INIT = -21, CR_CANCELED_PRINT = -22, CR_OPEN_DOC = -37, CR_PASSWORD_PROTECTED = -53;
        private const int PR_SUCCESS = 0, PR_CANCELED = -2, PR_CREATE_OUTFILE = -19;
        private const int MON_CANCEL = -1, MON_DISPOSE = -2;

        // Object ids the Printer class gives its children.
        private const int PrinterId = 0, PrinterSettingId = 3, IESettingId = 17, IEExtendedSettingId = 19, PrinterMonitorId = 25, PrintJobMonitorId = 26;
        private static readonly int[] JobIds = { 1, 5, 6, 7, 9, 10, 11, 12, 13, 14, 15, 16, 18, 20, 21, 22, 23, 24 };
        private static readonly int[] SavedIds = { PrinterSettingId, IESettingId, IEExtendedSettingId };

        /// <summary>PDFSetting and PrinterSetting members: type (S, B, D, I; * = indexed) and name.</summary>
        private static readonly Dictionary<int, string> SettingNames = new Dictionary<int, string>
        {
            { 5, "IFontEmbedding" }, { 6, "IFontSubstitution" }, { 7, "BImageDownsizing" }, { 8, "IImageDownsizeResolution" }, { 9, "IImageCompression" }, { 10, "IImageJPEGQuality" }, { 11, "BSecurity" }, { 12, "ISecurityEncryption" }, { 13, "SSecurityUserPassword" }, { 14, "SSecurityOwnerPassword" }, { 15, "ISecurityAnnotation" }, { 16, "ISecurityExtraction" }, { 17, "ISecurityModification" }, { 18, "ISecurityPrinting" }, { 19, "IWatermarkCount" }, { 20, "B*Watermark" }, { 21, "S*WatermarkText" }, { 22, "S*WatermarkFontName" }, { 23, "I*WatermarkFontSize" }, { 24, "I*WatermarkColor" }, { 25, "I*WatermarkAngle" }, { 26, "B*WatermarkFirstPageOnly" }, { 27, "I*WatermarkZOrder" }, { 28, "B*WatermarkOutlineOnly" }, { 29, "I*WatermarkHPosition" }, { 30, "I*WatermarkVPosition" }, { 31, "I*WatermarkTextAlignment" }, { 32, "D*WatermarkHOffset" }, { 33, "D*WatermarkVOffset" }, { 34, "I*WatermarkOpacity" }, { 35, "IStampCount" }, { 36, "B*Stamp" }, { 37, "S*StampFileName" }, { 38, "I*StampHPosition" }, { 39, "I*StampVPosition" }, { 40, "I*StampZOrder" }, { 41, "B*StampFirstPageOnly" }, { 42, "D*StampHOffset" }, { 43, "D*StampVOffset" }, { 44, "I*StampTransparentColor" }, { 45, "I*StampZoom" }, { 46, "BMetaData" }, { 47, "SMetaDataCreator" }, { 48, "SMetaDataTitle" }, { 49, "SMetaDataAuthor" }, { 50, "SMetaDataSubject" }, { 51, "SMetaDataKeywords" }, { 52, "IFolderDefaultOutputPath" }, { 53, "SFolderSpecifiedOutputPath" }, { 54, "BFolderRememberOutputPath" }, { 55, "BUiAlerts" }, { 56, "BUiFileDialog" }, { 57, "BUiPropertiesDialog" }, { 58, "BSignature" }, { 59, "SSignatureDigitalIDFileName" }, { 60, "SSignatureInfoContact" }, { 61, "SSignatureInfoLocation" }, { 62, "SSignatureInfoPurpose" }, { 63, "BSignatureImage" }, { 64, "SSignatureImageFileName" }, { 65, "ISignatureImageZoom" }, { 66, "DSignatureImagePosLeft" }, { 67, "DSignatureImagePosTop" }, { 70, "BFontEmbedAsType0" }, { 71, "IImageQuality" }, { 72, "IViewerPanel" }, { 73, "IViewerPageLayout" }, { 74, "IViewerMagnification" }, { 75, "IViewerPrintScaling" }, { 76, "BViewerHideMenuBar" }, { 77, "BViewerHideToolBar" }, { 78, "BViewerHideWinControls" }, { 79, "IStandardPdfAConformance" }, { 80, "IStandardPdfXConformance" }, { 81, "SStandardCmykProfile" }, { 82, "DFillPatternScaling" },
            { 201, "ILayoutPaperSize" }, { 202, "ILayoutPaperOrientation" }, { 203, "ILayoutGraphicResolution" }, { 204, "ILayoutScaling" }, { 209, "ILayoutPrintColorType" },
        };

        private static readonly Dictionary<int, string> ConversionMessages = new Dictionary<int, string>
        {
            { -1, "unknown conversion result" }, { -2, "unknown conversion result during init" }, { -3, "unknown conversion result during printing" }, { -4, "unexpected error during conversion" }, { -5, "could not initialize conversion engine" }, { -6, "initialized but failed on printing to engine" }, { -17, "conversion timed-out when starting the conversion engine" }, { -18, "conversion timed-out when converting a page" }, { -19, "conversion timed-out when converting a document" }, { -20, "conversion was canceled manually" }, { -21, "conversion was canceled during init" }, { -22, "conversion was canceled during printing" }, { -33, "lost contact with the conversion application" }, { -34, "lost contact with the conversion application during init" }, { -35, "lost contact with the conversion application during printing" }, { -36, "could not open the document in the conversion application" }, { -37, "could not load the document" }, { -38, "could not find printer installed in conversion application" }, { -49, "could not set temporary conversion behavior" }, { -50, "could not set conversion application's settings" }, { -51, "could not set conversion document's settings" }, { -52, "unexpected error executing macros at various conversion steps" }, { -53, "document is password protected" }, { -54, "system may not have enough resources to convert job" }, { -65, "could not find the application to open the file" }, { -66, "unknown addin communication result" }, { -67, "could not load addin for a job" }, { -68, "unexpected error while connecting the addin to the service" }, { -69, "parameter/module not recognized while connecting the addin to the service" }, { -70, "addin timed-out while waiting for result" }, { -81, "no jobs in the queue" }, { -82, "the current user does not exist in the addin memory context" }, { -83, "operating environment missing xmlLiteReader" }, { 0, "conversion job successful" },
        };

        private static readonly Dictionary<int, string> PrinterMessages = new Dictionary<int, string>
        {
            { -1, "unknown printer result" }, { -2, "printing was canceled" }, { -3, "print job has no owner" }, { -4, "no output file name" }, { -5, "invalid output file name" }, { -6, "out of memory" }, { -17, "invalid printer components" }, { -18, "invalid license" }, { -19, "could not create the output file" }, { -20, "invalid PDF output" }, { -21, "signing failed" }, { -22, "no digital ID password" }, { -33, "invalid digital ID password" }, { -34, "invalid digital ID file" }, { -35, "license expired" }, { -36, "feature not enabled" }, { -49, "font embedding failed" }, { -50, "unsupported ICC profile" }, { 0, "printing successful" },
        };

        /// <summary>Every open PrinterMonitor channel of this engine process.</summary>
        private static readonly List<MonitorChannel> Monitors = new List<MonitorChannel>();
        private static readonly object SaveLock = new object();
        private static int lastJob;

        private readonly NamedPipeServerStream pipe;
        private readonly Dictionary<long, List<byte[]>> props = new Dictionary<long, List<byte[]>>();
        private readonly List<MonitorChannel> ownMonitors = new List<MonitorChannel>();
        private readonly Dictionary<string, double[]> papers = new Dictionary<string, double[]>(StringComparer.OrdinalIgnoreCase);

        public PrinterSession(NamedPipeServerStream pipe)
        {
            this.pipe = pipe;
        }

        public void Run()
        {
            foreach (int id in SavedIds) LoadSaved(id);
            try
            {
                while (true)
                {
                    byte[] frame = Wire.ReadFrame(pipe);
                    if (frame == null || frame.Length < 12) break;
                    WireReader r = new WireReader(frame);
                    uint func = r.UInt32();
                    int obj = r.Int32();
                    int member = r.Int32();
                    if (func == FuncQuit)
                    {
                        Return(R_SUCCESS, null);
                        break;
                    }
                    WireWriter result = new WireWriter();
                    int code;
                    if (func == FuncSetProperty) code = SetProperty(obj, member, r.Rest());
                    else if (func == FuncGetProperty) code = GetProperty(obj, member, r.Rest(), result);
                    else if (func == FuncCallMethod) code = CallMethod(obj, member, r, result);
                    else code = R_INVALID_PARAM;
                    Return(code, code == R_SUCCESS ? result : null);
                }
            }
            catch (IOException)
            {
                // The client went away.
            }
            finally
            {
                // The client's PrinterMonitor.Dispose waits for this FuncReturn on its channel.
                foreach (MonitorChannel m in ownMonitors) m.Close();
                lock (Monitors) Monitors.RemoveAll(m => ownMonitors.Contains(m));
            }
        }

        private void Return(int code, WireWriter result)
        {
            WireWriter w = new WireWriter().UInt32(FuncReturn).Int32(code);
            if (result != null) w.Raw(result.ToArray());
            w.SendOn(pipe);
        }

        #region Properties

        private static long Key(int obj, int member) { return ((long)obj << 32) | (uint)member; }

        private int SetProperty(int obj, int member, byte[] payload)
        {
            if (obj == PrinterId && member == 2)
            {
                // LicenseKey: this stand-in knows no valid key.
                return R_LICENSE_INVALID;
            }
            Store(obj, member, payload);
            return R_SUCCESS;
        }

        private void Store(int obj, int member, byte[] payload)
        {
            List<byte[]> list;
            if (!props.TryGetValue(Key(obj, member), out list)) props[Key(obj, member)] = list = new List<byte[]>();
            list.Add(payload);
        }

        private static bool IsPdfSetting(int obj)
        {
            return obj == PrinterSettingId || ((obj & 0xFFFF) == 2 && JobIds.Contains(obj >> 16));
        }

        /// <summary>
        /// The value last set for (obj, member) under the given index arguments (the arguments a get
        /// sends before the value); a job's PDF setting falls back to the printer's.
        /// </summary>
        private byte[] Lookup(int obj, int member, byte[] args)
        {
            List<byte[]> list;
            if (props.TryGetValue(Key(obj, member), out list))
            {
                for (int i = list.Count - 1; i >= 0; i--)
                {
                    byte[] p = list[i];
                    if (p.Length > args.Length && StartsWith(p, args))
                    {
                        byte[] v = new byte[p.Length - args.Length];
                        Buffer.BlockCopy(p, args.Length, v, 0, v.Length);
                        return v;
                    }
                }
            }
            if (obj != PrinterSettingId && IsPdfSetting(obj)) return Lookup(PrinterSettingId, member, args);
            return null;
        }

        private static bool StartsWith(byte[] p, byte[] prefix)
        {
            for (int i = 0; i < prefix.Length; i++) if (p[i] != prefix[i]) return false;
            return true;
        }

        private int GetProperty(int obj, int member, byte[] args, WireWriter result)
        {
            if (obj == PrinterId)
            {
                switch (member)
                {
                    case 6: result.String(Environment.UserName); return R_SUCCESS;
                    case 7: result.String(Path.GetFileName(Process.GetCurrentProcess().MainModule.FileName)); return R_SUCCESS;
                    case 8: result.String(Path.GetTempPath()); return R_SUCCESS;
                }
            }
            byte[] v = Lookup(obj, member, args);
            // Unset: zero bytes enough for any type the client reads (an empty string, false, 0, 0.0).
            result.Raw(v ?? new byte[8]);
            return R_SUCCESS;
        }

        private string GetString(int obj, int member, int? index = null)
        {
            byte[] v = Lookup(obj, member, IndexArgs(index));
            return v == null ? string.Empty : new WireReader(v).String();
        }

        private int GetInt(int obj, int member, int? index = null)
        {
            byte[] v = Lookup(obj, member, IndexArgs(index));
            return v == null || v.Length < 4 ? 0 : BitConverter.ToInt32(v, 0);
        }

        private bool GetBool(int obj, int member, int? index = null)
        {
            byte[] v = Lookup(obj, member, IndexArgs(index));
            return v != null && v.Length > 0 && v[0] != 0;
        }

        private double GetDouble(int obj, int member, int? index = null)
        {
            byte[] v = Lookup(obj, member, IndexArgs(index));
            return v == null || v.Length < 8 ? 0.0 : BitConverter.ToDouble(v, 0);
        }

        private static byte[] IndexArgs(int? index)
        {
            return index.HasValue ? BitConverter.GetBytes(index.Value) : new byte[0];
        }

        /// <summary>Indexes set for an indexed member (of the object or the printer's defaults).</summary>
        private IEnumerable<int> IndexesOf(int obj, int member)
        {
            SortedSet<int> set = new SortedSet<int>();
            foreach (int o in new[] { obj, PrinterSettingId })
            {
                List<byte[]> list;
                if (props.TryGetValue(Key(o, member), out list))
                    foreach (byte[] p in list) if (p.Length >= 4) set.Add(BitConverter.ToInt32(p, 0));
            }
            return set;
        }

        private static string SavedFile(int obj)
        {
            return Path.Combine(Path.GetTempPath(), "bepengine-settings", "printer-" + obj + ".bin");
        }

        private void LoadSaved(int obj)
        {
            lock (SaveLock)
            {
                string file = SavedFile(obj);
                if (!File.Exists(file)) return;
                WireReader r = new WireReader(File.ReadAllBytes(file));
                int count = r.Int32();
                for (int i = 0; i < count; i++)
                {
                    int member = r.Int32();
                    Store(obj, member, r.Bytes());
                }
            }
        }

        /// <summary>Keeps the object's properties for the next connection.</summary>
        private void Save(int obj)
        {
            WireWriter w = new WireWriter();
            List<KeyValuePair<long, List<byte[]>>> own = props.Where(p => (int)(p.Key >> 32) == obj).ToList();
            w.Int32(own.Sum(p => p.Value.Count));
            foreach (KeyValuePair<long, List<byte[]>> p in own)
                foreach (byte[] v in p.Value) w.Int32((int)(p.Key & 0xFFFFFFFF)).Bytes(v);
            lock (SaveLock)
            {
                string file = SavedFile(obj);
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.WriteAllBytes(file + ".tmp", w.ToArray());
                if (File.Exists(file)) File.Delete(file);
                File.Move(file + ".tmp", file);
            }
        }

        /// <summary>Copies a job's PDF settings into the printer's (global) settings.</summary>
        private void MergeIntoPrinterSetting(int obj)
        {
            foreach (KeyValuePair<long, List<byte[]>> p in props.Where(p => (int)(p.Key >> 32) == obj).ToList())
                foreach (byte[] v in p.Value) Store(PrinterSettingId, (int)(p.Key & 0xFFFFFFFF), v);
        }

        #endregion

        #region Methods

        private int CallMethod(int obj, int member, WireReader args, WireWriter result)
        {
            if (obj == PrinterId)
            {
                switch (member)
                {
                    case -1: return StartMonitor();
                    case 1: args.String(); return R_SUCCESS;                                   // Initialize
                    case 21: result.String(Path.GetExtension(args.String())); return R_SUCCESS; // GetFileExtensionOf
                    case 22: result.Int32(JobTypeOf(args.String())); return R_SUCCESS;          // GetPrintJobTypeOf
                }
            }
            else if ((obj == PrintJobMonitorId && (member == 1 || member == 2)) || (obj == PrinterMonitorId && (member == 3 || member == 4)))
            {
                bool conversion = member == 1 || member == 3;
                int code = args.Int32();
                string msg;
                if (!(conversion ? ConversionMessages : PrinterMessages).TryGetValue(code, out msg))
                    msg = (conversion ? "conversion result " : "printer result ") + code;
                result.String(msg);
                return R_SUCCESS;
            }
            else if (JobIds.Contains(obj) && (member == 1 || member == 12 || member == 14))
            {
                return PrintCall(obj, member, args, result);
            }
            else if (JobIds.Contains(obj) && (member == 70 || member == 71))
            {
                Store(obj, member, args.Rest());   // HTML job: custom style / HTTP header
                return R_SUCCESS;
            }
            else if ((obj == IESettingId || obj == IEExtendedSettingId) && member == 1)
            {
                Save(obj);
                return R_SUCCESS;
            }
            else if (obj == PrinterSettingId && member >= 205 && member <= 208)
            {
                return Paper(member, args, result);
            }
            else if (IsPdfSetting(obj))
            {
                switch (member)
                {
                    case 1:   // Reset
                        foreach (long k in props.Keys.Where(k => (int)(k >> 32) == obj).ToList()) props.Remove(k);
                        return R_SUCCESS;
                    case 2:   // Update
                        if (obj != PrinterSettingId) MergeIntoPrinterSetting(obj);
                        return R_SUCCESS;
                    case 3:   // Save
                        if (obj != PrinterSettingId) MergeIntoPrinterSetting(obj);
                        Save(PrinterSettingId);
                        return R_SUCCESS;
                    case 4:   // ShowPropertiesDialog: no dialog to show on this machine
                        args.UInt32();
                        return R_SUCCESS;
                    case 68:
                        return CreateDigitalID(args.String(), args.String(), args.String(), args.String(), args.String(), args.String(), args.String(), args.Int32());
                    case 69:
                        return ExportCertificate(args.String(), args.String(), args.String());
                }
            }
            return R_INVALID_PARAM;
        }

        private static int JobTypeOf(string file)
        {
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".doc": case ".docx": case ".rtf": case ".docm": case ".dot": case ".dotx": return 8;    // WORD
                case ".xls": case ".xlsx": case ".xlsm": case ".csv": return 1;                               // EXCEL
                case ".htm": case ".html": case ".mht": case ".mhtml": return 3;                              // IE
                case ".jpg": case ".jpeg": case ".png": case ".gif": case ".tif": case ".tiff": case ".bmp": case ".emf": return 4; // IMAGE
                case ".ppt": case ".pptx": case ".pps": case ".ppsx": return 5;                               // PPT
                case ".pub": return 6;                                                                         // PUB
                case ".vsd": case ".vsdx": return 7;                                                           // VISIO
                case ".xps": return 12;                                                                        // XPS
                case ".odt": case ".ods": case ".odp": case ".odg": return 13;                                 // OPEN_OFFICE
                case ".msg": return 14;                                                                        // OUTLOOK
                case "": return 0;                                                                             // NONE
                default: return 2;                                                                             // GENERIC
            }
        }

        private int Paper(int member, WireReader args, WireWriter result)
        {
            string name = args.String();
            switch (member)
            {
                case 205: papers[name] = new[] { args.Double(), args.Double() }; return R_SUCCESS;
                case 206: return papers.Remove(name) ? R_SUCCESS : R_INVALID_PARAM;
                case 207: result.Int32(papers.ContainsKey(name) ? 256 + papers.Keys.ToList().IndexOf(name) : 0); return R_SUCCESS;
                default: result.Bool(papers.ContainsKey(name)); return R_SUCCESS;
            }
        }

        /// <summary>Writes a digital ID (PKCS#12 file with a self-signed certificate and its key).</summary>
        private static int CreateDigitalID(string file, string password, string name, string country, string org, string unit, string email, int keyLength)
        {
            try
            {
                RsaKeyPairGenerator gen = new RsaKeyPairGenerator();
                gen.Init(new KeyGenerationParameters(new SecureRandom(), keyLength == 1 ? 2048 : 1024));
                AsymmetricCipherKeyPair keys = gen.GenerateKeyPair();
                List<DerObjectIdentifier> oids = new List<DerObjectIdentifier>();
                Dictionary<DerObjectIdentifier, string> values = new Dictionary<DerObjectIdentifier, string>();
                Action<DerObjectIdentifier, string> add = (o, v) => { if (!string.IsNullOrEmpty(v)) { oids.Add(o); values[o] = v; } };
                add(X509Name.CN, name); add(X509Name.O, org); add(X509Name.OU, unit); add(X509Name.C, country); add(X509Name.EmailAddress, email);
                X509Name dn = new X509Name(oids, values);
                X509V3CertificateGenerator cg = new X509V3CertificateGenerator();
                cg.SetSerialNumber(BigInteger.ValueOf(DateTime.UtcNow.Ticks));
                cg.SetIssuerDN(dn);
                cg.SetSubjectDN(dn);
                cg.SetNotBefore(DateTime.UtcNow.AddDays(-1));
                cg.SetNotAfter(DateTime.UtcNow.AddYears(5));
                cg.SetPublicKey(keys.Public);
                X509Certificate cert = cg.Generate(new Asn1SignatureFactory("SHA256WITHRSA", keys.Private));
                Pkcs12Store store = new Pkcs12StoreBuilder().Build();
                store.SetKeyEntry(name ?? "id", new AsymmetricKeyEntry(keys.Private), new[] { new X509CertificateEntry(cert) });
                using (FileStream fs = File.Create(file))
                {
                    store.Save(fs, (password ?? string.Empty).ToCharArray(), new SecureRandom());
                }
                return R_SUCCESS;
            }
            catch (IOException) { return R_CREATE_OUTFILE; }
            catch (UnauthorizedAccessException) { return R_CREATE_OUTFILE; }
        }

        /// <summary>Writes the certificate of a digital ID (DER) for distribution.</summary>
        private static int ExportCertificate(string certFile, string idFile, string password)
        {
            if (!File.Exists(idFile)) return R_OPEN_INFILE;
            try
            {
                Pkcs12Store store = new Pkcs12StoreBuilder().Build();
                using (FileStream fs = File.OpenRead(idFile)) store.Load(fs, (password ?? string.Empty).ToCharArray());
                string alias = store.Aliases.Cast<string>().First(a => store.IsKeyEntry(a));
                File.WriteAllBytes(certFile, store.GetCertificate(alias).Certificate.GetEncoded());
                return R_SUCCESS;
            }
            catch (IOException) { return R_INVALID_PARAM; }
            catch (Exception e) when (e is InvalidOperationException || e is ArgumentException) { return R_INVALID_PARAM; }
        }

        #endregion

        #region Monitor channel

        private sealed class MonitorChannel
        {
            public NamedPipeServerStream Pipe;
            public readonly ManualResetEvent Connected = new ManualResetEvent(false);
            public bool Closed;

            /// <summary>Sends a callback and returns the client's reply (null when the channel is gone).</summary>
            public WireReader Call(byte[] callback)
            {
                lock (this)
                {
                    if (Closed) return null;
                    if (!Connected.WaitOne(5000)) { Closed = true; return null; }   // its client never came
                    try
                    {
                        Wire.WriteFrame(Pipe, callback);
                        byte[] reply = Wire.ReadFrame(Pipe);
                        if (reply == null) { Closed = true; return null; }
                        WireReader r = new WireReader(reply);
                        return r.UInt32() == FuncEventReturn ? r : null;
                    }
                    catch (IOException) { Closed = true; return null; }
                }
            }

            public void Close()
            {
                lock (this)
                {
                    try
                    {
                        if (!Closed && Connected.WaitOne(0)) Wire.WriteFrame(Pipe, new WireWriter().UInt32(FuncReturn).Int32(0).ToArray());
                    }
                    catch (IOException) { }
                    Closed = true;
                    Pipe.Dispose();
                }
            }
        }

        /// <summary>CallMethod(0, -1): opens "&lt;pipe&gt;_Mon" before answering.</summary>
        private int StartMonitor()
        {
            string name = Program.PipeNameOf(pipe) + "_Mon";
            string evt = Program.EventNameOf(pipe) + "_Mon";
            MonitorChannel m = new MonitorChannel { Pipe = Program.CreateServer(name, evt) };
            ownMonitors.Add(m);
            lock (Monitors) Monitors.Add(m);
            Thread t = new Thread(() =>
            {
                try { m.Pipe.WaitForConnection(); m.Connected.Set(); }
                catch (Exception) { m.Closed = true; }
            });
            t.IsBackground = true;
            t.Start();
            Program.SignalReady(evt);
            return R_SUCCESS;
        }

        #endregion

        #region Printing

        /// <summary>
        /// Sends a callback to the client (its PrintJobMonitor) and then to every open
        /// PrinterMonitor channel; returns the last cancel/dispose response, else 0.
        /// </summary>
        private int Callback(Func<WireWriter> build, Action<WireReader> readExtra)
        {
            int response = 0;
            Wire.WriteFrame(pipe, build().ToArray());
            byte[] reply = Wire.ReadFrame(pipe);
            if (reply == null) throw new IOException("client closed the pipe during a callback");
            WireReader r = new WireReader(reply);
            if (r.UInt32() == FuncEventReturn)
            {
                if (readExtra != null) readExtra(r);
                int v = r.Int32();
                if (v != 0) response = v;
            }
            MonitorChannel[] monitors;
            lock (Monitors) monitors = Monitors.ToArray();
            foreach (MonitorChannel m in monitors)
            {
                WireReader mr = m.Call(build().ToArray());
                if (mr == null) continue;
                if (readExtra != null) readExtra(mr);
                int v = mr.Int32();
                if (v != 0) response = v;
            }
            return response;
        }

        private int PrintCall(int job, int member, WireReader args, WireWriter result)
        {
            string input, output = null, temp = null;
            if (member == 14)
            {
                byte[] data = args.Bytes();
                string ext = args.String();
                temp = Path.Combine(Path.GetTempPath(), "bepprint-" + Guid.NewGuid().ToString("N") + (ext.StartsWith(".") || ext.Length == 0 ? ext : "." + ext));
                File.WriteAllBytes(temp, data);
                input = temp;
            }
            else
            {
                input = args.String();
                if (member == 1) output = args.String();
            }
            try
            {
                byte[] pdf;
                int code = Print(job, input, ref output, out pdf);
                if (code == R_SUCCESS && member != 1) result.Bytes(pdf);
                return code;
            }
            finally
            {
                if (temp != null) File.Delete(temp);
            }
        }

        private void SetResult(int job, int conversion, int printer)
        {
            Store(job, 8, BitConverter.GetBytes(conversion));
            Store(job, 9, new WireWriter().String(ConversionMessages.ContainsKey(conversion) ? ConversionMessages[conversion] : "").ToArray());
            Store(job, 10, BitConverter.GetBytes(printer));
            Store(job, 11, new WireWriter().String(PrinterMessages.ContainsKey(printer) ? PrinterMessages[printer] : "").ToArray());
        }

        /// <summary>Prints input to a PDF; output null = give the PDF back only.</summary>
        private int Print(int job, string input, ref string output, out byte[] pdf)
        {
            pdf = null;
            int settings = 0x10000 * job + 2;
            if (string.IsNullOrEmpty(input) || !File.Exists(input))
            {
                SetResult(job, CR_OPEN_DOC, PR_SUCCESS);
                return R_OPEN_INFILE;
            }

            // The pages printed: a PDF's own pages, any other document on one page.
            PdfDocument source = null;
            bool isPdf = IsPdf(input);
            if (isPdf)
            {
                try { source = PdfReader.Open(input, PdfDocumentOpenMode.Import); }
                catch (PdfReaderException) { SetResult(job, CR_PASSWORD_PROTECTED, PR_SUCCESS); return R_CONVERSION_FAILED; }
                catch (Exception) { SetResult(job, CR_OPEN_DOC, PR_SUCCESS); return R_CONVERSION_FAILED; }
            }
            // A file that is not a PDF is not converted here. It becomes one blank Letter page
            // (612 by 792 points) that carries only the text lines from Render, unlike a
            // conversion by the engine, which lays out the document's own content.
            int pageCount = source != null ? source.PageCount : 1;
            double width = source != null ? source.Pages[0].Width.Point : 612, height = source != null ? source.Pages[0].Height.Point : 792;

            int uID = Interlocked.Increment(ref lastJob);
            Process self = Process.GetCurrentProcess();
            string outName = output ?? string.Empty;
            int uiFlags = (GetBool(settings, 55) ? 1 : 0) | (GetBool(settings, 56) ? 2 : 0) | (GetBool(settings, 57) ? 4 : 0);

            int response = Callback(() => new WireWriter().UInt32(CallbackPrinterInit).Int32(uID).String(outName).Int32(self.Id).Int32(uID)
                    .Double(width).Double(height).String(self.ProcessName).Int32(uiFlags),
                r => { outName = r.String(); uiFlags = r.Int32(); });
            for (int b = 0; b < 3; b++) if (GetBool(settings, 55 + b) != ((uiFlags >> b & 1) != 0)) Store(settings, 55 + b, new[] { (byte)(uiFlags >> b & 1) });   // the monitors' UI flags become the job's
            int canceled = 0;
            if (response == MON_CANCEL || response == MON_DISPOSE) canceled = CR_CANCELED_INIT;
            if (canceled == 0)
            {
                response = Callback(() => new WireWriter().UInt32(CallbackPrinterStart).Int32(uID), null);
                if (response == MON_CANCEL || response == MON_DISPOSE) canceled = CR_CANCELED_INIT;
            }
            for (int i = 0; canceled == 0 && i < pageCount; i++)
            {
                int page = i;
                response = Callback(() => new WireWriter().UInt32(CallbackPageStart).Int32(uID).Int32(page), null);
                if (response == MON_CANCEL || response == MON_DISPOSE) canceled = CR_CANCELED_PRINT;
            }

            int code = R_SUCCESS;
            if (canceled != 0)
            {
                code = R_CANCELED;
                SetResult(job, canceled, PR_CANCELED);
            }
            else
            {
                try
                {
                    pdf = Render(job, settings, input, source);
                    if (output != null)
                    {
                        if (outName.Length > 0) output = outName;
                        File.WriteAllBytes(output, pdf);
                    }
                    SetResult(job, CR_SUCCESS, PR_SUCCESS);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
                {
                    code = R_CREATE_OUTFILE;
                    SetResult(job, CR_CONVERSION, PR_CREATE_OUTFILE);
                }
            }
            Callback(() => new WireWriter().UInt32(CallbackPrinterEnd).Int32(uID).Int32(code), null);
            return code;
        }

        private static bool IsPdf(string file)
        {
            using (FileStream fs = File.OpenRead(file))
            {
                byte[] head = new byte[1024];
                int n = fs.Read(head, 0, head.Length);
                return Encoding.ASCII.GetString(head, 0, n).Contains("%PDF-");
            }
        }

        /// <summary>
        /// The printed PDF: the input's pages (a PDF's own, else one page), a text block naming the
        /// input and every PDF setting received, the metadata, watermarks, stamps and security set.
        /// </summary>
        private byte[] Render(int job, int settings, string input, PdfDocument source)
        {
            Program.EnsureFonts();
            PdfDocument doc = new PdfDocument();
            doc.Options.CompressContentStreams = false;
            if (source != null)
                foreach (PdfPage p in source.Pages) doc.AddPage(p);
            else
                doc.AddPage().Size = PdfSharp.PageSize.Letter;

            List<string> lines = new List<string> { "Printed from: " + input };
            string banner = GetString(job, 7);
            if (banner.Length > 0) lines.Add("Banner: " + banner);
            lines.Add("Unlicensed trial");
            lines.AddRange(SettingLines(settings));

            // In this stub only the metadata, the watermarks, the stamps and the two passwords
            // change the output. All other settings, such as signature, image, font embedding and
            // conformance, appear only as text lines on the first page and are not applied, unlike
            // the engine, whose settings shape the file it writes.
            if (GetBool(settings, 46))
            {
                if (GetString(settings, 48).Length > 0) doc.Info.Title = GetString(settings, 48);
                if (GetString(settings, 49).Length > 0) doc.Info.Author = GetString(settings, 49);
                if (GetString(settings, 50).Length > 0) doc.Info.Subject = GetString(settings, 50);
                if (GetString(settings, 51).Length > 0) doc.Info.Keywords = GetString(settings, 51);
                if (GetString(settings, 47).Length > 0) doc.Info.Creator = GetString(settings, 47);
            }

            for (int i = 0; i < doc.PageCount; i++)
            {
                using (XGraphics g = XGraphics.FromPdfPage(doc.Pages[i], XGraphicsPdfPageOptions.Append))
                {
                    if (i == 0)
                    {
                        XFont font = new XFont("Arial", 9, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
                        double y = 24;
                        foreach (string line in lines)
                        {
                            g.DrawString(line, font, XBrushes.Black, new XPoint(24, y));
                            y += 11;
                        }
                    }
                    foreach (int w in IndexesOf(settings, 20))
                    {
                        if (!GetBool(settings, 20, w) || (GetBool(settings, 26, w) && i > 0)) continue;
                        DrawWatermark(g, doc.Pages[i], settings, w);
                    }
                    foreach (int s in IndexesOf(settings, 36))
                    {
                        string image = GetString(settings, 37, s);
                        if (!GetBool(settings, 36, s) || (GetBool(settings, 41, s) && i > 0) || !File.Exists(image)) continue;
                        using (XImage img = XImage.FromFile(image))
                        {
                            double zoom = GetInt(settings, 45, s) > 0 ? GetInt(settings, 45, s) / 100.0 : 1.0;
                            g.DrawImage(img, GetDouble(settings, 42, s) * 72, GetDouble(settings, 43, s) * 72, img.PointWidth * zoom, img.PointHeight * zoom);
                        }
                    }
                }
            }

            if (GetBool(settings, 11))
            {
                string user = GetString(settings, 13), owner = GetString(settings, 14);
                if (user.Length > 0) doc.SecuritySettings.UserPassword = user;
                if (owner.Length > 0) doc.SecuritySettings.OwnerPassword = owner;
            }

            using (MemoryStream ms = new MemoryStream())
            {
                doc.Save(ms, false);
                return ms.ToArray();
            }
        }

        private void DrawWatermark(XGraphics g, PdfPage page, int settings, int w)
        {
            string text = GetString(settings, 21, w);
            if (text.Length == 0) return;
            string fontName = GetString(settings, 22, w);
            int size = GetInt(settings, 23, w);
            uint ole = (uint)GetInt(settings, 24, w);   // 0x00BBGGRR
            int opacity = GetInt(settings, 34, w);
            XColor color = XColor.FromArgb(opacity > 0 && opacity < 100 ? opacity * 255 / 100 : 255,
                (int)(ole & 0xFF), (int)((ole >> 8) & 0xFF), (int)((ole >> 16) & 0xFF));
            XFont font = new XFont(fontName.Length > 0 ? fontName : "Arial", size > 0 ? size : 48, XFontStyleEx.Regular, new XPdfFontOptions(PdfFontEncoding.WinAnsi));
            XGraphicsState state = g.Save();
            g.TranslateTransform(page.Width.Point / 2 + GetDouble(settings, 32, w) * 72, page.Height.Point / 2 + GetDouble(settings, 33, w) * 72);
            g.RotateTransform(-GetInt(settings, 25, w));
            XSize extent = g.MeasureString(text, font);
            if (GetBool(settings, 28, w))
            {
                XGraphicsPath path = new XGraphicsPath();
                path.AddString(text, font.FontFamily, XFontStyleEx.Regular, font.Size, new XPoint(-extent.Width / 2, extent.Height / 4), XStringFormats.Default);
                g.DrawPath(new XPen(color), path);
            }
            else
            {
                g.DrawString(text, font, new XSolidBrush(color), new XPoint(-extent.Width / 2, extent.Height / 4));
            }
            g.Restore(state);
        }

        /// <summary>"Name: value" for every PDF/printer setting that has a value for this job.</summary>
        private IEnumerable<string> SettingLines(int settings)
        {
            foreach (KeyValuePair<int, string> s in SettingNames)
            {
                char type = s.Value[0];
                bool indexed = s.Value[1] == '*';
                string name = s.Value.Substring(indexed ? 2 : 1);
                if (name.Contains("Password")) continue;   // never written into the output
                foreach (int? index in indexed ? IndexesOf(settings, s.Key).Select(i => (int?)i) : new int?[] { null })
                {
                    if (Lookup(settings, s.Key, IndexArgs(index)) == null) continue;
                    string value;
                    switch (type)
                    {
                        case 'S': value = GetString(settings, s.Key, index); break;
                        case 'B': value = GetBool(settings, s.Key, index) ? "true" : "false"; break;
                        case 'D': value = GetDouble(settings, s.Key, index).ToString(System.Globalization.CultureInfo.InvariantCulture); break;
                        default: value = GetInt(settings, s.Key, index).ToString(System.Globalization.CultureInfo.InvariantCulture); break;
                    }
                    yield return name + (index.HasValue ? "[" + index.Value + "]" : "") + ": " + value;
                }
            }
        }

        #endregion
    }
}
