using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.CSharp;
using TORMENEX.easyPDF.PDFProcessor;

// The tests join the steps' interpreters to their names as the steps' forms (WPF pages) do.
[assembly: InternalsVisibleTo("Tests")]

namespace ProcessorExplorer
{
   /// <summary>
   /// The program the user composes, one row a step (the function name, then its arguments as the
   /// step's form writes them): run on a file through the library, or written out as the sample
   /// code that View Code shows, Build Exe compiles and Save Project saves. MainWindow hands in
   /// its rows (the same list, which it keeps up to date), the OEM flag, the interpreters and the
   /// install folder, and the messages it shows.
   /// </summary>
   public class ProcessorProgram
   {
      List<string> program;
      bool oem;
      ProgramInterpreterRegistry interpreters;
      string programPath;
      /// <summary>
      /// Told when a row has no arguments, at most once per run or generation.
      /// </summary>
      Action internalError;
      /// <summary>
      /// Told the name of a file that a save would overwrite; the save then stops.
      /// </summary>
      Action<string> ErrorFileExists;

      public ProcessorProgram(List<string> program, bool oem, ProgramInterpreterRegistry interpreters, string programPath, Action internalError, Action<string> errorFileExists)
      {
         this.program = program;
         this.oem = oem;
         this.interpreters = interpreters;
         this.programPath = programPath;
         this.internalError = internalError;
         this.ErrorFileExists = errorFileExists;
      }

      /// <summary>
      /// Runs every row on the file: a new PDFProcessor, the licence key of the OEM row, OpenFile,
      /// each row's step, Close. functionIndex counts the rows done, so after a
      /// PDFProcessorException it names the row that failed.
      /// </summary>
      public void Run(string inputFilename, string outputFilename, string password, ref int functionIndex)
      {
         bool missingProperty = false;
         PDFProcessor processor = new PDFProcessor();

         //
         //  set license key for OEM
         //
         if (oem)
         {
            FuncReadStream stream = new FuncReadStream(program[0]);
            stream.ReadString();
            if (stream.Eof == false)
            {
               string licenseKey = stream.ReadString();
               if (licenseKey.Length > 0)
                  processor.LicenseKey = licenseKey;
            }
         }
         
         //
         //  open
         //
         using (PDFProcessorHandle handle = processor.OpenFile(inputFilename, outputFilename, password))
         {
            try
            {
               foreach (string data in program)
               {
                  FuncReadStream stream = new FuncReadStream(data);
                  string functionName = stream.ReadString();
                  if (functionName != "Set License Key")
                  {
                     if (stream.Eof == false)
                     {
                        interpreters.Run(functionName, stream, handle);
                     }
                     else
                     {
                        if (missingProperty == false)
                        {
                           missingProperty = true;
                           internalError();
                        }
                     }
                  }
                  functionIndex++;
               }
            }
            finally
            {
               //
               //  Close Document
               //
               try
               {
                  handle.Close();
               }
               catch
               {
               }
            }
         }
      }

