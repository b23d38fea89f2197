using System;
using System.CodeDom.Compiler;
using System.IO;
using Microsoft.CSharp;

namespace PrinterExplorer
{
    /// <summary>
    /// The conversion chosen in the window, written out as the sample code that View Code shows,
    /// Build Exe compiles and Save Project saves. MainWindow hands in the print job's class (null
    /// for an unknown conversion), the OEM licence key (empty otherwise), the code of the ticked
    /// pages, the input file's extension and filter for FormRun, the install folder, and the
    /// messages it shows.
    /// </summary>
    public class PrinterProgram
    {
        private string jobClass;
        private string licenseKey;
        private Action<ICodeGenerator> pageCode;
        private string inputExt;
        private string inputFilter;
        private string programPath;
        /// <summary>
        /// Told when the conversion is unknown; the code is then empty.
        /// </summary>
        private Action internalError;
        /// <summary>
        /// Told the name of a file that a save would overwrite; the save then stops.
        /// </summary>
        private Action<string> ErrorFileExists;

        public PrinterProgram(string jobClass, string licenseKey, Action<ICodeGenerator> pageCode, string inputExt, string inputFilter, string programPath, Action internalError, Action<string> errorFileExists)
        {
            this.jobClass = jobClass;
            this.licenseKey = licenseKey;
            this.pageCode = pageCode;
            this.inputExt = inputExt;
            this.inputFilter = inputFilter;
            this.programPath = programPath;
            this.internalError = internalError;
            this.ErrorFileExists = errorFileExists;
        }

