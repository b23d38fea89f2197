using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using PdfSharp.Pdf.IO;
using PrinterExplorer;
using TORMENEX.easyPDF.Printer;
using Tests.Support;
using Xunit;

namespace Tests.PrinterExplorerApp
{
    /// <summary>
    /// 016's non-WPF work: the sample program its code generators and ProjectGenerator write for a
    /// print job (Build Exe, Save Project), and the strings its stamp and watermark editors keep.
    /// </summary>
    public class PrinterExplorerTests
    {
        // MainWindow.GenerateMainCode's frame around the statements when gui is set.
        const string CsHead = "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.Printer;\r\n\r\nnamespace TestPrinter\r\n{\r\n   class Program\r\n   {\r\n      public static bool RunProgram(string inputFileName, string outputFileName, bool console)\r\n      {\r\n";
        const string CsTail = "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length == 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            RunProgram(inputFileName, outputFileName, true);\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n";
        const string VbHead = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.Printer\r\n\r\nModule TestPrinter\r\n   Public Function RunProgram(inputFileName As String, outputFileName As String, console As Boolean) As Boolean\r\n";
        const string VbTail = "   End Function\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length = 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         RunProgram(inputFileName, outputFileName, True)\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n";

        /// <summary>
        /// The statements GenerateMainCode emits for the Automatic (PrintJob) choice with no page
        /// ticked and no OEM key, in its order.
        /// </summary>
        static string MainCode(PrinterExplorer.ICodeGenerator code, int tabs, string head, string tail)
        {
            for (int i = 0; i < tabs; i++)
                code.Tab();
            code.DeclareAndConstruct("Printer", "printer");
            code.End();
            code.Try();
            code.DeclareAndAssign("PrintJob", "printjob");
            code.MemberProperty("printer", "PrintJob");
            code.End();
            code.Call("printjob", "PrintOut");
            code.ArgVariable("inputFileName");
            code.ArgVariable("outputFileName");
            code.End();
            code.Catch("PrinterException", "ex");
            code.WriteExceptionToConsoleOrGui("ex");
            code.Return();
            code.ArgBool(false);
            code.End();
            code.Finally();
            code.CallDispose("printer");
            code.End();
            code.EndTry();
            code.Return();
            code.ArgBool(true);
            code.End();
            return head + code.ToString() + tail;
        }

        static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pe016-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void BuiltExePrintsAFileThroughTheEngine()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string exe = Path.Combine(dir, "TestPrinter.exe");
            string printerDll = typeof(Printer).Assembly.Location;

            // As DoBuildExe compiles it: assembly info, FormRun and the C# main code.
            ProjectGenerator projGen = new ProjectGenerator();
            CompilerParameters parameters = new CompilerParameters();
            parameters.ReferencedAssemblies.Add(printerDll);
            parameters.ReferencedAssemblies.Add("System.dll");
            parameters.ReferencedAssemblies.Add("System.Drawing.dll");
            parameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            parameters.GenerateExecutable = true;
            parameters.CompilerOptions = "/optimize /platform:x86 /target:winexe";
            parameters.OutputAssembly = exe;
            CompilerResults results = new CSharpCodeProvider().CompileAssemblyFromSource(parameters,
                projGen.GetCsAssembly(), projGen.GetCsForm(), projGen.GetCsFormDesigner("doc", "All Files|*.*"),
                MainCode(new CsharpGenerator(), 3, CsHead, CsTail));
            foreach (CompilerError error in results.Errors)
                Assert.True(error.IsWarning, error.ToString());
            // BuildExe puts the library beside the exe.
            File.Copy(printerDll, Path.Combine(dir, "TORMENEX.easyPDF.Printer.dll"));

            string input = Path.Combine(dir, "letter.txt");
            string output = Path.Combine(dir, "letter.pdf");
            File.WriteAllText(input, "Dear reader");
            MethodInfo run = Assembly.LoadFrom(exe).GetType("TestPrinter.Program").GetMethod("RunProgram");
            Assert.True((bool)run.Invoke(null, new object[] { input, output, true }));
            Assert.True(PdfReader.Open(output, PdfDocumentOpenMode.Import).PageCount > 0);

            // A missing input fails the job: the catch writes the message and RunProgram gives false.
            Assert.False((bool)run.Invoke(null, new object[] { Path.Combine(dir, "missing.txt"), output, true }));
        }