      /// <summary>
      /// Wraps the generated body in a language-specific prologue (v1) and epilogue (v2). gui only
      /// changes the template for C# and VB.NET, where it adds RunProgram, which returns bool, plus
      /// a FormRun entry point. Java, PHP and Python always get console code.
      /// </summary>
      public string GenerateMainCode(string language, bool gui)
      {
         ICodeGenerator code;
         string v1;
         string v2;

         switch (language)
         {
            case "VB.NET":
               code = new VBNetGenerator();
               // The starting indent must match how deeply v1 nests the body. VB and Java need 2
               // levels, C# needs 3 (namespace, class, method), and PHP and Python need 0.
               code.Tab();code.Tab();//indent one tab level
               if (gui)
               {
                  v1 = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.PDFProcessor\r\n\r\nModule TestProcessor\r\n   Public Function RunProgram(inputFileName As String, outputFileName As String, password As String, console As Boolean) As Boolean\r\n";
                  v2 = "   End Function\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length >= 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         Dim password As String = String.Empty\r\n         If Args.Length > 2 Then\r\n            password = Args(2)\r\n         End If\r\n         RunProgram(inputFileName, outputFileName, password, True)\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n";
               }
               else
               {
                  v1 = "Imports TORMENEX.easyPDF.PDFProcessor\r\n\r\nModule TestProcessor\r\n   Sub Main(Args As String())\r\n      If Args.Length < 2 Then\r\n         Return\r\n      End If\r\n\r\n      Dim inputFileName As String = Args(0)\r\n      Dim outputFileName As String = Args(1)\r\n      Dim password As String = String.Empty\r\n      If Args.Length > 2 Then\r\n          password = Args(2)\r\n      End If\r\n";
                  v2 = "   End Sub\r\nEnd Module\r\n";
               }
               break;

            case "Java":
               code = new JavaGenerator();
               code.Tab();code.Tab();//indent two tab level
               v1 = "import com.tormenex.easypdf.processor.*;\r\nimport java.io.File;\r\n\r\npublic class TestProcessor\r\n{\r\n   public static void main(String[] args) throws Exception\r\n   {\r\n      if(args.length < 2)\r\n         return;\r\n\r\n      File inputFile = new File(args[0]);\r\n      String inputFileName = inputFile.getCanonicalPath();\r\n\r\n      File outputFile = new File(args[1]);\r\n      String outputFileName = outputFile.getCanonicalPath();\r\n\r\n      String password = args.length > 2 ? args[2] : \"\";\r\n";
               v2 = "   }\r\n}\r\n";
               break;

            case "PHP":
               code = new PHPGenerator();
               v1 = "<?php\r\nrequire(\"easyPDFProcessor.php\");\r\n\r\nif(count($argv) < 3)\r\n{\r\n   echo \"Please pass input file name and output file name.\\n\";\r\n   return;\r\n}\r\n$inputFileName = realpath($argv[1]);\r\nif(!file_exists(dirname($argv[2])))\r\n{\r\n   echo \"Invalid output file name.\\n\";\r\n\treturn;\r\n}\r\n$outputFileName = rtrim(realpath(dirname($argv[2])), DIRECTORY_SEPARATOR) . DIRECTORY_SEPARATOR . basename($argv[2]);\r\n$password = count($argv) > 3 ? $argv[3] : \"\";\r\n\r\n";
               v2 = "?>\r\n";
               break;

            case "Python":
               code = new PythonGenerator();
               v1 = "import easyPDFProcessor\r\nimport sys\r\nimport os.path\r\n\r\nif len(sys.argv) < 3:\r\n   print(\"Please pass input file name and output file name.\")\r\n   sys.exit()\r\ninputFileName = os.path.realpath(sys.argv[1])\r\noutputFileName = os.path.realpath(sys.argv[2])\r\npassword = sys.argv[3] if len(sys.argv) > 3 else \"\"\r\n\r\n";
               v2 = "";
               break;

            default://"C#"
               code = new CsharpGenerator();
               code.Tab();code.Tab();code.Tab();//indent three tab level
               if (gui)
               {
                  v1 = "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.PDFProcessor;\r\n\r\nnamespace TestProcessor\r\n{\r\n   class Program\r\n   {\r\n      public static bool RunProgram(string inputFileName, string outputFileName, string password, bool console)\r\n      {\r\n";
                  v2 = "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length >= 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            string password = args.Length > 2 ? args[2] : string.Empty;\r\n            RunProgram(inputFileName, outputFileName, password, true);\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n";
               }
               else
               {
                  v1 = "using TORMENEX.easyPDF.PDFProcessor;\r\n\r\nnamespace TestProcessor\r\n{\r\n   class Program\r\n   {\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length < 2)\r\n            return;\r\n\r\n         string inputFileName = args[0];\r\n         string outputFileName = args[1];\r\n         string password = args.Length > 2 ? args[2] : string.Empty;\r\n";
                  v2 = "      }\r\n   }\r\n}\r\n";
               }
               break;
         }

         // Emitted layout: construct processor, then an outer try around OpenFile and every
         // function. Inside that sits a try/finally that closes and disposes the handle. The outer
         // catch reports PDFProcessorException.
         code.DeclareAndConstruct("PDFProcessor", "processor");
         code.End();
         code.Try();
         
         //
         //  set license key for OEM
         //
         if (oem)
         {
            // In OEM mode, row 0 is always the license row, because delete and move never touch
            // index 0. An empty key emits no LicenseKey assignment.
            FuncReadStream stream = new FuncReadStream(program[0]);
            stream.ReadString();
            if (stream.Eof == false)
            {
               string licenseKey = stream.ReadString();
               if (licenseKey.Length > 0)
               {
                  code.SetProperty("processor", "LicenseKey");
                  code.ArgString(licenseKey);
                  code.End();
               }
            }
         }
         
         //
         //  open
         //
         code.DeclareAndAssign("PDFProcessorHandle", "handle");
         code.Call("processor", "OpenFile");
         code.ArgVariable("inputFileName");
         code.ArgVariable("outputFileName");
         code.ArgVariable("password");
         code.End();
         code.Try();
         
         //
         //  generate code for each function
         //
         bool temPath = false;
         bool missingProperty = false;
         foreach (string data in program)
         {
            FuncReadStream stream = new FuncReadStream(data);
            string functionName = stream.ReadString();
            // The license row is skipped here because the key was already emitted before OpenFile.
            if (functionName != "Set License Key")
            {
               if (stream.Eof == false)
               {
                  interpreters.GenerateCode(functionName, stream, code, ref temPath);
               }
               else
               {
                  // The dialog is shown at most once per generation, even when several rows lack
                  // arguments.
                  if (missingProperty == false)
                  {
                     missingProperty = true;
                     internalError();
                  }
               }
            }
         }

         //
         //  Close Document (handled inside Open block so that the function will do RAII)
         //
         code.Finally();
         code.Try();
         code.Call("handle", "Close");
         code.End();
         code.CatchAll();
         code.EndTry();
         code.CallDispose("handle");
         code.End();

         //
         //  Exception.Message
         //
         code.EndTry();
         code.Catch("PDFProcessorException", "ex");
         // The GUI variants return bool to FormRun: false after reporting the exception, true
         // after a clean run. The console variants only print.
         if (gui && language!="Java" && language!="PHP" && language != "Python")
         {
            //
            //  report on Form instead of console
            //
            code.WriteExceptionToConsoleOrGui("ex");
            code.Return();
            code.ArgBool(false);
            code.End();
         }
         else
         {
            code.WriteExceptionToConsole("ex");
         }
         code.EndTry();

         //
         //  Return true after successful run
         //
         if (gui && language != "Java" && language != "PHP" && language != "Python")
         {
            code.Return();
            code.ArgBool(true);
            code.End();
         }
         
         return v1 + code.ToString() + v2;
      }

