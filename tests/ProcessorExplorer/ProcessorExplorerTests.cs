extern alias ProcessorExplorerApp;

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.CSharp;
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
    /// 018's non-WPF work: a program of rows, stored as the forms store them, run through the
    /// interpreters, and the code its generators and ProjectGenerator write for it.
    /// </summary>
    public class ProcessorExplorerTests
    {
        // Function names and the interpreter each form registers for it (FunctionFormRegistry
        // does this from the WPF forms, which can't be made here).
        static readonly string[,] Functions =
        {
            { "Rotate Pages", "RotatePagesInterpreter" },
            { "Set Document Info", "SetDocInfoInterpreter" },
            { "Append Bookmark", "AppendBookmarkInterpreter" },
            { "Add Highlight Annotation", "AddHighlightAnnotInterpreter" },
            { "Add Note Annotation", "AddNoteAnnotInterpreter" },
            { "Close Document", "CloseDocInterpreter" },
        };

        static PE.ProgramInterpreterRegistry Interpreters()
        {
            PE.ProgramInterpreterRegistry registry = new PE.ProgramInterpreterRegistry();
            Assembly app = typeof(PE.ProgramInterpreterRegistry).Assembly;
            for (int i = 0; i < Functions.GetLength(0); i++)
                registry.Register(Functions[i, 0], (PE.IProgramInterpreter)Activator.CreateInstance(app.GetType("ProcessorExplorer." + Functions[i, 1]), true));
            return registry;
        }

        static string Row(string functionName, Action<FuncWriteStream> fields)
        {
            FuncWriteStream stream = new FuncWriteStream();
            stream.WriteString(functionName);
            fields(stream);
            return stream.ToString();
        }

        // The fields in the order each form's WriteToStream writes them.
        static readonly string[] Program =
        {
            Row("Rotate Pages", s => { s.WriteInt(0); s.WriteInt(-1); s.WriteInt(0); }),
            Row("Set Document Info", s => { s.WriteString("Quarterly report"); s.WriteString("Ann \"Q\" Smith"); s.WriteString("Sales, east"); s.WriteString("k1"); s.WriteString("Explorer"); s.WriteBool(false); }),
            Row("Append Bookmark", s => { s.WriteString("Chapter 1"); s.WriteInt(0); s.WriteInt(1); s.WriteInt(1); s.WriteBool(true); }),
            Row("Add Highlight Annotation", s => { s.WriteInt(0); s.WriteInt(0); s.WriteDouble(1); s.WriteInt(1); s.WriteDouble(1); s.WriteDouble(3); s.WriteDouble(1.5); s.WriteInt(0x00FFFF); s.WriteString("Look here"); s.WriteString("Check"); s.WriteString("Tester"); }),
            Row("Add Note Annotation", s => { s.WriteInt(0); s.WriteInt(-1); s.WriteDouble(20); s.WriteInt(2); s.WriteDouble(20); s.WriteInt(0xFF); s.WriteInt(5); s.WriteBool(false); s.WriteString("Note text"); s.WriteString("Subj"); s.WriteString("Tester"); }),
            Row("Close Document", s => { s.WriteBool(false); s.WriteBool(false); s.WriteBool(false); s.WriteString(""); s.WriteString(""); s.WriteInt(0); s.WriteInt(0); s.WriteInt(0); }),
        };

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

        /// <summary>What the steps change, page by page, read back with PDFsharp.</summary>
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
                        annots.Add(page.Annotations[i].Elements.GetName("/Subtype"));
                    annots.Sort(StringComparer.Ordinal);
                    parts.Add("page rot " + page.Rotate + " " + string.Join(",", annots));
                }
                return string.Join("\n", parts);
            }
        }

        /// <summary>MainWindow.RunProgram's sequence: OpenFile, every row's Run, Close.</summary>
        static void RunRows(PE.ProgramInterpreterRegistry interpreters, string input, string output)
        {
            // The loader is hosted in this process, so asking through it is quick.
            PDFProcessor processor = new PDFProcessor();
            processor.ForceUseLoader = true;
            using (PDFProcessorHandle handle = processor.OpenFile(input, output, ""))
            {
                try
                {
                    foreach (string data in Program)
                    {
                        FuncReadStream stream = new FuncReadStream(data);
                        interpreters.Run(stream.ReadString(), stream, handle);
                    }
                }
                finally
                {
                    try { handle.Close(); } catch { }
                }
            }
        }

        /// <summary>
        /// MainWindow.GenerateMainCode's body for the Build Exe / Save Project form (gui true,
        /// no OEM licence row).
        /// </summary>
        static string GenerateBody(PE.ICodeGenerator code, PE.ProgramInterpreterRegistry interpreters, int tabs)
        {
            for (int i = 0; i < tabs; i++)
                code.Tab();
            code.DeclareAndConstruct("PDFProcessor", "processor");
            code.End();
            code.Try();
            code.DeclareAndAssign("PDFProcessorHandle", "handle");
            code.Call("processor", "OpenFile");
            code.ArgVariable("inputFileName");
            code.ArgVariable("outputFileName");
            code.ArgVariable("password");
            code.End();
            code.Try();
            bool pageCountKnown = false;
            foreach (string data in Program)
            {
                FuncReadStream stream = new FuncReadStream(data);
                interpreters.GenerateCode(stream.ReadString(), stream, code, ref pageCountKnown);
            }
            code.Finally();
            code.Try();
            code.Call("handle", "Close");
            code.End();
            code.CatchAll();
            code.EndTry();
            code.CallDispose("handle");
            code.End();
            code.EndTry();
            code.Catch("PDFProcessorException", "ex");
            code.WriteExceptionToConsoleOrGui("ex");
            code.Return();
            code.ArgBool(false);
            code.End();
            code.EndTry();
            code.Return();
            code.ArgBool(true);
            code.End();
            return code.ToString();
        }

        // MainWindow.GenerateMainCode's C# and VB.NET frames for gui true.
        const string CsHead = "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.PDFProcessor;\r\n\r\nnamespace TestProcessor\r\n{\r\n   class Program\r\n   {\r\n      public static bool RunProgram(string inputFileName, string outputFileName, string password, bool console)\r\n      {\r\n";
        const string CsTail = "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length >= 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            string password = args.Length > 2 ? args[2] : string.Empty;\r\n            RunProgram(inputFileName, outputFileName, password, true);\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n";
        const string VbHead = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.PDFProcessor\r\n\r\nModule TestProcessor\r\n   Public Function RunProgram(inputFileName As String, outputFileName As String, password As String, console As Boolean) As Boolean\r\n";
        const string VbTail = "   End Function\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length >= 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         Dim password As String = String.Empty\r\n         If Args.Length > 2 Then\r\n            password = Args(2)\r\n         End If\r\n         RunProgram(inputFileName, outputFileName, password, True)\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n";

        [Fact]
        public void ProgramRunThroughInterpretersAndBuiltExeGiveTheSamePdf()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string input = TwoPagePdf(dir);
            PE.ProgramInterpreterRegistry interpreters = Interpreters();

            bool hardcoded = false;
            foreach (string data in Program)
            {
                FuncReadStream stream = new FuncReadStream(data);
                string name = stream.ReadString();
                Assert.True(interpreters.Validate(name, stream, ref hardcoded), name);
            }

            // Run, as MainWindow.RunProgram does.
            string viaRun = Path.Combine(dir, "run.pdf");
            RunRows(interpreters, input, viaRun);
            string expected = "Quarterly report|Ann \"Q\" Smith|Sales, east|k1\n" +
                "outline:Chapter 1\n" +
                "page rot 90 /Highlight,/Text\n" +
                "page rot 90 /Text";
            Assert.Equal(expected, Describe(viaRun));

            // Build Exe: the generated C# with ProjectGenerator's files, compiled as DoBuildExe does.
            // Its processor starts the helper directly; DirectLaunch sets the helper's ready event,
            // which can't cross processes under Mono.
            DirectLaunch.Prepare();
            PE.ProjectGenerator generator = new PE.ProjectGenerator();
            string main = CsHead + GenerateBody(new PE.CsharpGenerator(), interpreters, 3) + CsTail;
            CompilerParameters cp = new CompilerParameters();
            cp.ReferencedAssemblies.Add(Path.Combine(PE.ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.PDFProcessor.dll"));
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Drawing.dll");
            cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            cp.CompilerOptions = "/optimize /platform:x86 /target:winexe";
            cp.GenerateExecutable = true;
            cp.OutputAssembly = Path.Combine(dir, "TestProcessor.exe");
            CompilerResults result = new CSharpCodeProvider().CompileAssemblyFromSource(cp,
                generator.GetCsAssembly(), generator.GetCsFormRun(), generator.GetCsFormRunDesigner(),
                generator.GetCsFormPassword(), generator.GetCsFormPasswordDesigner(true), main);
            Assert.True(result.Errors.Count == 0, string.Join("\n", result.Errors.Cast<CompilerError>()) + "\n" + main);

            // The built program's RunProgram, as its command line calls it.
            string viaExe = Path.Combine(dir, "exe.pdf");
            Type program = Assembly.LoadFrom(cp.OutputAssembly).GetType("TestProcessor.Program");
            Assert.True((bool)program.GetMethod("RunProgram").Invoke(null, new object[] { input, viaExe, "", true }));
            Assert.Equal(expected, Describe(viaExe));
        }

        [Fact]
        public void SavedCsharpAndVbNetProjectsBuild()
        {
            EngineSetup.EnsureStarted();
            PE.ProjectGenerator generator = new PE.ProjectGenerator();

            // DoSaveProject's files per language, each folder built by the SDK's compilers.
            string cs = NewDir();
            File.WriteAllText(Path.Combine(cs, "Program.cs"), CsHead + GenerateBody(new PE.CsharpGenerator(), Interpreters(), 3) + CsTail);
            File.WriteAllText(Path.Combine(cs, "FormRun.cs"), generator.GetCsFormRun());
            File.WriteAllText(Path.Combine(cs, "FormRun.Designer.cs"), generator.GetCsFormRunDesigner());
            File.WriteAllText(Path.Combine(cs, "FormRun.resx"), generator.GetVisualStudioResxRun());
            File.WriteAllText(Path.Combine(cs, "FormPassword.cs"), generator.GetCsFormPassword());
            File.WriteAllText(Path.Combine(cs, "FormPassword.Designer.cs"), generator.GetCsFormPasswordDesigner(false));
            File.WriteAllText(Path.Combine(cs, "FormPassword.resx"), generator.GetVisualStudioResxPassword());
            File.WriteAllText(Path.Combine(cs, "AssemblyInfo.cs"), generator.GetCsAssembly());
            File.WriteAllText(Path.Combine(cs, "TestProcessor.sln"), generator.GetCsSln());
            File.WriteAllText(Path.Combine(cs, "TestProcessor.csproj"), generator.GetCsProj());

            string vb = NewDir();
            File.WriteAllText(Path.Combine(vb, "TestProcessor.vb"), VbHead + GenerateBody(new PE.VBNetGenerator(), Interpreters(), 2) + VbTail);
            File.WriteAllText(Path.Combine(vb, "FormRun.vb"), generator.GetVbFormRun());
            File.WriteAllText(Path.Combine(vb, "FormRun.Designer.vb"), generator.GetVbFormRunDesigner());
            File.WriteAllText(Path.Combine(vb, "FormRun.resx"), generator.GetVisualStudioResxRun());
            File.WriteAllText(Path.Combine(vb, "AssemblyInfo.vb"), generator.GetVbAssembly());
            File.WriteAllText(Path.Combine(vb, "FormPassword.vb"), generator.GetVbFormPassword());
            File.WriteAllText(Path.Combine(vb, "FormPassword.Designer.vb"), generator.GetVbFormPasswordDesigner());
            File.WriteAllText(Path.Combine(vb, "FormPassword.resx"), generator.GetVisualStudioResxPassword());
            File.WriteAllText(Path.Combine(vb, "TestProcessor.sln"), generator.GetVbSln());
            File.WriteAllText(Path.Combine(vb, "TestProcessor.vbproj"), generator.GetVbProj());

            foreach (string dir in new[] { cs, vb })
            {
                string log;
                Assert.True(ChildProcess.Run("dotnet", "build TestProcessor.sln" + ChildProcess.NoBuildServers, dir, out log) == 0, log);
                Assert.True(File.Exists(Path.Combine(dir, "bin", "Debug", "net48", "TestProcessor.exe")), dir);
            }
        }
    }
}