        /// <summary>
        /// Builds a complete sample program in the given language. It uses a fixed header (s1), the
        /// generated statements, and a fixed footer (s2). With gui set, the C# and VB.NET samples
        /// wrap the work in RunProgram returning bool and start a form when the program gets no two
        /// arguments. The other languages ignore gui. Returns "" for an unknown print job.
        /// </summary>
        public string GenerateMainCode(string language, bool gui)
        {
            ICodeGenerator codeGen;
            string s1, s2;
            switch (language)
            {
                case "VB.NET":
                    codeGen = new VBNetGenerator();
                    // Each Tab call indents the generated statements one level, to match the
                    // nesting of s1. C# needs three levels, VB.NET and Java two, PHP and Python
                    // none.
                    codeGen.Tab();
                    codeGen.Tab();
                    s1 = "Imports TORMENEX.easyPDF.Printer\r\n\r\nModule TestPrinter\r\n   Sub Main(Args As String())\r\n      If Args.Length <> 2 Then\r\n         Return\r\n      End If\r\n\r\n      Dim inputFileName As String = Args(0)\r\n      Dim outputFileName As String = Args(1)\r\n";
                    s2 = "   End Sub\r\nEnd Module\r\n";
                    if (gui)
                    {
                        s1 = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.Printer\r\n\r\nModule TestPrinter\r\n   Public Function RunProgram(inputFileName As String, outputFileName As String, console As Boolean) As Boolean\r\n";
                        s2 = "   End Function\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length = 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         RunProgram(inputFileName, outputFileName, True)\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n";
                    }
                    break;
                case "Java":
                    codeGen = new JavaGenerator();
                    codeGen.Tab();
                    codeGen.Tab();
                    // Java turns its arguments into canonical absolute paths before passing them
                    // to the SDK.
                    s1 = "import com.tormenex.easypdf.printer.*;\r\nimport java.io.File;\r\n\r\npublic class TestPrinter\r\n{\r\n   public static void main(String[] args) throws Exception\r\n   {\r\n      if(args.length != 2)\r\n         return;\r\n\r\n      File inputFile = new File(args[0]);\r\n      String inputFileName = inputFile.getCanonicalPath();\r\n\r\n      File outputFile = new File(args[1]);\r\n      String outputFileName = outputFile.getCanonicalPath();\r\n\r\n";
                    s2 = "   }\r\n}\r\n";
                    break;
                case "PHP":
                    codeGen = new PHPGenerator();
                    // $argv includes the script name, hence the count of 3. The output file may
                    // not exist yet, so only its folder is resolved and the file name is appended.
                    s1 = "<?php\r\nrequire(\"easyPDFPrinter.php\");\r\n\r\nif(count($argv) != 3)\r\n{\r\n   echo \"Please pass input file name and output file name.\\n\";\r\n   return;\r\n}\r\n$inputFileName = realpath($argv[1]);\r\nif(!file_exists(dirname($argv[2])))\r\n{\r\n   echo \"Invalid output file name.\\n\";\r\n\treturn;\r\n}\r\n$outputFileName = rtrim(realpath(dirname($argv[2])), DIRECTORY_SEPARATOR) . DIRECTORY_SEPARATOR . basename($argv[2]);\r\n\r\n";
                    s2 = "?>\r\n";
                    break;
                case "Python":
                    codeGen = new PythonGenerator();
                    s1 = "import easyPDFPrinter\r\nimport sys\r\nimport os.path\r\n\r\nif len(sys.argv) != 3:\r\n   print(\"Please pass input file name and output file name.\")\r\n   sys.exit()\r\ninputFileName = os.path.realpath(sys.argv[1])\r\noutputFileName = os.path.realpath(sys.argv[2])\r\n\r\n";
                    s2 = "";
                    break;
                // Any language not matched above, including "C#", gets C#.
                default: // C#
                    codeGen = new CsharpGenerator();
                    codeGen.Tab();
                    codeGen.Tab();
                    codeGen.Tab();
                    s1 = "using TORMENEX.easyPDF.Printer;\r\n\r\nnamespace TestPrinter\r\n{\r\n   class Program\r\n   {\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length != 2)\r\n            return;\r\n\r\n         string inputFileName = args[0];\r\n         string outputFileName = args[1];\r\n";
                    s2 = "      }\r\n   }\r\n}\r\n";
                    if (gui)
                    {
                        s1 = "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.Printer;\r\n\r\nnamespace TestPrinter\r\n{\r\n   class Program\r\n   {\r\n      public static bool RunProgram(string inputFileName, string outputFileName, bool console)\r\n      {\r\n";
                        s2 = "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length == 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            RunProgram(inputFileName, outputFileName, true);\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n";
                    }
                    break;
            }

            codeGen.DeclareAndConstruct("Printer", "printer");
            codeGen.End();
            // The Java sample sets useLoader to false right after constructing the printer, before
            // the try block.
            if (language == "Java")
            {
                codeGen.Assign("printer.useLoader");
                codeGen.BoolVariable("false");
                codeGen.End();
            }
            codeGen.Try();

            // The key shown in the license page (OEM installs only) is written into the sample as
            // a string literal.
            if (this.licenseKey.Length > 0)
            {
                codeGen.SetProperty("printer", "LicenseKey");
                codeGen.ArgString(this.licenseKey);
                codeGen.End();
            }

            if (this.jobClass == null)
            {
                this.internalError();
                return "";
            }
            codeGen.DeclareAndAssign(this.jobClass, "printjob");
            codeGen.MemberProperty("printer", this.jobClass);
            codeGen.End();

            // The ticked pages' settings.
            this.pageCode(codeGen);

            codeGen.Call("printjob", "PrintOut");
            codeGen.ArgVariable("inputFileName");
            codeGen.ArgVariable("outputFileName");
            codeGen.End();
            codeGen.Catch("PrinterException", "ex");
            // Only C# and VB.NET have the RunProgram wrapper, so only they report errors to the
            // GUI and return a bool.
            if (gui && (language != "Java") && (language != "PHP") && (language != "Python"))
            {
                codeGen.WriteExceptionToConsoleOrGui("ex");
                codeGen.Return();
                codeGen.ArgBool(false);
                codeGen.End();
            }
            else
                codeGen.WriteExceptionToConsole("ex");
            codeGen.Finally();
            // The printer is disposed in the generated finally block, after both success and
            // failure.
            codeGen.CallDispose("printer");
            codeGen.End();
            codeGen.EndTry();
            if (gui && (language != "Java") && (language != "PHP") && (language != "Python"))
            {
                codeGen.Return();
                codeGen.ArgBool(true);
                codeGen.End();
            }

            return s1 + codeGen.ToString() + s2;
        }

