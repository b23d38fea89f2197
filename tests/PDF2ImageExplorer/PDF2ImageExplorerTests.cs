using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using Microsoft.CSharp;
using PDF2ImageExplorer;
using PdfSharp.Pdf;
using TORMENEX.easyPDF.PDFConverter;
using Tests.Support;
using Xunit;

namespace Tests.PDF2ImageExplorerTests
{
    /// <summary>
    /// 014's Build Exe and Save Project jobs outside WPF: its code generators and ProjectGenerator
    /// give the program, which is compiled and run on a PDF through the stand-in converter.
    /// </summary>
    public class PDF2ImageExplorerTests
    {
        private const string JpegExt = "jpg", JpegFilter = "JPEG Files|*.jpg;*.jpeg";

        /// <summary>
        /// The body MainWindow.GenerateMainCode writes (no licence key: not OEM) for JPEG, or for
        /// a multi-page TIFF with LZW; the defaults of the window for the other fields.
        /// </summary>
        private static string Body(PDF2ImageExplorer.ICodeGenerator gen, bool gui, bool tiff)
        {
            if (!gui)
            {
                gen.DeclareAndConstruct("PDFConverter", "converter");
                gen.End();
                gen.Try();
            }
            gen.DeclareAndAssign("PDF2Image", "pdf2image");
            gen.MemberProperty("converter", "PDF2Image");
            gen.End();
            gen.SetProperty("pdf2image", "ImageFormat");
            gen.ArgEnum("cnvImageFormat", tiff ? "CNV_IMAGE_FMT_TIFF" : "CNV_IMAGE_FMT_JPEG");
            gen.End();
            gen.SetProperty("pdf2image", "ImageColor");
            gen.ArgEnum("cnvImageColor", "CNV_IMAGE_CLR_24BIT");
            gen.End();
            if (tiff)
            {
                gen.SetProperty("pdf2image", "TiffCompression");
                gen.ArgEnum("cnvTiffCompression", "CNV_TIFF_COMPRESSION_LZW");
                gen.End();
                gen.SetProperty("pdf2image", "TiffResolutionX");
                gen.ArgInt(200);
                gen.End();
                gen.SetProperty("pdf2image", "TiffResolutionY");
                gen.ArgInt(100);
                gen.End();
                gen.SetProperty("pdf2image", "TiffMultiPage");
                gen.ArgBool(true);
                gen.End();
            }
            else
            {
                gen.SetProperty("pdf2image", "ImageQuality");
                gen.ArgInt(85);
                gen.End();
                gen.SetProperty("pdf2image", "ImageResolution");
                gen.ArgInt(72);
                gen.End();
            }
            gen.SetProperty("pdf2image", "AddPageNumberForSingleFileOutput");
            gen.ArgBool(false);
            gen.End();
            gen.SetProperty("pdf2image", "MinimumPageNumberDigits");
            gen.ArgInt(3);
            gen.End();
            gen.SetProperty("pdf2image", "PageNumberSeparator");
            gen.ArgString("_");
            gen.End();
            gen.SetProperty("pdf2image", "PageConversionTimeout");
            gen.ArgInt(300000);
            gen.End();
            gen.SetProperty("pdf2image", "FileConversionTimeout");
            gen.ArgInt(600000);
            gen.End();
            gen.Call("pdf2image", "Convert");
            gen.ArgVariable("inputFileName");
            gen.ArgVariable("outputFileName");
            gen.ArgString("");
            gen.ArgInt(1);
            gen.ArgInt(-1);
            gen.End();
            if (!gui)
            {
                gen.Catch("PDFConverterException", "ex");
                gen.WriteExceptionToConsole("ex");
                gen.Finally();
                gen.CallDispose("converter");
                gen.End();
                gen.EndTry();
            }
            return gen.ToString();
        }

        /// <summary>MainWindow.GenerateMainCode("C#", gui): its header, the body, its footer.</summary>
        private static string CsMain(bool gui, bool tiff)
        {
            PDF2ImageExplorer.ICodeGenerator gen = new CsharpGenerator();
            gen.Tab(); gen.Tab(); gen.Tab();
            string begin = !gui
                ? "using TORMENEX.easyPDF.PDFConverter;\r\n\r\nnamespace TestPDF2Image\r\n{\r\n   class Program\r\n   {\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length != 2)\r\n            return;\r\n\r\n         string inputFileName = args[0];\r\n         string outputFileName = args[1];\r\n"
                : "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.PDFConverter;\r\n\r\nnamespace TestPDF2Image\r\n{\r\n   class Program\r\n   {\r\n      public static void RunProgram(PDFConverter converter, string inputFileName, string outputFileName)\r\n      {\r\n";
            string end = gui
                ? "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length == 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            PDFConverter converter = new PDFConverter();\r\n            try\r\n            {\r\n               RunProgram(converter, inputFileName, outputFileName);\r\n            }\r\n            catch(PDFConverterException ex)\r\n            {\r\n               System.Console.WriteLine(ex.Message);\r\n            }\r\n            finally\r\n            {\r\n               converter.Dispose();\r\n            }\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n"
                : "      }\r\n   }\r\n}\r\n";
            return begin + Body(gen, gui, tiff) + end;
        }

