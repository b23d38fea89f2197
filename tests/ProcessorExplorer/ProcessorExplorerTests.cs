/*
 * Runs a six-row Processor Explorer program without WPF. Each row is a function name followed by
 * its fields in a FuncWriteStream string. The registry from Interpreters finds each name's
 * interpreter, which then validates the row, runs it on an open PDFProcessorHandle, or writes its
 * statements through a C# or VB.NET ICodeGenerator. Rows feeds the same data to all three paths,
 * so the PDF check in Describe and the expected code text trace the same values. The run path
 * needs the engine started first, and it validates every row before any file is opened.
 */
extern alias ProcessorExplorerApp;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TORMENEX.easyPDF.PDFProcessor;
using Tests.Support;
using Xunit;
using PE = ProcessorExplorerApp::ProcessorExplorer;
using FuncReadStream = ProcessorExplorerApp::PrinterExplorer.FuncReadStream;
using FuncWriteStream = ProcessorExplorerApp::PrinterExplorer.FuncWriteStream;

namespace Tests.ProcExplorer
{
    /// <summary>
    /// 018's work outside WPF, through the classes that MainWindow calls: a program of rows run on
    /// a PDF by the interpreters (Run), the code they write for it (View Code, Build Exe, Save
    /// Project) and the project file that ProjectGenerator saves beside it.
    /// </summary>
    public class ProcessorExplorerTests
    {
        /// <summary>
        /// The steps' interpreters under their functions' names, as FunctionFormRegistry joins
        /// them from the steps' forms (WPF pages, which can't be made here).
        /// </summary>
        static PE.ProgramInterpreterRegistry Interpreters()
        {
            // Only these six names are registered, one for each function used in Rows.
            PE.ProgramInterpreterRegistry registry = new PE.ProgramInterpreterRegistry();
            registry.Register(PE.ProcRotatePages.FunctionName, new PE.RotatePagesInterpreter());
            registry.Register(PE.ProcSetDocInfo.FunctionName, new PE.SetDocInfoInterpreter());
            registry.Register(PE.ProcAppendBookmark.FunctionName, new PE.AppendBookmarkInterpreter());
            registry.Register(PE.ProcAddHighlightAnnot.FunctionName, new PE.AddHighlightAnnotInterpreter());
            registry.Register(PE.ProcAddNoteAnnot.FunctionName, new PE.AddNoteAnnotInterpreter());
            registry.Register(PE.ProcClose.FunctionName, new PE.CloseDocInterpreter());
            return registry;
        }

        /// <summary>
        /// Builds one row the way the interpreters read it: the function name first, then the
        /// fields the lambda writes, returned as the stream's text. Callers take the name off with
        /// ReadString before handing the stream on.
        /// </summary>
        static string Row(string functionName, Action<FuncWriteStream> fields)
        {
            FuncWriteStream stream = new FuncWriteStream();
            stream.WriteString(functionName);
            fields(stream);
            return stream.ToString();
        }

        /// <summary>What a user enters: each row's fields in the order its form writes them.</summary>
        static List<string> Rows()
        {
            // Traced against the expected output: the rotate row's 0 and -1 become pages 0 to
            // pageCount - 1 with a 90-degree turn. The highlight's doubles 1, 1, 3 and 1.5 come
            // out as 72.0, 72.0, 216.0 and 108.0, each times 72. The note's -1 also reaches the
            // last page, so the note lands on both pages. The colours 0x00FFFF and 0xFF are
            // written as 0xFFFF and 0xFF. The text fields hold a quote, CR LF, tab and LF to
            // exercise escaping.
            return new List<string>
            {
                Row(PE.ProcRotatePages.FunctionName, s => { s.WriteInt(0); s.WriteInt(-1); s.WriteInt(0); }),
                Row(PE.ProcSetDocInfo.FunctionName, s => { s.WriteString("Quarterly report"); s.WriteString("Ann \"Q\" Smith"); s.WriteString("Sales, east\r\nand west"); s.WriteString("k1"); s.WriteString("Explorer"); s.WriteBool(false); }),
                Row(PE.ProcAppendBookmark.FunctionName, s => { s.WriteString("Chapter 1"); s.WriteInt(0); s.WriteInt(1); s.WriteInt(1); s.WriteBool(true); }),
                Row(PE.ProcAddHighlightAnnot.FunctionName, s => { s.WriteInt(0); s.WriteInt(0); s.WriteDouble(1); s.WriteInt(1); s.WriteDouble(1); s.WriteDouble(3); s.WriteDouble(1.5); s.WriteInt(0x00FFFF); s.WriteString("Look here"); s.WriteString("Check"); s.WriteString("Tester"); }),
                Row(PE.ProcAddNoteAnnot.FunctionName, s => { s.WriteInt(0); s.WriteInt(-1); s.WriteDouble(100.25); s.WriteInt(0); s.WriteDouble(20); s.WriteInt(0xFF); s.WriteInt(5); s.WriteBool(false); s.WriteString("Note\ttext\nline 2"); s.WriteString("Subj"); s.WriteString("Tester"); }),
                Row(PE.ProcClose.FunctionName, s => { s.WriteBool(false); s.WriteBool(false); s.WriteBool(false); s.WriteString(""); s.WriteString(""); s.WriteInt(0); s.WriteInt(0); s.WriteInt(0); }),
            };
        }