        /// <summary>
        /// Compiles the GUI C# sample, its form and its assembly info into a Windows x86 executable
        /// that references the installed SDK assembly. Any compiler error, warnings excluded, gives
        /// false.
        /// </summary>
        public bool DoBuildExe(string exeFilename)
        {
            var projGen = new ProjectGenerator();
            CSharpCodeProvider codeProvider = new CSharpCodeProvider();
            CompilerParameters myParameters = new CompilerParameters();
            myParameters.ReferencedAssemblies.Add(Path.Combine(ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.Printer.dll"));
            myParameters.ReferencedAssemblies.Add("System.dll");
            myParameters.ReferencedAssemblies.Add("System.Drawing.dll");
            myParameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
            myParameters.GenerateExecutable = true;
            // /target:winexe means the built program opens no console window of its own.
            myParameters.CompilerOptions = "/optimize /platform:x86 /target:winexe";
            myParameters.OutputAssembly = exeFilename;
            CompilerResults results = codeProvider.CompileAssemblyFromSource(myParameters, projGen.GetCsAssembly(), projGen.GetCsForm(), projGen.GetCsFormDesigner(inputExt, inputFilter), GenerateMainCode("C#", true));
            return (results.Errors.Count == 0);
        }

        /// <summary>
        /// Writes the project files for a language into path. Every target file is checked first,
        /// and any existing file aborts before anything is written, so a partial project never
        /// replaces user code. PHP and Python also copy the SDK wrapper script, and a failed copy
        /// returns false without a message.
        /// </summary>
        public bool DoSaveProject(String language, String path)
        {
            bool saved = false;
            string mainCode = GenerateMainCode(language, true);

            // Java projects come with batch files to build and run the sample.
            if (language == "Java")
            {
                String srcName = System.IO.Path.Combine(path, "TestPrinter.java");
                String buildName = System.IO.Path.Combine(path, "build.bat");
                String runName = System.IO.Path.Combine(path, "TestPrinter.bat");
                if (System.IO.File.Exists(srcName))
                {
                    this.ErrorFileExists(srcName);
                    return false;
                }
                if (System.IO.File.Exists(buildName))
                {
                    this.ErrorFileExists(buildName);
                    return false;
                }
                if (System.IO.File.Exists(runName))
                {
                    this.ErrorFileExists(runName);
                    return false;
                }
                var projGen = new ProjectGenerator();
                System.IO.File.WriteAllText(srcName, mainCode);
                System.IO.File.WriteAllText(buildName, projGen.GetJavaBuildBat());
                System.IO.File.WriteAllText(runName, projGen.GetJavaRunBat());
                saved = true;
            }
            else if (language == "VB.NET")
            {
                String asmName = System.IO.Path.Combine(path, "AssemblyInfo.vb");
                String prgName = System.IO.Path.Combine(path, "TestPrinter.vb");
                String slnName = System.IO.Path.Combine(path, "TestPrinter.sln");
                String prjName = System.IO.Path.Combine(path, "TestPrinter.vbproj");
                String formName = System.IO.Path.Combine(path, "FormRun.vb");
                String formDesignerName = System.IO.Path.Combine(path, "FormRun.Designer.vb");
                String formResxName = System.IO.Path.Combine(path, "FormRun.resx");

                if (System.IO.File.Exists(asmName))
                {
                    this.ErrorFileExists(asmName);
                    return false;
                }
                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(formName))
                {
                    this.ErrorFileExists(formName);
                    return false;
                }
                if (System.IO.File.Exists(formDesignerName))
                {
                    this.ErrorFileExists(formDesignerName);
                    return false;
                }
                if (System.IO.File.Exists(formResxName))
                {
                    this.ErrorFileExists(formResxName);
                    return false;
                }
                if (System.IO.File.Exists(slnName))
                {
                    this.ErrorFileExists(slnName);
                    return false;
                }
                if (System.IO.File.Exists(prjName))
                {
                    this.ErrorFileExists(prjName);
                    return false;
                }

                var projGen = new ProjectGenerator();
                System.IO.File.WriteAllText(prgName, mainCode);
                System.IO.File.WriteAllText(formName, projGen.GetVbForm());
                System.IO.File.WriteAllText(formDesignerName, projGen.GetVbFormDesigner(inputExt, inputFilter));
                System.IO.File.WriteAllText(formResxName, projGen.GetVisualStudioResx());
                System.IO.File.WriteAllText(asmName, projGen.GetVbAssembly());
                System.IO.File.WriteAllText(slnName, projGen.GetVbSln());
                System.IO.File.WriteAllText(prjName, projGen.GetVbProj());
                saved = true;
            }
            else if (language == "PHP")
            {
                String prgName = System.IO.Path.Combine(path, "TestPrinter.php");
                String cmdName = System.IO.Path.Combine(path, "TestPrinter.bat");
                String libName = System.IO.Path.Combine(path, "easyPDFPrinter.php");

                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(cmdName))
                {
                    this.ErrorFileExists(cmdName);
                    return false;
                }
                if (System.IO.File.Exists(libName))
                {
                    this.ErrorFileExists(libName);
                    return false;
                }

                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(this.programPath, "easyPDFPrinter.php"), libName, true);
                }
                catch
                {
                    return false;
                }