        /// <summary>MainWindow.GenerateMainCode("VB.NET", true).</summary>
        private static string VbMainGui()
        {
            PDF2ImageExplorer.ICodeGenerator gen = new VBNetGenerator();
            gen.Tab(); gen.Tab();
            string begin = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.PDFConverter\r\n\r\nModule TestPDF2Image\r\n   Public Sub RunProgram(converter As PDFConverter, inputFileName As String, outputFileName As String)\r\n";
            string end = "   End Sub\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length = 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         Dim converter As New PDFConverter()\r\n         Try\r\n            RunProgram(converter, inputFileName, outputFileName)\r\n         Catch ex As PDFConverterException\r\n            System.Console.WriteLine(ex.Message)\r\n         Finally\r\n            converter.Dispose()\r\n         End Try\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n";
            return begin + Body(gen, true, false) + end;
        }

        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdf2image-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string MakePdf(string dir, int pages)
        {
            string path = Path.Combine(dir, "input.pdf");
            using (PdfDocument doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++) doc.AddPage();
                doc.Save(path);
            }
            return path;
        }

        private static CompilerResults Compile(string exe, params string[] sources)
        {
            // As MainWindow.DoBuildExe.
            CompilerParameters cp = new CompilerParameters();
            cp.ReferencedAssemblies.Add(Path.Combine(ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.PDFConverter.dll"));
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add("System.Drawing.dll");
            cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            cp.GenerateExecutable = true;
            cp.CompilerOptions = "/optimize /platform:x86 /target:winexe";
            cp.OutputAssembly = exe;
            return new CSharpCodeProvider().CompileAssemblyFromSource(cp, sources);
        }

        private static string Errors(CompilerResults r)
        {
            string s = "";
            foreach (CompilerError e in r.Errors) if (!e.IsWarning) s += e + "\n";
            return s;
        }

        [Fact]
        public void BuildExe_GeneratedCSharpCompilesAndConverts()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string input = MakePdf(dir, 2);
            ProjectGenerator projectGen = new ProjectGenerator();

            // Build Exe: ProjectGenerator's files and the GUI main code; the DLL beside the exe.
            string exe = Path.Combine(dir, "TestPDF2Image.exe");
            File.Copy(Path.Combine(ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.PDFConverter.dll"), Path.Combine(dir, "TORMENEX.easyPDF.PDFConverter.dll"), true);
            CompilerResults built = Compile(exe, projectGen.GetCsAssembly(), projectGen.GetCsForm(), projectGen.GetCsFormDesigner(JpegExt, JpegFilter), CsMain(true, false));
            Assert.True(Errors(built) == "", Errors(built));

            // The exe's RunProgram, as its Run button and Main call it, converts both pages.
            string output = Path.Combine(dir, "out.jpg");
            PDFConverter converter = new PDFConverter();
            converter.LaunchTimeout = 15000;
            try
            {
                Type program = Assembly.LoadFrom(exe).GetType("TestPDF2Image.Program", true);
                program.GetMethod("RunProgram").Invoke(null, new object[] { converter, input, output });
            }
            finally
            {
                converter.Dispose();
            }
            Assert.True(File.Exists(Path.Combine(dir, "out_001.jpg")));
            Assert.True(File.Exists(Path.Combine(dir, "out_002.jpg")));

            // View Code's console program (here for a multi-page TIFF) compiles as well.
            CompilerResults console = Compile(Path.Combine(dir, "Console.exe"), CsMain(false, true));
            Assert.True(Errors(console) == "", Errors(console));
        }

        [Fact]
        public void SaveProject_VbProjectBuildsAndConverts()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string input = MakePdf(dir, 2);
            ProjectGenerator projectGen = new ProjectGenerator();

            // The files MainWindow.DoSaveProject writes for VB.NET.
            string project = Path.Combine(dir, "project");
            Directory.CreateDirectory(project);
            File.WriteAllText(Path.Combine(project, "TestPDF2Image.vb"), VbMainGui());
            File.WriteAllText(Path.Combine(project, "FormRun.vb"), projectGen.GetVbForm());
            File.WriteAllText(Path.Combine(project, "FormRun.Designer.vb"), projectGen.GetVbFormDesigner(JpegExt, JpegFilter));
            File.WriteAllText(Path.Combine(project, "FormRun.resx"), projectGen.GetVisualStudioResx());
            File.WriteAllText(Path.Combine(project, "AssemblyInfo.vb"), projectGen.GetVbAssembly());
            File.WriteAllText(Path.Combine(project, "TestPDF2Image.sln"), projectGen.GetVbSln());
            File.WriteAllText(Path.Combine(project, "TestPDF2Image.vbproj"), projectGen.GetVbProj());

            string log;
            Assert.True(ChildProcess.Run("dotnet", "build TestPDF2Image.sln" + ChildProcess.NoBuildServers, project, out log) == 0, log);

            // The built program, given input and output, converts through the stand-in.
            string exe = Path.Combine(project, "bin", "Debug", "net48", "TestPDF2Image.exe");
            Assert.True(ChildProcess.Run("mono", "\"" + exe + "\" \"" + input + "\" \"" + Path.Combine(dir, "out.jpg") + "\"", Environment.CurrentDirectory, out log) == 0, log);
            Assert.True(File.Exists(Path.Combine(dir, "out_001.jpg")) && File.Exists(Path.Combine(dir, "out_002.jpg")), log);
        }
    }
}
