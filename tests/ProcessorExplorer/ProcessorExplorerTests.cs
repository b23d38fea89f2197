extern alias ProcessorExplorerApp;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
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
    /// 018's jobs outside WPF, through its ProcessorProgram as MainWindow joins it: a program of
    /// rows run on a PDF (Run), compiled (Build Exe) and saved as C# and VB.NET projects (Save
    /// Project), each giving the same PDF.
    /// </summary>
    public class ProcessorExplorerTests
    {
        /// <summary>
        /// The steps' interpreters under their functions' names, as FunctionFormRegistry joins
        /// them from the steps' forms (WPF pages, which can't be made here).
        /// </summary>
        static PE.ProgramInterpreterRegistry Interpreters()
        {
            PE.ProgramInterpreterRegistry registry = new PE.ProgramInterpreterRegistry();
            registry.Register(PE.ProcRotatePages.FunctionName, new PE.RotatePagesInterpreter());
            registry.Register(PE.ProcSetDocInfo.FunctionName, new PE.SetDocInfoInterpreter());
            registry.Register(PE.ProcAppendBookmark.FunctionName, new PE.AppendBookmarkInterpreter());
            registry.Register(PE.ProcAddHighlightAnnot.FunctionName, new PE.AddHighlightAnnotInterpreter());
            registry.Register(PE.ProcAddNoteAnnot.FunctionName, new PE.AddNoteAnnotInterpreter());
            registry.Register(PE.ProcClose.FunctionName, new PE.CloseDocInterpreter());
            return registry;
        }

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

        /// <summary>MainWindow's ProcessorProgram (not OEM), with its messages failing the test.</summary>
        static PE.ProcessorProgram NewProgram(List<string> rows)
        {
            return new PE.ProcessorProgram(rows, false, Interpreters(), PE.ProjectGenerator.GetInstallDir(),
                () => Assert.Fail("Internal error"), name => Assert.Fail(name + " already exists"));
        }

        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pe018-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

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
                        annots.Add(annot.GetName("/Subtype") + " " + annot.GetRectangle("/Rect").X1.ToString("F2", CultureInfo.InvariantCulture) + " " + annot.GetString("/Contents"));
                    }
                    annots.Sort(StringComparer.Ordinal);
                    parts.Add("page rot " + page.Rotate + " " + string.Join(",", annots));
                }
                return string.Join("\n", parts);
            }
        }

        /// <summary>
        /// The built program's RunProgram, as its Run button and its command line call it. Loaded
        /// by path: each build is its own TestProcessor assembly.
        /// </summary>
        static bool RunBuilt(string exe, string typeName, string input, string output)
        {
            MethodInfo run = Assembly.LoadFile(exe).GetType(typeName, true).GetMethod("RunProgram");
            return (bool)run.Invoke(null, new object[] { input, output, "", true });
        }

        [Fact]
        public void RunAndBuiltExeGiveTheSamePdf()
        {
            // The program's processor starts its helper directly; DirectLaunch sets the helper's
            // ready event, which can't cross processes under Mono.
            DirectLaunch.Prepare();
            string dir = NewDir();
            string input = TwoPagePdf(dir);
            List<string> rows = Rows();
            PE.ProgramInterpreterRegistry interpreters = Interpreters();
            bool hardcoded = false;
            foreach (string data in rows)
            {
                FuncReadStream stream = new FuncReadStream(data);
                string name = stream.ReadString();
                Assert.True(interpreters.Validate(name, stream, ref hardcoded), name);
            }
            Assert.False(hardcoded);
            PE.ProcessorProgram program = NewProgram(rows);

            string viaRun = Path.Combine(dir, "run.pdf");
            int functionIndex = 0;
            program.Run(input, viaRun, "", ref functionIndex);
            Assert.Equal(rows.Count, functionIndex);
            Assert.Equal(Expected, Describe(viaRun));

            string exe = Path.Combine(dir, "TestProcessor.exe");
            Assert.True(program.DoBuildExe(exe));
            string viaExe = Path.Combine(dir, "exe.pdf");
            Assert.True(RunBuilt(exe, "TestProcessor.Program", input, viaExe));
            Assert.Equal(Expected, Describe(viaExe));

            // A step that fails stops the run there, and functionIndex names its row.
            rows.Insert(1, Row(PE.ProcRotatePages.FunctionName, s => { s.WriteInt(5); s.WriteInt(5); s.WriteInt(0); }));
            functionIndex = 0;
            Assert.Throws<PDFProcessorException>(() => program.Run(input, Path.Combine(dir, "bad.pdf"), "", ref functionIndex));
            Assert.Equal(1, functionIndex);
        }

        [Fact]
        public void SavedCsharpAndVbNetProjectsBuildAndGiveThePdf()
        {
            DirectLaunch.Prepare();
            string dir = NewDir();
            string input = TwoPagePdf(dir);
            PE.ProcessorProgram program = NewProgram(Rows());

            string cs = Path.Combine(dir, "cs"), vb = Path.Combine(dir, "vb");
            Directory.CreateDirectory(cs);
            Directory.CreateDirectory(vb);
            Assert.True(program.DoSaveProject("C#", cs));
            Assert.True(program.DoSaveProject("VB.NET", vb));

            foreach (string[] project in new[] { new[] { cs, "TestProcessor.Program" }, new[] { vb, "TestProcessor.TestProcessor" } })
            {
                string log;
                Assert.True(ChildProcess.Run("dotnet", "build TestProcessor.sln" + ChildProcess.NoBuildServers, project[0], out log) == 0, log);
                string output = Path.Combine(project[0], "out.pdf");
                Assert.True(RunBuilt(Path.Combine(project[0], "bin", "Debug", "net48", "TestProcessor.exe"), project[1], input, output));
                Assert.Equal(Expected, Describe(output));
            }

            // A second save into the same folder names the first file it would overwrite and
            // writes nothing.
            List<string> existing = new List<string>();
            PE.ProcessorProgram again = new PE.ProcessorProgram(Rows(), false, Interpreters(), PE.ProjectGenerator.GetInstallDir(),
                () => Assert.Fail("Internal error"), existing.Add);
            Assert.False(again.DoSaveProject("C#", cs));
            Assert.Equal(new[] { Path.Combine(cs, "AssemblyInfo.cs") }, existing);
        }
    }
}