                System.IO.File.WriteAllText(prgName, mainCode);
                // The batch file passes its first two arguments to the script, which expects them
                // as input and output file names.
                System.IO.File.WriteAllText(cmdName, "@php TestPrinter.php %1 %2");
                saved = true;
            }
            else if (language == "Python")
            {
                String prgName = System.IO.Path.Combine(path, "TestPrinter.py");
                String cmdName = System.IO.Path.Combine(path, "TestPrinter.bat");
                String libName = System.IO.Path.Combine(path, "easyPDFPrinter.py");

                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(cmdName))
                {
                    this.ErrorFileExists(cmdName);
                    return false;
                }
                if (System.IO.File.Exists(libName))
                {
                    this.ErrorFileExists(libName);
                    return false;
                }

                try
                {
                    System.IO.File.Copy(System.IO.Path.Combine(this.programPath, "easyPDFPrinter.py"), libName, true);
                }
                catch
                {
                    return false;
                }

                System.IO.File.WriteAllText(prgName, mainCode);
                System.IO.File.WriteAllText(cmdName, "@python TestPrinter.py %1 %2");
                saved = true;
            }
            else // C#
            {
                String asmName = System.IO.Path.Combine(path, "AssemblyInfo.cs");
                String prgName = System.IO.Path.Combine(path, "Program.cs");
                String slnName = System.IO.Path.Combine(path, "TestPrinter.sln");
                String prjName = System.IO.Path.Combine(path, "TestPrinter.csproj");
                String formName = System.IO.Path.Combine(path, "FormRun.cs");
                String formDesignerName = System.IO.Path.Combine(path, "FormRun.Designer.cs");
                String formResxName = System.IO.Path.Combine(path, "FormRun.resx");

                if (System.IO.File.Exists(asmName))
                {
                    this.ErrorFileExists(asmName);
                    return false;
                }
                if (System.IO.File.Exists(prgName))
                {
                    this.ErrorFileExists(prgName);
                    return false;
                }
                if (System.IO.File.Exists(formName))
                {
                    this.ErrorFileExists(formName);
                    return false;
                }
                if (System.IO.File.Exists(formDesignerName))
                {
                    this.ErrorFileExists(formDesignerName);
                    return false;
                }
                if (System.IO.File.Exists(formResxName))
                {
                    this.ErrorFileExists(formResxName);
                    return false;
                }
                if (System.IO.File.Exists(slnName))
                {
                    this.ErrorFileExists(slnName);
                    return false;
                }
                if (System.IO.File.Exists(prjName))
                {
                    this.ErrorFileExists(prjName);
                    return false;
                }

                var projGen = new ProjectGenerator();
                System.IO.File.WriteAllText(prgName, mainCode);
                System.IO.File.WriteAllText(formName, projGen.GetCsForm());
                System.IO.File.WriteAllText(formDesignerName, projGen.GetCsFormDesigner(inputExt, inputFilter));
                System.IO.File.WriteAllText(formResxName, projGen.GetVisualStudioResx());
                System.IO.File.WriteAllText(asmName, projGen.GetCsAssembly());
                System.IO.File.WriteAllText(slnName, projGen.GetCsSln());
                System.IO.File.WriteAllText(prjName, projGen.GetCsProj());
                saved = true;
            }

            return saved;
        }
    }
}