        /// <summary>
        /// What the rows give a two-page PDF, read back with PDFsharp: the annotations with their
        /// left edge in points and their text.
        /// </summary>
        const string Expected = "Quarterly report|Ann \"Q\" Smith|Sales, east\r\nand west|k1\n" +
            "outline:Chapter 1\n" +
            "page rot 90 /Highlight 72.00 Look here,/Text 100.25 Note\ttext\nline 2\n" +
            "page rot 90 /Text 100.25 Note\ttext\nline 2";

        /// <summary>
        /// A new folder under the temp path on each call, named with a GUID in format N, so runs
        /// never share in.pdf or out.pdf.
        /// </summary>
        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pe018-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Two blank pages, so the rotate and note rows have distinct first and last pages, and
        /// pages 5 to 5 lie outside the document.
        /// </summary>
        static string TwoPagePdf(string dir)
        {
            string path = Path.Combine(dir, "in.pdf");
            using (PdfDocument doc = new PdfDocument())
            {
                doc.AddPage();
                doc.AddPage();
                doc.Save(path);
            }
            return path;
        }

        /// <summary>
        /// Reduces a PDF to one text: the info fields joined by '|', the outline titles, then each
        /// page's rotation and each annotation's subtype, left edge and contents. The fifth info
        /// string (Explorer) is never read, so it plays no part in Expected.
        /// </summary>
        static string Describe(string path)
        {
            using (PdfDocument doc = PdfReader.Open(path, PdfDocumentOpenMode.Import))
            {
                List<string> parts = new List<string>();
                parts.Add(doc.Info.Title + "|" + doc.Info.Author + "|" + doc.Info.Subject + "|" + doc.Info.Keywords);
                parts.Add("outline:" + string.Join(",", doc.Outlines.Select(o => o.Title)));
                foreach (PdfPage page in doc.Pages)
                {
                    List<string> annots = new List<string>();
                    for (int i = 0; i < page.Annotations.Count; i++)
                    {
                        PdfDictionary.DictionaryElements annot = page.Annotations[i].Elements;
                        // Two decimals in the invariant culture, so 72 reads 72.00 and 100.25
                        // reads 100.25 under any current culture.
                        annots.Add(annot.GetName("/Subtype") + " " + annot.GetRectangle("/Rect").X1.ToString("F2", CultureInfo.InvariantCulture) + " " + annot.GetString("/Contents"));
                    }
                    // Ordinal sorting removes any dependence on the order the processor adds
                    // annotations; '/Highlight' sorts before '/Text', as on the first page in
                    // Expected.
                    annots.Sort(StringComparer.Ordinal);
                    parts.Add("page rot " + page.Rotate + " " + string.Join(",", annots));
                }
                return string.Join("\n", parts);
            }
        }

