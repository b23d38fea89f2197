using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;
using TORMENEX.easyPDF.PDFConverter;

namespace PDF2ImageExplorer
{
   /// <summary>
   /// The conversion that the window's settings describe, written out as the sample code that
   /// View Code shows, Build Exe compiles and Save Project saves. MainWindow hands in the
   /// settings it reads from its controls (as for Run), the output file's extension and filter
   /// for FormRun, the install folder, and the message it shows when a save would overwrite a
   /// file.
   /// </summary>
   public class ConverterProgram
   {
      private PDF2ImageSettings settings;
      private string outputExt;
      private string outputFilter;
      private string programPath;
      /// <summary>
      /// Told the name of a file that a save would overwrite; the save then stops.
      /// </summary>
      private Action<string> ErrorFileExists;

      public ConverterProgram(PDF2ImageSettings settings, string outputExt, string outputFilter, string programPath, Action<string> errorFileExists)
      {
         this.settings = settings;
         this.outputExt = outputExt;
         this.outputFilter = outputFilter;
         this.programPath = programPath;
         this.ErrorFileExists = errorFileExists;
      }

      public string GenerateMainCode(string language, bool gui)
      {
         ICodeGenerator gen;
         string begin;
         string end;

         switch(language)
         {
            case "VB.NET":
               gen = new VBNetGenerator();
               // The Tab calls set the starting indent so the generated statements line up inside
               // the method body of the header text.
               gen.Tab();
               gen.Tab();
               if(!gui)
                  begin = "Imports TORMENEX.easyPDF.PDFConverter\r\n\r\nModule TestPDF2Image\r\n   Sub Main(Args As String())\r\n      If Args.Length <> 2 Then\r\n         Return\r\n      End If\r\n\r\n      Dim inputFileName As String = Args(0)\r\n      Dim outputFileName As String = Args(1)\r\n";
               else
                  begin = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.PDFConverter\r\n\r\nModule TestPDF2Image\r\n   Public Sub RunProgram(converter As PDFConverter, inputFileName As String, outputFileName As String)\r\n";
               end = gui ? "   End Sub\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length = 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         Dim converter As New PDFConverter()\r\n         Try\r\n            RunProgram(converter, inputFileName, outputFileName)\r\n         Catch ex As PDFConverterException\r\n            System.Console.WriteLine(ex.Message)\r\n         Finally\r\n            converter.Dispose()\r\n         End Try\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n" : "   End Sub\r\nEnd Module\r\n";
               break;
            case "Java":
               gen = new JavaGenerator();
               gen.Tab();
               gen.Tab();
               begin = "import com.tormenex.easypdf.converter.*;\r\nimport java.io.File;\r\n\r\npublic class TestPDF2Image\r\n{\r\n   public static void main(String[] args) throws Exception\r\n   {\r\n      if(args.length != 2)\r\n         return;\r\n\r\n      File inputFile = new File(args[0]);\r\n      String inputFileName = inputFile.getCanonicalPath();\r\n\r\n      File outputFile = new File(args[1]);\r\n      String outputFileName = outputFile.getCanonicalPath();\r\n\r\n";
               end = "   }\r\n}\r\n";
               break;
            case "PHP":
               gen = new PHPGenerator();
               begin = "<?php\r\nrequire(\"easyPDFConverter.php\");\r\n\r\nif(count($argv) < 3)\r\n{\r\n   echo \"Please pass input file name and output file name.\\n\";\r\n   return;\r\n}\r\n$inputFileName = realpath($argv[1]);\r\nif(!file_exists(dirname($argv[2])))\r\n{\r\n   echo \"Invalid output file name.\\n\";\r\n\treturn;\r\n}\r\n$outputFileName = rtrim(realpath(dirname($argv[2])), DIRECTORY_SEPARATOR) . DIRECTORY_SEPARATOR . basename($argv[2]);\r\n\r\n";
               end = "?>\r\n";
               break;
            case "Python":
               gen = new PythonGenerator();
               begin = "import easyPDFConverter\r\nimport sys\r\nimport os.path\r\n\r\nif len(sys.argv) < 3:\r\n   print(\"Please pass input file name and output file name.\")\r\n   sys.exit()\r\ninputFileName = os.path.realpath(sys.argv[1])\r\noutputFileName = os.path.realpath(sys.argv[2])\r\n\r\n";
               end = "";
               break;
            default:
               gen = new CsharpGenerator();
               gen.Tab();
               gen.Tab();
               gen.Tab();
               if(!gui)
                  begin = "using TORMENEX.easyPDF.PDFConverter;\r\n\r\nnamespace TestPDF2Image\r\n{\r\n   class Program\r\n   {\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length != 2)\r\n            return;\r\n\r\n         string inputFileName = args[0];\r\n         string outputFileName = args[1];\r\n";
               else
                  begin = "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.PDFConverter;\r\n\r\nnamespace TestPDF2Image\r\n{\r\n   class Program\r\n   {\r\n      public static void RunProgram(PDFConverter converter, string inputFileName, string outputFileName)\r\n      {\r\n";
               end = gui ? "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length == 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            PDFConverter converter = new PDFConverter();\r\n            try\r\n            {\r\n               RunProgram(converter, inputFileName, outputFileName);\r\n            }\r\n            catch(PDFConverterException ex)\r\n            {\r\n               System.Console.WriteLine(ex.Message);\r\n            }\r\n            finally\r\n            {\r\n               converter.Dispose();\r\n            }\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n" : "      }\r\n   }\r\n}\r\n";
               break;
         }

         // In C# and VB.NET GUI projects the converter is created and disposed by the emitted Main
         // around RunProgram. Only the console samples and the Java/PHP/Python outputs create it
         // here, inside try/finally.
         if(!gui || language == "Java" || language == "PHP" || language == "Python")
         {
            gen.DeclareAndConstruct("PDFConverter", "converter");
            gen.End();
            gen.Try();
         }

         // The settings hold the licence key only in OEM mode.
         if(settings.LicenseKey.Length > 0)
         {
            gen.SetProperty("converter", "LicenseKey");
            gen.ArgString(settings.LicenseKey);
            gen.End();
         }

         gen.DeclareAndAssign("PDF2Image", "pdf2image");
         gen.MemberProperty("converter", "PDF2Image");
         gen.End();

         gen.SetProperty("pdf2image", "ImageFormat");
         gen.ArgEnum("cnvImageFormat", settings.ImageFormat.ToString());
         gen.End();

         gen.SetProperty("pdf2image", "ImageColor");
         gen.ArgEnum("cnvImageColor", settings.ImageColor.ToString());
         gen.End();

         bool isTiff = settings.ImageFormat == cnvImageFormat.CNV_IMAGE_FMT_TIFF;
         // ImageQuality is emitted only where it has an effect: plain JPEG, or TIFF with JPEG
         // compression.
         if(settings.ImageFormat == cnvImageFormat.CNV_IMAGE_FMT_JPEG ||
            (isTiff && settings.TiffCompression == cnvTiffCompression.CNV_TIFF_COMPRESSION_JPEG))
         {
            gen.SetProperty("pdf2image", "ImageQuality");
            gen.ArgInt(settings.ImageQuality);
            gen.End();
         }
         if(isTiff)
         {
            gen.SetProperty("pdf2image", "TiffCompression");
            gen.ArgEnum("cnvTiffCompression", settings.TiffCompression.ToString());
            gen.End();

            // TIFF uses separate X/Y resolution properties, while the other formats use a single
            // ImageResolution.
            gen.SetProperty("pdf2image", "TiffResolutionX");
            gen.ArgInt(settings.ResolutionX);
            gen.End();

            gen.SetProperty("pdf2image", "TiffResolutionY");
            gen.ArgInt(settings.ResolutionY);
            gen.End();

            gen.SetProperty("pdf2image", "TiffMultiPage");
            gen.ArgBool(settings.MultiPage);
            gen.End();
         }
         else
         {
            gen.SetProperty("pdf2image", "ImageResolution");
            gen.ArgInt(settings.ResolutionX);
            gen.End();
         }

         gen.SetProperty("pdf2image", "AddPageNumberForSingleFileOutput");
         gen.ArgBool(settings.AddPageNumberForSingleFileOutput);
         gen.End();

         gen.SetProperty("pdf2image", "MinimumPageNumberDigits");
         gen.ArgInt(settings.MinimumPageNumberDigits);
         gen.End();

         gen.SetProperty("pdf2image", "PageNumberSeparator");
         gen.ArgString(settings.PageNumberSeparator);
         gen.End();

         gen.SetProperty("pdf2image", "PageConversionTimeout");
         gen.ArgInt(settings.PageConversionTimeout);
         gen.End();

         gen.SetProperty("pdf2image", "FileConversionTimeout");
         gen.ArgInt(settings.FileConversionTimeout);
         gen.End();

         // The arguments after the two file names are an empty string, then 1 and -1. They are
         // emitted unchanged for every language.
         gen.Call("pdf2image", "Convert");
         gen.ArgVariable("inputFileName");
         gen.ArgVariable("outputFileName");
         gen.ArgString("");
         gen.ArgInt(1);
         gen.ArgInt(-1);
         gen.End();

         if(!gui || language == "Java" || language == "PHP" || language == "Python")
         {
            gen.Catch("PDFConverterException", "ex");
            gen.WriteExceptionToConsole("ex");
            gen.Finally();
            gen.CallDispose("converter");
            gen.End();
            gen.EndTry();
         }

         // The generator holds the body. Its string form is placed between the language-specific
         // header and footer.
         return begin + gen + end;
      }