      public bool DoBuildExe(string exeFilename)
      {
         //
         //  begin
         //
         ProjectGenerator generator = new ProjectGenerator();
         CSharpCodeProvider codeProvider = new CSharpCodeProvider();

         //
         //  add reference
         //
         System.CodeDom.Compiler.CompilerParameters cp = new System.CodeDom.Compiler.CompilerParameters();
         // Compiles against the installed processor assembly, while BuildExe copies this
         // application's own copy of the DLL next to the exe.
         cp.ReferencedAssemblies.Add(Path.Combine(ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.PDFProcessor.dll"));
         cp.ReferencedAssemblies.Add("System.dll");
         cp.ReferencedAssemblies.Add("System.Drawing.dll");

         cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
         // x86 and winexe, so the built exe opens FormRun without a console window. Its Main also
         // accepts input/output[/password] arguments for batch use.
         cp.CompilerOptions = "/optimize /platform:x86 /target:winexe";
         cp.GenerateExecutable = true;
         cp.OutputAssembly = exeFilename;
         
         //
         //  generate main code in C#
         //
         string mainCode = GenerateMainCode("C#", true);
         
         //
         //  compile exe
         //
         System.CodeDom.Compiler.CompilerResults result = codeProvider.CompileAssemblyFromSource(cp, new string[]
         {                                                  
            generator.GetCsAssembly(),
            generator.GetCsFormRun(),
            generator.GetCsFormRunDesigner(),

            generator.GetCsFormPassword(),
            generator.GetCsFormPasswordDesigner(true), 

            mainCode//form password must come first
         });

         // Any entry in Errors counts as a failure here.
         return result.Errors.Count == 0;
      }

      /// <summary>
      /// For each language, every target file is checked before anything is written. One existing
      /// file aborts the whole save with a message and returns false, so a save never
      /// half-overwrites a folder. Only success returns true.
      /// </summary>
      public bool DoSaveProject(string language, string path)
      {
         bool result = false;
         string code = GenerateMainCode(language, true);
         
         //
         //  language specific
         //
         switch (language)
         {
            case "Java":
            {
               string codeFilename = Path.Combine(path, "TestProcessor.java");
               if (File.Exists(codeFilename))
               {
                  ErrorFileExists(codeFilename);
                  break;
               }
               
               string buildFilename = Path.Combine(path, "build.bat");
               if (File.Exists(buildFilename))
               {
                  ErrorFileExists(buildFilename);
                  break;
               }
               
               string runFilename = Path.Combine(path, "TestProcessor.bat");
               if (File.Exists(runFilename))
               {
                  ErrorFileExists(runFilename);
                  break;
               }
               
               ProjectGenerator generator = new ProjectGenerator();
               
               File.WriteAllText(codeFilename, code);
               File.WriteAllText(buildFilename, generator.GetJavaBuildBat());
               File.WriteAllText(runFilename, generator.GetJavaRunBat());
               
               result = true;
            }
            break;
            
            case "VB.NET":
            {
               string assemblyfilename = Path.Combine(path, "AssemblyInfo.vb");
               if (File.Exists(assemblyfilename))
               {
                  ErrorFileExists(assemblyfilename);
                  break;
               }
               
               string programFilename = Path.Combine(path, "TestProcessor.vb");
               if (File.Exists(programFilename))
               {
                  ErrorFileExists(programFilename);
                  break;
               }
               
               string formrunCodeFilename = Path.Combine(path, "FormRun.vb");
               if (File.Exists(formrunCodeFilename))
               {
                  ErrorFileExists(formrunCodeFilename);
                  break;
               }
               
               string formrunDesignerFilename = Path.Combine(path, "FormRun.Designer.vb");
               if (File.Exists(formrunDesignerFilename))
               {
                  ErrorFileExists(formrunDesignerFilename);
                  break;
               }
               
               string formrunResxFilename = Path.Combine(path, "FormRun.resx");
               if (File.Exists(formrunResxFilename))
               {
                  ErrorFileExists(formrunResxFilename);
                  break;
               }
               
               string formpasswordCodeFilename = Path.Combine(path, "FormPassword.vb");
               if (File.Exists(formpasswordCodeFilename))
               {
                  ErrorFileExists(formpasswordCodeFilename);
                  break;
               }
               
               string formpasswordDesignerFilename = Path.Combine(path, "FormPassword.Designer.vb");
               if (File.Exists(formpasswordDesignerFilename))
               {
                  ErrorFileExists(formpasswordDesignerFilename);
                  break;
               }
               
               string formpasswordResxFilename = Path.Combine(path, "FormPassword.resx");
               if (File.Exists(formpasswordResxFilename))
               {
                  ErrorFileExists(formpasswordResxFilename);
                  break;
               }
               
               string solutionFilename = Path.Combine(path, "TestProcessor.sln");
               if (File.Exists(solutionFilename))
               {
                  ErrorFileExists(solutionFilename);
                  break;
               }
               
               string projectFilename = Path.Combine(path, "TestProcessor.vbproj");
               if (File.Exists(projectFilename))
               {
                  ErrorFileExists(projectFilename);
                  break;
               }
               
               ProjectGenerator generator = new ProjectGenerator();

               File.WriteAllText(programFilename, code);//program
               File.WriteAllText(formrunCodeFilename, generator.GetVbFormRun());//form run code
               File.WriteAllText(formrunDesignerFilename, generator.GetVbFormRunDesigner());//form run designer
               File.WriteAllText(formrunResxFilename, generator.GetVisualStudioResxRun());//form run resx
               File.WriteAllText(assemblyfilename, generator.GetVbAssembly());//assemblyinfo
               File.WriteAllText(formpasswordCodeFilename, generator.GetVbFormPassword());//form password code
               File.WriteAllText(formpasswordDesignerFilename, generator.GetVbFormPasswordDesigner());//form password designer
               File.WriteAllText(formpasswordResxFilename, generator.GetVisualStudioResxPassword());//form password resx
               File.WriteAllText(solutionFilename, generator.GetVbSln());//solution
               File.WriteAllText(projectFilename, generator.GetVbProj());//project

               result = true;
            }
            break;

            case "PHP":
            {
               string codeFilename = Path.Combine(path, "TestProcessor.php");
               if (File.Exists(codeFilename))
               {
                  ErrorFileExists(codeFilename);
                  break;
               }
               
               string batFilename = Path.Combine(path, "TestProcessor.bat");
               if (File.Exists(batFilename))
               {
                  ErrorFileExists(batFilename);
                  break;
               }
               
               //  copy interpreter
               string interpreterFilename = Path.Combine(path, "easyPDFProcessor.php");
               if (File.Exists(interpreterFilename))
               {
                  ErrorFileExists(interpreterFilename);
                  break;
               }

               //  copy interpreter
               try
               {
                  // Any failure to copy the interpreter script ends the save with false and no
                  // message.
                  File.Copy(Path.Combine(programPath, "easyPDFProcessor.php"), interpreterFilename, true);
               }
               catch
               {
                  break;
               }

               File.WriteAllText(codeFilename, code);
               // The generated script reads an optional third argument as the password, but this
               // batch file passes only two.
               File.WriteAllText(batFilename, "@php TestProcessor.php %1 %2");

               result = true;
            }
            break;
            
            case "Python":
            {
               string codeFilename = Path.Combine(path, "TestProcessor.py");
               if (File.Exists(codeFilename))
               {
                  ErrorFileExists(codeFilename);
                  break;
               }
               
               string batFilename = Path.Combine(path, "TestProcessor.bat");
               if (File.Exists(batFilename))
               {
                  ErrorFileExists(batFilename);
                  break;
               }
               
               //  copy interpreter
               string interpreterFilename = Path.Combine(path, "easyPDFProcessor.py");
               if (File.Exists(interpreterFilename))
               {
                  ErrorFileExists(interpreterFilename);
                  break;
               }

               //  copy interpreter
               try
               {
                  File.Copy(Path.Combine(programPath, "easyPDFProcessor.py"), interpreterFilename, true);
               }
               catch
               {
                  break;
               }

               File.WriteAllText(codeFilename, code);
               File.WriteAllText(batFilename, "@python TestProcessor.py %1 %2");

               result = true;
            }
            break;

            default://C#
            {
               string assemblyfilename = Path.Combine(path, "AssemblyInfo.cs");
               if (File.Exists(assemblyfilename))
               {
                  ErrorFileExists(assemblyfilename);
                  break;
               }

               string programFilename = Path.Combine(path, "Program.cs");
               if (File.Exists(programFilename))
               {
                  ErrorFileExists(programFilename);
                  break;
               }
               
               string formrunCodeFilename = Path.Combine(path, "FormRun.cs");
               if (File.Exists(formrunCodeFilename))
               {
                  ErrorFileExists(formrunCodeFilename);
                  break;
               }
               
               string formrunDesignerFilename = Path.Combine(path, "FormRun.Designer.cs");
               if (File.Exists(formrunDesignerFilename))
               {
                  ErrorFileExists(formrunDesignerFilename);
                  break;
               }
               
               string formrunResxFilename = Path.Combine(path, "FormRun.resx");
               if (File.Exists(formrunResxFilename))
               {
                  ErrorFileExists(formrunResxFilename);
                  break;
               }
               
               string formpasswordCodeFilename = Path.Combine(path, "FormPassword.cs");
               if (File.Exists(formpasswordCodeFilename))
               {
                  ErrorFileExists(formpasswordCodeFilename);
                  break;
               }
               
               string formpasswordDesignerFilename = Path.Combine(path, "FormPassword.Designer.cs");
               if (File.Exists(formpasswordDesignerFilename))
               {
                  ErrorFileExists(formpasswordDesignerFilename);
                  break;
               }
               
               string formpasswordResxFilename = Path.Combine(path, "FormPassword.resx");
               if (File.Exists(formpasswordResxFilename))
               {
                  ErrorFileExists(formpasswordResxFilename);
                  break;
               }
               
               string solutionFilename = Path.Combine(path, "TestProcessor.sln");
               if (File.Exists(solutionFilename))
               {
                  ErrorFileExists(solutionFilename);
                  break;
               }
               
               string projectFilename = Path.Combine(path, "TestProcessor.csproj");
               if (File.Exists(projectFilename))
               {
                  ErrorFileExists(projectFilename);
                  break;
               }

               ProjectGenerator generator = new ProjectGenerator();

               File.WriteAllText(programFilename, code);//program code
               File.WriteAllText(formrunCodeFilename, generator.GetCsFormRun());//form run code
               File.WriteAllText(formrunDesignerFilename, generator.GetCsFormRunDesigner());//form run designer
               File.WriteAllText(formrunResxFilename, generator.GetVisualStudioResxRun());//form run resx

               File.WriteAllText(formpasswordCodeFilename, generator.GetCsFormPassword());//form password code
               File.WriteAllText(formpasswordDesignerFilename, generator.GetCsFormPasswordDesigner(false));//form password designer
               File.WriteAllText(formpasswordResxFilename, generator.GetVisualStudioResxPassword());//form password resx

               File.WriteAllText(assemblyfilename, generator.GetCsAssembly());//assemblyinfo
               File.WriteAllText(solutionFilename, generator.GetCsSln());//solution
               File.WriteAllText(projectFilename, generator.GetCsProj());//project
               
               result = true;
            }
            break;
         }
         
         return result;
      }
   }
}