        [Fact]
        public void RowsRunThroughTheInterpretersChangeThePdf()
        {
            // The loader and engine folder must be set up before a PDFProcessor is made.
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string input = TwoPagePdf(dir);
            List<string> rows = Rows();
            PE.ProgramInterpreterRegistry interpreters = Interpreters();
            // Validate may set this through ref; after all six rows it must still be false.
            bool hardcoded = false;
            foreach (string data in rows)
            {
                FuncReadStream stream = new FuncReadStream(data);
                string name = stream.ReadString();
                // The function name is the assertion message, so a failure names its row.
                Assert.True(interpreters.Validate(name, stream, ref hardcoded), name);
            }
            Assert.False(hardcoded);

            // The loader is hosted in this process, so asking through it is quick.
            PDFProcessor processor = new PDFProcessor();
            processor.ForceUseLoader = true;
            string output = Path.Combine(dir, "out.pdf");
            using (PDFProcessorHandle handle = processor.OpenFile(input, output, ""))
            {
                foreach (string data in rows)
                {
                    FuncReadStream stream = new FuncReadStream(data);
                    // Each row gets a new stream; its name is read off first, and the interpreter
                    // reads the rest in the order Rows wrote them.
                    interpreters.Run(stream.ReadString(), stream, handle);
                }
                // The Close Document row sets how to close; the window closes after the rows.
                handle.Close();
            }
            // Checked only after the handle has been closed and disposed.
            Assert.Equal(Expected, Describe(output));

            // A row whose pages the document lacks fails with the processor's exception.
            using (PDFProcessorHandle handle = processor.OpenFile(input, Path.Combine(dir, "bad.pdf"), ""))
            {
                FuncReadStream bad = new FuncReadStream(Row(PE.ProcRotatePages.FunctionName, s => { s.WriteInt(5); s.WriteInt(5); s.WriteInt(0); }));
                Assert.Throws<PDFProcessorException>(() => interpreters.Run(bad.ReadString(), bad, handle));
            }

            // Where ',' is the decimal mark, a row keeps its numbers and the fields after them.
            CultureInfo culture = CultureInfo.CurrentCulture;
            // Rows() is called after the switch, so this row is both written and read under de-DE,
            // where 100.25 would be printed as 100,25.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                FuncReadStream note = new FuncReadStream(Rows()[4]);
                note.ReadString(); note.ReadInt(); note.ReadInt();
                Assert.Equal(100.25, note.ReadDouble());
                // The next field must still come back as 0, so reading the double left the stream
                // at the following field.
                Assert.Equal(0, note.ReadInt());
            }
            finally
            {
                // Restored in finally, so a failed assertion never leaves de-DE on this thread for
                // later tests.
                CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>The rows' code in a language, each row's statements after the other's.</summary>
        static string Generate(PE.ICodeGenerator code)
        {
            // Each language gets a new registry and a new pageCountKnown. The flag is passed
            // through every row, so the pageCount declaration appears once even though two rows
            // use it.
            PE.ProgramInterpreterRegistry interpreters = Interpreters();
            bool pageCountKnown = false;
            foreach (string data in Rows())
            {
                FuncReadStream stream = new FuncReadStream(data);
                interpreters.GenerateCode(stream.ReadString(), stream, code, ref pageCountKnown);
            }
            return code.ToString();
        }

        /// <summary>
        /// The Close Document row adds no line. Each other row gives one statement, and
        /// GetPageCount is declared just before the first row that needs the last page.
        /// </summary>
        [Fact]
        public void GeneratedCodeWritesTheRowsValues()
        {
            // Numbers as entered (100.25), text with its quotes, tabs and line breaks escaped.
            Assert.Equal(
                "int pageCount = handle.GetPageCount();\n" +
                "handle.RotatePages(0, pageCount - 1, prcPageRotation.PRC_ROT_90_DEG);\n" +
                "handle.SetDocumentInfo(\"Quarterly report\", \"Ann \\\"Q\\\" Smith\", \"Sales, east\\r\\nand west\", \"k1\", \"Explorer\");\n" +
                "handle.AppendBookmark(\"Chapter 1\", 0, 1, prcZoomType.PRC_ZOOMTYPE_FIT_PAGE, true);\n" +
                "handle.AddHighlight(0, 0, 72.0, 72.0, 216.0, 108.0, \"Look here\", \"Tester\", \"Check\", 0xFFFF);\n" +
                "handle.AddNote(0, pageCount - 1, 100.25, 20.0, \"Note\\ttext\\nline 2\", \"Tester\", \"Subj\", prcNoteIcon.PRC_NOTEICON_NOTE, 0xFF, false);\n",
                Generate(new PE.CsharpGenerator()));
            // VB.NET gets the same values with doubled quotes, vbCrLf, vbTab and vbLf joined by &,
            // hex as &H...UI, and True/False.
            Assert.Equal(
                "Dim pageCount As Integer = handle.GetPageCount()\n" +
                "handle.RotatePages(0, pageCount - 1, prcPageRotation.PRC_ROT_90_DEG)\n" +
                "handle.SetDocumentInfo(\"Quarterly report\", \"Ann \"\"Q\"\" Smith\", \"Sales, east\" & vbCrLf & \"and west\", \"k1\", \"Explorer\")\n" +
                "handle.AppendBookmark(\"Chapter 1\", 0, 1, prcZoomType.PRC_ZOOMTYPE_FIT_PAGE, True)\n" +
                "handle.AddHighlight(0, 0, 72.0, 72.0, 216.0, 108.0, \"Look here\", \"Tester\", \"Check\", &HFFFFUI)\n" +
                "handle.AddNote(0, pageCount - 1, 100.25, 20.0, \"Note\" & vbTab & \"text\" & vbLf & \"line 2\", \"Tester\", \"Subj\", prcNoteIcon.PRC_NOTEICON_NOTE, &HFFUI, False)\n",
                Generate(new PE.VBNetGenerator()));
        }

        /// <summary>
        /// EnsureStarted comes first, so the engine setup is in place before the install folder is
        /// asked for; both the C# and the VB project texts are checked.
        /// </summary>
        [Fact]
        public void SavedProjectsReferenceTheProcessorLibraryInTheInstallFolder()
        {
            EngineSetup.EnsureStarted();
            PE.ProjectGenerator generator = new PE.ProjectGenerator();
            ProjectFile.AssertReferencesLibrary(PE.ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.PDFProcessor", generator.GetCsProj(), generator.GetVbProj());
        }
    }
}