      public bool DoSaveProject(string language, string path)
      {
         bool success = false;
         string main = GenerateMainCode(language, true);

         // Every file is checked before any is written, so a clash leaves the folder untouched
         // instead of half-written.
         if(language == "Java")
         {
            string mainJava = Path.Combine(path, "TestPDF2Image.java");
            string buildBat = Path.Combine(path, "build.bat");
            string runBat = Path.Combine(path, "TestPDF2Image.bat");

            if(File.Exists(mainJava))
            {
               ErrorFileExists(mainJava);
               return false;
            }
            if(File.Exists(buildBat))
            {
               ErrorFileExists(buildBat);
               return false;
            }
            if(File.Exists(runBat))
            {
               ErrorFileExists(runBat);
               return false;
            }

            ProjectGenerator projectGen = new ProjectGenerator();

            File.WriteAllText(mainJava, main);
            File.WriteAllText(buildBat, projectGen.GetJavaBuildBat());
            File.WriteAllText(runBat, projectGen.GetJavaRunBat());

            success = true;
         }
         else if(language == "VB.NET")
         {
            string assemblyInfoVb = Path.Combine(path, "AssemblyInfo.vb");
            string programVb = Path.Combine(path, "TestPDF2Image.vb");
            string mainSln = Path.Combine(path, "TestPDF2Image.sln");
            string mainVbProj = Path.Combine(path, "TestPDF2Image.vbproj");
            string formVb = Path.Combine(path, "FormRun.vb");
            string formDesignerVb = Path.Combine(path, "FormRun.Designer.vb");
            string formResX = Path.Combine(path, "FormRun.resx");

            if(File.Exists(assemblyInfoVb))
            {
               ErrorFileExists(assemblyInfoVb);
               return false;
            }
            if(File.Exists(programVb))
            {
               ErrorFileExists(programVb);
               return false;
            }
            if(File.Exists(formVb))
            {
               ErrorFileExists(formVb);
               return false;
            }
            if(File.Exists(formDesignerVb))
            {
               ErrorFileExists(formDesignerVb);
               return false;
            }
            if(File.Exists(formResX))
            {
               ErrorFileExists(formResX);
               return false;
            }
            if(File.Exists(mainSln))
            {
               ErrorFileExists(mainSln);
               return false;
            }
            if(File.Exists(mainVbProj))
            {
               ErrorFileExists(mainVbProj);
               return false;
            }

            ProjectGenerator projectGen = new ProjectGenerator();

            File.WriteAllText(programVb, main);

            File.WriteAllText(formVb, projectGen.GetVbForm());
            File.WriteAllText(formDesignerVb, projectGen.GetVbFormDesigner(outputExt, outputFilter));
            File.WriteAllText(formResX, projectGen.GetVisualStudioResx());

            File.WriteAllText(assemblyInfoVb, projectGen.GetVbAssembly());
            File.WriteAllText(mainSln, projectGen.GetVbSln());
            File.WriteAllText(mainVbProj, projectGen.GetVbProj());

            success = true;
         }
         else if(language == "PHP")
         {
            string mainPHP = Path.Combine(path, "TestPDF2Image.php");
            string runBat = Path.Combine(path, "TestPDF2Image.bat");
            string converterPHP = Path.Combine(path, "easyPDFConverter.php");

            if(File.Exists(mainPHP))
            {
               ErrorFileExists(mainPHP);
               return false;
            }
            if(File.Exists(runBat))
            {
               ErrorFileExists(runBat);
               return false;
            }
            if(File.Exists(converterPHP))
            {
               ErrorFileExists(converterPHP);
               return false;
            }

            try
            {
               // The PHP/Python sample needs the converter wrapper next to it. If the copy fails,
               // the method returns false silently, after the existence checks and before anything
               // else is written.
               File.Copy(Path.Combine(programPath, "easyPDFConverter.php"), converterPHP, true);
            }
            catch
            {
               return false;
            }

            File.WriteAllText(mainPHP, main);
            File.WriteAllText(runBat, "@php TestPDF2Image.php %1 %2");

            success = true;
         }
         else if(language == "Python")
         {
            string mainPy = Path.Combine(path, "TestPDF2Image.py");
            string runBat = Path.Combine(path, "TestPDF2Image.bat");
            string converterPy = Path.Combine(path, "easyPDFConverter.py");

            if(File.Exists(mainPy))
            {
               ErrorFileExists(mainPy);
               return false;
            }
            if(File.Exists(runBat))
            {
               ErrorFileExists(runBat);
               return false;
            }
            if(File.Exists(converterPy))
            {
               ErrorFileExists(converterPy);
               return false;
            }

            try
            {
               File.Copy(Path.Combine(programPath, "easyPDFConverter.py"), converterPy, true);
            }
            catch
            {
               return false;
            }

            File.WriteAllText(mainPy, main);
            File.WriteAllText(runBat, "@python TestPDF2Image.py %1 %2");

            success = true;
         }
         else
         {
            string assemblyInfoCs = Path.Combine(path, "AssemblyInfo.cs");
            string programCs = Path.Combine(path, "Program.cs");
            string mainSln = Path.Combine(path, "TestPDF2Image.sln");
            string mainCsProj = Path.Combine(path, "TestPDF2Image.csproj");
            string formCs = Path.Combine(path, "FormRun.cs");
            string formDesignerCs = Path.Combine(path, "FormRun.Designer.cs");
            string formResX = Path.Combine(path, "FormRun.resx");

            if(File.Exists(assemblyInfoCs))
            {
               ErrorFileExists(assemblyInfoCs);
               return false;
            }
            if(File.Exists(programCs))
            {
               ErrorFileExists(programCs);
               return false;
            }
            if(File.Exists(formCs))
            {
               ErrorFileExists(formCs);
               return false;
            }
            if(File.Exists(formDesignerCs))
            {
               ErrorFileExists(formDesignerCs);
               return false;
            }
            if(File.Exists(formResX))
            {
               ErrorFileExists(formResX);
               return false;
            }
            if(File.Exists(mainSln))
            {
               ErrorFileExists(mainSln);
               return false;
            }
            if(File.Exists(mainCsProj))
            {
               ErrorFileExists(mainCsProj);
               return false;
            }

            ProjectGenerator projectGen = new ProjectGenerator();

            File.WriteAllText(programCs, main);

            File.WriteAllText(formCs, projectGen.GetCsForm());
            File.WriteAllText(formDesignerCs, projectGen.GetCsFormDesigner(outputExt, outputFilter));
            File.WriteAllText(formResX, projectGen.GetVisualStudioResx());

            File.WriteAllText(assemblyInfoCs, projectGen.GetCsAssembly());
            File.WriteAllText(mainSln, projectGen.GetCsSln());
            File.WriteAllText(mainCsProj, projectGen.GetCsProj());

            success = true;
         }

         return success;
      }