        [Fact]
        public void SavedVbProjectCompiles()
        {
            // The files DoSaveProject writes for VB.NET, compiled by the SDK's VB compiler in a
            // net48 project that takes its sources and imports from the saved TestPrinter.vbproj.
            string dir = NewDir();
            ProjectGenerator projGen = new ProjectGenerator();
            File.WriteAllText(Path.Combine(dir, "TestPrinter.vb"), MainCode(new VBNetGenerator(), 2, VbHead, VbTail));
            File.WriteAllText(Path.Combine(dir, "FormRun.vb"), projGen.GetVbForm());
            File.WriteAllText(Path.Combine(dir, "FormRun.Designer.vb"), projGen.GetVbFormDesigner("doc", "Word Files|*.doc;*.docx"));
            File.WriteAllText(Path.Combine(dir, "FormRun.resx"), projGen.GetVisualStudioResx());
            File.WriteAllText(Path.Combine(dir, "AssemblyInfo.vb"), projGen.GetVbAssembly());
            string vbproj = projGen.GetVbProj();
            string items = "";
            foreach (System.Text.RegularExpressions.Match m in System.Text.RegularExpressions.Regex.Matches(vbproj, "<(Compile|Import|EmbeddedResource) Include=\"([^\"]+)\""))
                items += string.Format("    <{0} Include=\"{1}\" />\n", m.Groups[1].Value, m.Groups[2].Value);
            File.WriteAllText(Path.Combine(dir, "Check.vbproj"),
                "<Project Sdk=\"Microsoft.NET.Sdk\">\n  <PropertyGroup>\n    <TargetFramework>net48</TargetFramework>\n" +
                "    <OutputType>WinExe</OutputType>\n    <RootNamespace>TestPrinter</RootNamespace>\n    <StartupObject>TestPrinter.TestPrinter</StartupObject>\n" +
                "    <GenerateAssemblyInfo>false</GenerateAssemblyInfo>\n    <EnableDefaultItems>false</EnableDefaultItems>\n" +
                "    <DisableImplicitNamespaceImports>true</DisableImplicitNamespaceImports>\n  </PropertyGroup>\n  <ItemGroup>\n" + items +
                "    <Reference Include=\"System.Windows.Forms\" />\n    <Reference Include=\"System.Drawing\" />\n" +
                "    <Reference Include=\"TORMENEX.easyPDF.Printer\" HintPath=\"" + typeof(Printer).Assembly.Location + "\" />\n" +
                "  </ItemGroup>\n</Project>\n");

            string log;
            Assert.True(ChildProcess.Run("dotnet", "build Check.vbproj" + ChildProcess.NoBuildServers, dir, out log) == 0, log);
            Assert.True(File.Exists(Path.Combine(dir, "bin", "Debug", "net48", "Check.exe")));
        }

        [Fact]
        public void FuncStreamKeepsStampAndWatermark()
        {
            // A stamp as PrnStamp.ReadFromForm writes it, read back in PrnPdfStamps' order.
            FuncWriteStream stamp = new FuncWriteStream();
            stamp.WriteString(@"C:\images\approved, final.jpg");
            stamp.WriteBool(true);
            stamp.WriteInt(2);
            stamp.WriteInt(0);
            stamp.WriteInt(1);
            stamp.WriteDouble(1.5);
            stamp.WriteInt(1);
            stamp.WriteDouble(0.25);
            stamp.WriteBool(true);
            stamp.WriteInt(0xFF00FF);
            stamp.WriteInt(80);
            FuncReadStream s = new FuncReadStream(stamp.ToString());
            Assert.Equal(@"C:\images\approved, final.jpg", s.ReadString());
            Assert.True(s.ReadBool());
            Assert.Equal(2, s.ReadInt());
            Assert.Equal(0, s.ReadInt());
            Assert.Equal(1, s.ReadInt());
            Assert.Equal(1.5, s.ReadDouble());
            Assert.Equal(1, s.ReadInt());
            Assert.Equal(0.25, s.ReadDouble());
            Assert.True(s.ReadBool());
            Assert.Equal(0xFF00FF, s.ReadInt());
            Assert.Equal(80, s.ReadInt());
            Assert.True(s.Eof);

            // A watermark as PrnWatermark.ReadFromForm writes it, read back in PrnPdfWatermarks' order;
            // an empty font name still takes its slot.
            FuncWriteStream watermark = new FuncWriteStream();
            watermark.WriteString("Draft, do not copy");
            watermark.WriteBool(false);
            watermark.WriteInt(1);
            watermark.WriteInt(1);
            watermark.WriteInt(0);
            watermark.WriteInt(2);
            watermark.WriteDouble(10);
            watermark.WriteInt(2);
            watermark.WriteDouble(-5.5);
            watermark.WriteString("");
            watermark.WriteInt(48);
            watermark.WriteInt(45);
            watermark.WriteBool(true);
            watermark.WriteInt(0xC0C0C0);
            watermark.WriteInt(30);
            FuncReadStream w = new FuncReadStream(watermark.ToString());
            Assert.Equal("Draft, do not copy", w.ReadString());
            Assert.False(w.ReadBool());
            Assert.Equal(1, w.ReadInt());
            Assert.Equal(1, w.ReadInt());
            Assert.Equal(0, w.ReadInt());
            Assert.Equal(2, w.ReadInt());
            Assert.Equal(10.0, w.ReadDouble());
            Assert.Equal(2, w.ReadInt());
            Assert.Equal(-5.5, w.ReadDouble());
            Assert.Equal("", w.ReadString());
            Assert.Equal(48, w.ReadInt());
            Assert.Equal(45, w.ReadInt());
            Assert.True(w.ReadBool());
            Assert.Equal(0xC0C0C0, w.ReadInt());
            Assert.Equal(30, w.ReadInt());
            Assert.Throws<Exception>(() => w.ReadInt());
        }
    }
}