      public bool DoBuildExe(string exeFilename)
      {
         ProjectGenerator projectGen = new ProjectGenerator();

         Microsoft.CSharp.CSharpCodeProvider provider = new CSharpCodeProvider();
         CompilerParameters csCompilerParameters = new CompilerParameters();
         // The generated C# references the converter assembly from the install directory. BuildExe
         // also copies the DLL next to the output exe so the program can load it at run time.
         csCompilerParameters.ReferencedAssemblies.Add(Path.Combine(ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.PDFConverter.dll"));
         csCompilerParameters.ReferencedAssemblies.Add("System.dll");
         csCompilerParameters.ReferencedAssemblies.Add("System.Drawing.dll");
         csCompilerParameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
         csCompilerParameters.GenerateExecutable = true;
         // x86 with winexe gives a 32-bit GUI executable, so no console window appears when it is
         // run without arguments.
         csCompilerParameters.CompilerOptions = "/optimize /platform:x86 /target:winexe";
         csCompilerParameters.OutputAssembly = exeFilename;
         CompilerResults report = provider.CompileAssemblyFromSource(csCompilerParameters, projectGen.GetCsAssembly(), projectGen.GetCsForm(), projectGen.GetCsFormDesigner(outputExt, outputFilter), GenerateMainCode("C#", true));

         // Warnings do not count as failure, because only a zero error count is treated as
         // success. The compiler messages themselves are not shown.
         return report.Errors.Count == 0;
      }
   }
}
