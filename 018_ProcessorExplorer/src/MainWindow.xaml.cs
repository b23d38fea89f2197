/*
 * Drives a window where the user builds a PDF processing program from a palette of functions,
 * edits each function's parameters in a form, and then runs it, views generated source, builds an
 * executable or saves a project. The program is held twice and kept in step: `program` stores each
 * entry serialized as function name plus form values, and listBoxProgram shows the names at the
 * same indexes. SelectFunction binds one FunctionForm to one entry at a time and writes its values
 * back before switching. Every action that reads `program` calls SaveCurrentForm and
 * ValidateProgram first. GenerateMainCode wraps per-function code from the interpreter registry in
 * per-language templates, which DoRefreshCode, DoBuildExe and DoSaveProject reuse, while
 * RunProgram executes the same entries in-process through that registry.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using TORMENEX.easyPDF.PDFProcessor;
using Microsoft.CSharp;
using Microsoft.Win32;


namespace ProcessorExplorer
{
   public partial class MainWindow:Window
   {
      /// <summary>
      /// Index in program that currentFunctionForm is bound to. -1 means the form shows a palette
      /// item or nothing, so its values must not be written back into program.
      /// </summary>
      int currentFunctionIndex = -1;
      /// <summary>
      /// Serialized entries, one per listBoxProgram item at the same index; each is the function
      /// name followed by that function's form values. Add, delete and move code changes both lists
      /// together to keep the indexes aligned.
      /// </summary>
      List<string> program = new List<string>();
      /// <summary>
      /// True when the console executable checked in the constructor is missing. In that case
      /// program[0] is a fixed license-key entry: delete and move guard against it, and code
      /// generation and runs read it first.
      /// </summary>
      bool oem;

      /// <summary>
      /// Settings window reused for every run; it calls back into RunProgram through OnRunProgram.
      /// </summary>
      WindowRun windowRun;
      PageCodeView pageCodeView;
      PageWelcome pageWelcome;

      /// <summary>
      /// Refreshes the generated code view once buttonViewCode_Click has started it.
      /// </summary>
      System.Windows.Threading.DispatcherTimer timer1;

      /// <summary>
      /// Kept for the window's lifetime, so the last chosen exe path is offered again on the next
      /// build.
      /// </summary>
      SaveFileDialog saveExeFileDialog;
      
      /// <summary>
      /// Set while code changes list selections itself, so the SelectionChanged handlers return
      /// without calling SelectFunction.
      /// </summary>
      bool disableEvents;
      /// <summary>
      /// Turned on by the Right Shift + Right Ctrl gesture in buttonRun_Click and never turned off;
      /// it makes RunProgram run PHP and Python through the external interpreter.
      /// </summary>
      bool debugMode;
      string programPath;
      /// <summary>
      /// Unique folder under the system temp path, created on demand and deleted after each
      /// interpreter run.
      /// </summary>
      string tempRunPath;
      
      /// <summary>
      /// Looked up by function name to validate each program entry, generate code for it and run
      /// it.
      /// </summary>
      ProgramInterpreterRegistry interpreters;
      FunctionFormRegistry functionForms;
      /// <summary>
      /// Form currently shown in frameArgs; null when no function is selected or after a delete
      /// unbinds it.
      /// </summary>
      FunctionForm currentFunctionForm;
      

      /// <summary>
      /// Sets up the install path, OEM mode, registries, lists, pages and the timer.
      /// InitializeComponent must run before the list boxes and combo box are filled, and
      /// RegisterInterpreters runs only after the last Register call.
      /// </summary>
      public MainWindow()
      {
         //
         //  program path
         //
         programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath64", string.Empty) ?? string.Empty;
         // Registry.GetValue returns null when the key itself is missing, so the ?? maps that case
         // to empty as well. An empty result moves on to the next source, ending at a fixed
         // default folder.
         if (programPath.Length==0)
            programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath", string.Empty) ?? string.Empty;
         if (programPath.Length == 0)
            programPath = @"c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\";

         //
         //  is this an OEM installation
         //
         oem = !File.Exists(Path.Combine(programPath, "MachineID-Console.exe"));

         
         //
         //  temp run path
         //
         tempRunPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());


         //
         //  make sorten the delay to show tooltip quickly
         //
         ToolTipService.InitialShowDelayProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(20));
         // OverrideMetadata on DependencyObject changes these tooltip timings for every element in
         // the process, and WPF allows it only once per type, so constructing a second MainWindow
         // would throw here.
         ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));//no auto close

                                 
         //
         //  interpreters
         //
         interpreters = new ProgramInterpreterRegistry();

         
         //
         //  function forms
         //
         functionForms = new FunctionFormRegistry();
         // The names of these forms later fill the palette and are stored as the first string of
         // each program entry, which is how the registries are looked up.
         functionForms.Register(new ProcAddAttachmentAnnot());
         functionForms.Register(new ProcAddHighlightAnnot());
         functionForms.Register(new ProcAddLinkAnnot());
         functionForms.Register(new ProcAddInternalLinkAnnot());
         functionForms.Register(new ProcAddNoteAnnot());
         functionForms.Register(new ProcAddRubberStampAnnot());
         functionForms.Register(new ProcAddShapeAnnot());
         functionForms.Register(new ProcAddTextAnnot());
         functionForms.Register(new ProcAddText());
         functionForms.Register(new ProcAddStamp());
         functionForms.Register(new ProcAddWatermark());
         functionForms.Register(new ProcAppendBookmark());
         functionForms.Register(new ProcAttachFile());
         functionForms.Register(new ProcClose());
         functionForms.Register(new ProcCropPages());
         functionForms.Register(new ProcDeleteAllBookmarks());
         functionForms.Register(new ProcRemoveAttachedFiles());
         functionForms.Register(new ProcRotatePages());
         functionForms.Register(new ProcSetDocInfo());
         functionForms.Register(new ProcStampPDFonPDF());
         // The license-key form exists only in OEM mode and is kept out of the palette below, so
         // the only entry that uses it is the fixed program[0].
         if (oem)
            functionForms.Register(new ProcSetLicenseKey());
         // Runs after every Register call, so the interpreter registry covers all forms, including
         // the OEM one.
         functionForms.RegisterInterpreters(interpreters);

         
         //
         //  init controls
         //
         InitializeComponent();

         
         //
         //  add items to list box
         //
         listBoxFunctionPalette.Items.Clear();
         // Skipping this name means the user can never add a second license-key entry.
         foreach (string name in functionForms.Names)
            if (name != "Set License Key")
               listBoxFunctionPalette.Items.Add(name);
         
         listBoxProgram.Items.Clear();
         // In OEM mode program starts with the plain name and no serialized values.
         // ValidateProgram accepts an entry without values only for this function, and
         // SelectFunction resets the form controls for it.
         if (oem)
         {
            listBoxProgram.Items.Add("Set License Key");
            program.Add("Set License Key");
         }
         
         //
         //  pages
         //
         pageCodeView = new PageCodeView();
         // PHP and Python are offered only when their runtime script is present in the install
         // folder, because saving or running those projects copies that script.
         if (File.Exists(Path.Combine(programPath, "easyPDFProcessor.php")))
         {
            ComboBoxItem itemPhp = new ComboBoxItem();
            itemPhp.Content = "PHP";
            comboBoxLangauge.Items.Add(itemPhp);
         }
         if (File.Exists(Path.Combine(programPath, "easyPDFProcessor.py")))
         {
            ComboBoxItem itemPython = new ComboBoxItem();
            itemPython.Content = "Python";
            comboBoxLangauge.Items.Add(itemPython);
         }
         // Setting Text selects the matching item. comboBoxLangauge_SelectionChanged may fire
         // here, but RefreshCode returns early while the code view is hidden.
         comboBoxLangauge.Text = "C#";
         pageWelcome = new PageWelcome();
         frameArgs.Navigate(pageWelcome);
         windowRun = new WindowRun();
         // The run window raises OnRunProgram with the chosen input, output and password, which
         // lands in RunProgram.
         windowRun.OnRunProgram+=new WindowRun.OnRunProgramHandler(RunProgram);
         
         //
         //  save exe file dialog
         //
         saveExeFileDialog = new SaveFileDialog();
         saveExeFileDialog.DefaultExt = "exe";
         saveExeFileDialog.Filter = "Executable Files|*.exe";

         
         //
         //  timer
         //
         timer1 = new System.Windows.Threading.DispatcherTimer();
         timer1.Tick += new EventHandler(timer1_Tick);
         timer1.Interval = new TimeSpan(0, 0, 2);//2 seconds
      }

      /// <summary>
      /// WPF refuses an owner window that has not been shown yet, so Owner is set on load rather
      /// than in the constructor.
      /// </summary>
      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         windowRun.Owner = this;
         
         // Sizing to content once and then switching back to Manual takes the initial height from
         // the layout, yet still lets the user resize and lets buttonViewCode_Click assign Height
         // later.
         SizeToContent = SizeToContent.Height;
         SizeToContent = SizeToContent.Manual;
      }
      private void Window_Closed(object sender, EventArgs e)
      {
         // windowRun is reused across runs and owned by this window, so it is told to quit when
         // the main window closes.
         windowRun.Quit();
      }
      
      /// <summary>
      /// Checks the program and stops at the first failure: minimum length, placement of Close
      /// Document, then each entry's values through the interpreter registry. With showMessages
      /// false it is a silent check for the timed code refresh. warnAboutHardcodedFilenames adds a
      /// notice that does not block and still returns true.
      /// </summary>
      bool ValidateProgram(bool showMessages, bool warnAboutHardcodedFilenames)
      {
         //
         //  program must not be empty (even if OEM must have at least 2 items because we don't provide all functions)
         //
         if (listBoxProgram.Items.Count <= (oem ? 1 : 0))
         {
            if(showMessages)
               System.Windows.MessageBox.Show("Your program should not be empty. Please use the [+] button to add functions.", "Program Validation Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            return false;
         }
         
         //
         //  Close Document must be last item in program
         //
         bool foundClose = false;
         bool extraAfterClose = false;
         // Any item after the first Close Document sets the flag, so a second Close Document also
         // fails. For [Add Text, Close Document, Close Document], the third item sees foundClose
         // already true. A program with no Close Document passes.
         foreach (string dataClose in listBoxProgram.Items)
         {
            if (foundClose)
               extraAfterClose = true;
            if (dataClose == "Close Document")
               foundClose = true;
         }
         if (extraAfterClose)
         {
            if(showMessages)
               System.Windows.MessageBox.Show("You can only have one 'Close Document', and it must be the last line in your program.", "Program Validation Error", MessageBoxButton.OK, MessageBoxImage.Stop);
            return false;
         }
         
         //
         //  check list for missing property
         //
         bool hardcoded = false;
         int functionIndex = 0;
         // Walks program rather than the list box, with functionIndex equal to the list position
         // so the failing entry can be selected.
         foreach (string data in program)
         {
            FuncReadStream stream = new FuncReadStream(data);
            string functionName = stream.ReadString();
            
            if (stream.Eof == false)
            {
               // hardcoded is shared by ref across all entries and read only after the loop, so
               // one absolute path anywhere produces a single warning.
               if (interpreters.Validate(functionName, stream, ref hardcoded) == false)
               {
                  if (showMessages)
                  {
                     // Selecting the entry raises listBoxProgram_SelectionChanged, which loads its
                     // form and highlights the invalid fields.
                     listBoxProgram.SelectedIndex = functionIndex;
                     System.Windows.MessageBox.Show("There is a problem with your function paramters.\n\nThe location of the error has been highlighted in your program.", "Program Validation Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                  }
                  return false;
               }
            }
            else
            {
               // An entry with nothing after its name is accepted only for the plain OEM license
               // entry; for any other function it is reported as an internal error.
               if (functionName != "Set License Key")
               {
                   if (showMessages)
                      System.Windows.MessageBox.Show("Internal error!", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                   return false;
               }
            }
            
            functionIndex++;
         }
         if (warnAboutHardcodedFilenames)
            if (hardcoded)
               System.Windows.MessageBox.Show("You have some absolute file names hard-coded in your program. Those files must be present when you distribute or execute your code.", "Warning", MessageBoxButton.OK, MessageBoxImage.Information);
         
         return true;
      }

      /// <summary>
      /// Builds complete source for one language as template prefix v1, then the generated body,
      /// then template suffix v2. The body has a fixed shape: construct the processor; try {
      /// optional license key, open the handle, try { one block per entry } finally { guarded
      /// Close, then dispose } } catch PDFProcessorException { report }. The gui flag picks
      /// templates that host the body in a bool RunProgram, which exist only for VB.NET and C#.
      /// </summary>
      string GenerateMainCode(string language, bool gui)
      {
         ICodeGenerator code;
         string v1;
         string v2;

         switch (language)
         {
            case "VB.NET":
               code = new VBNetGenerator();
               // Each Tab call adds one indent level, so the generated body lines up inside the
               // template's Sub or Function. Java does the same and C# uses three; PHP and Python
               // start at column zero because their templates are top-level scripts.
               code.Tab();code.Tab();//indent one tab level
               if (gui)
               {
                  // In the GUI template, Main runs RunProgram on the console when given two or
                  // more arguments and otherwise opens FormRun, which calls the same function.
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
               // PHP's argv[0] is the script itself, so input and output are argv[1] and argv[2]
               // and the guard needs three entries. The output path is rebuilt from its resolved
               // folder because realpath fails for a file that does not exist yet.
               v1 = "<?php\r\nrequire(\"easyPDFProcessor.php\");\r\n\r\nif(count($argv) < 3)\r\n{\r\n   echo \"Please pass input file name and output file name.\\n\";\r\n   return;\r\n}\r\n$inputFileName = realpath($argv[1]);\r\nif(!file_exists(dirname($argv[2])))\r\n{\r\n   echo \"Invalid output file name.\\n\";\r\n\treturn;\r\n}\r\n$outputFileName = rtrim(realpath(dirname($argv[2])), DIRECTORY_SEPARATOR) . DIRECTORY_SEPARATOR . basename($argv[2]);\r\n$password = count($argv) > 3 ? $argv[3] : \"\";\r\n\r\n";
               v2 = "?>\r\n";
               break;

            case "Python":
               code = new PythonGenerator();
               // Like PHP, sys.argv[0] is the script, so at least three entries are needed and the
               // optional password is the fourth.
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

         // The processor declaration ends before the outer Try opens, so the PDFProcessorException
         // catch covers everything from the license key to the close.
         code.DeclareAndConstruct("PDFProcessor", "processor");
         code.End();
         code.Try();
         
         //
         //  set license key for OEM
         //
         if (oem)
         {
            // In OEM mode program[0] is the license entry: its first string is the function name,
            // and a key is emitted only when values follow and the key is not empty.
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
         // OpenFile receives the three variables that every template declares: inputFileName,
         // outputFileName and password.
         code.Call("processor", "OpenFile");
         code.ArgVariable("inputFileName");
         code.ArgVariable("outputFileName");
         code.ArgVariable("password");
         code.End();
         // This inner Try is closed by the Finally below, so the generated Close runs even when a
         // generated function throws.
         code.Try();
         
         //
         //  generate code for each function
         //
         bool pageCountKnown = false;
         // Limits the internal-error message to one per generation even when several entries lack
         // values.
         bool missingProperty = false;
         // pageCountKnown is shared by ref across every GenerateCode call, so each entry sees what
         // the entries before it set.
         foreach (string data in program)
         {
            FuncReadStream stream = new FuncReadStream(data);
            string functionName = stream.ReadString();
            // The license entry is skipped here because its key was already emitted right after
            // the processor was constructed.
            if (functionName != "Set License Key")
            {
               if (stream.Eof == false)
               {
                  interpreters.GenerateCode(functionName, stream, code, ref pageCountKnown);
               }
               else
               {
                  if (missingProperty == false)
                  {
                     missingProperty = true;
                     System.Windows.MessageBox.Show("Internal error!", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                  }
               }
            }
         }

         //
         //  Close Document (handled inside Open block so that the function will do RAII)
         //
         code.Finally();
         // Close gets its own try with a catch-all, so an exception from Close cannot replace one
         // thrown by the functions; the handle is disposed after that inner try in every case.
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
         // Only the VB.NET and C# GUI templates host the body in a bool function, so only they get
         // the report-and-return-false path; for the other languages gui makes no difference here.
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
            // Placed after the outer try/catch, so a successful run returns true, while a caught
            // PDFProcessorException has already returned false.
            code.Return();
            code.ArgBool(true);
            code.End();
         }
         
         // v2 closes what v1 opened; for console C#, for example, it closes the braces of Main,
         // Program and the namespace.
         return v1 + code.ToString() + v2;
      }

      /// <summary>
      /// Uses gui false, so the code view shows the console form of the program in every language.
      /// </summary>
      bool DoRefreshCode(string language)
      {
         //
         //  generate main code
         //
         string code = GenerateMainCode(language, false);
         
         pageCodeView.UpdateCode(code);

         return true;
      }
      
      /// <summary>
      /// Compiles the C# GUI source together with the run and password form sources into one
      /// Windows executable through CodeDom. The processor DLL is referenced from the install
      /// folder.
      /// </summary>
      bool DoBuildExe(string exeFilename)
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
         cp.ReferencedAssemblies.Add(ProjectGenerator.GetInstallDir() + "\\TORMENEX.easyPDF.PDFProcessor.dll");
         cp.ReferencedAssemblies.Add("System.dll");
         cp.ReferencedAssemblies.Add("System.Drawing.dll");

         cp.ReferencedAssemblies.Add("System.Windows.Forms.dll");
         // /target:winexe produces a GUI executable without a console window, and /platform:x86
         // fixes the output's bitness.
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

         // CompilerResults.Errors also holds warnings, so a build that produces only warnings
         // returns false as well. No details reach the caller.
         return result.Errors.Count == 0;
      }

      /// <summary>
      /// Asks for a target path, copies the processor DLL next to it, then compiles. Any exception
      /// from the copy or the build is shown as the failure message.
      /// </summary>
      void BuildExe()
      {
         //
         //  default to desktop
         //
         if (saveExeFileDialog.FileName.Length == 0)
         {
            // Only the first build gets these defaults; after that the dialog keeps the last
            // chosen file.
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveExeFileDialog.InitialDirectory = desktopPath;
            saveExeFileDialog.FileName = "TestProcessor.exe";
         }

         if (saveExeFileDialog.ShowDialog() == true)
         {
            try
            {
               //
               //  overwrite PDFProcessor.dll
               //
               File.Copy(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "TORMENEX.easyPDF.PDFProcessor.dll"),
                         Path.Combine(Path.GetDirectoryName(saveExeFileDialog.FileName), "TORMENEX.easyPDF.PDFProcessor.dll"), true);

               // The copy comes first, so a copy failure jumps to the catch below and the build is
               // skipped entirely.
               if (DoBuildExe(saveExeFileDialog.FileName))
                  System.Windows.MessageBox.Show("Your executable has been successfully created.", "Build Exe Done", MessageBoxButton.OK, MessageBoxImage.Information);
               else
                  System.Windows.MessageBox.Show("Your executable could not be created!", "Build Exe Failed", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            catch(Exception e1)
            {
               System.Windows.MessageBox.Show(e1.Message, "Build Exe Failed", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
         }
      }

      void ErrorFileExists(string filename)
      {
         System.Windows.MessageBox.Show(string.Format("Could not save project.\n'{0}' already exists.\n\nIn order to prevent accidental code overwrite, please try again and select an empty folder.", Path.GetFileName(filename)), "Overwrite Warning", MessageBoxButton.OK, MessageBoxImage.Error);
      }
      
      /// <summary>
      /// Writes a project for the language into path, using the GUI template where one exists. For
      /// each language every target file name is checked first, and the first existing one stops
      /// with a message before anything is written. A break inside a switch section leaves the
      /// whole switch with result still false. Returns true only after every file was written;
      /// write exceptions propagate to the caller.
      /// </summary>
      bool DoSaveProject(string language, string path)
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
               
               // Writing starts only once all ten target names are confirmed free.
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
                  // A failed copy leaves result false without a message, before the script and the
                  // batch file are written.
                  File.Copy(Path.Combine(programPath, "easyPDFProcessor.php"), interpreterFilename, true);
               }
               catch
               {
                  break;
               }

               File.WriteAllText(codeFilename, code);
               // %1 and %2 forward the batch file's first two arguments as the input and output
               // file names.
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
                  // As with PHP, a failed copy leaves result false silently, with no script
                  // written.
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

               // Writing starts only once all ten target names are confirmed free.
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
      
      /// <summary>
      /// Asks for a folder, creates it if needed and writes the project for the language shown in
      /// the combo box. Optionally opens the folder afterwards: failures to open it are ignored,
      /// while other exceptions are shown.
      /// </summary>
      public void SaveProject()
      {
         //
         //  get project path
         //
         WindowSaveProject windowSaveProject = new WindowSaveProject();
         windowSaveProject.Owner = this;
         if (windowSaveProject.ShowDialog()==true)
         {
            try
            {
               //
               //  create project folder if necessary
               //
               if (Directory.Exists(windowSaveProject.SelectedPath)==false)
                  Directory.CreateDirectory(windowSaveProject.SelectedPath);

               //
               //  save and open folder
               //
               if (DoSaveProject(comboBoxLangauge.Text, windowSaveProject.SelectedPath))
               {
                  if (windowSaveProject.OpenAfterSave)
                  {
                     try
                     {
                        // Process.Start with a folder path hands it to the shell, which opens it
                        // in the file browser.
                        System.Diagnostics.Process.Start(windowSaveProject.SelectedPath);
                     }
                     catch
                     {
                     }
                  }
               }
            }
            catch(Exception e1)
            {
               System.Windows.MessageBox.Show(e1.Message, "Error Saving Project", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
         }
      }
      
      /// <summary>
      /// Writes the form's values back into the entry it is bound to. Unlike SelectFunction it
      /// keeps the binding, so the user can go on editing the same entry after a run, build or
      /// refresh.
      /// </summary>
      void SaveCurrentForm()
      {
         //
         //  save current form before leaving page (so that code generation gets correct values)
         //
         if (currentFunctionForm != null)
            if (currentFunctionIndex >= 0)
            {
               FuncWriteStream stream = new FuncWriteStream();
               stream.WriteString(currentFunctionForm.GetFunctionName());
               currentFunctionForm.WriteToStream(stream);
               program[currentFunctionIndex] = stream.ToString();
            }
      }

      /// <summary>
      /// Removes the selected entry from both lists, except the OEM license entry at index 0.
      /// </summary>
      private void toolButtonDelete_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            int index = listBoxProgram.SelectedIndex;
            if (index >= (oem ? 1 : 0))
            {
               currentFunctionForm = null;//needded for function form to forget what was read because it will change with the wrong index
               // With the index at -1, the next SelectFunction cannot write the form into the old
               // position, which after RemoveAt holds the following entry.
               currentFunctionIndex = -1;
               program.RemoveAt(index);
               listBoxProgram.Items.RemoveAt(index);

               // Keeps the selection at the same position, or one earlier when the last item was
               // removed: deleting index 2 of three items selects index 1.
               if (index >= listBoxProgram.Items.Count)
                  index--;

               // Setting SelectedIndex loads the form through listBoxProgram_SelectionChanged.
               // With an empty list, SelectFunction(true) is called directly and shows the welcome
               // page.
               if (index >= 0)
                  listBoxProgram.SelectedIndex = index;
               else
                  SelectFunction(true);
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Swaps the selected entry with the one above it in program and in the list box. In OEM mode
      /// the test is &gt; 1, so nothing can move above the license entry; without OEM, index 0
      /// cannot move up.
      /// </summary>
      private void toolButtonUp_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            int index = listBoxProgram.SelectedIndex;
            if (index > (oem ? 1 : 0))
            {
               //
               //  internal
               //
               string t1 = program[index-1];
               program[index-1] = program[index];
               program[index] = t1;

               //
               //  ui
               //
               disableEvents = true;
               // Events are suppressed so SelectFunction does not write the open form into
               // currentFunctionIndex, which after the swap holds the neighbour. Instead the
               // binding moves with the entry, so unsaved edits later land in its new position.
               try
               {
                  t1 = (string)listBoxProgram.Items[index - 1];
                  listBoxProgram.Items[index - 1] = listBoxProgram.Items[index];
                  listBoxProgram.Items[index] = t1;
                  listBoxProgram.SelectedIndex = index - 1;
                  currentFunctionIndex = index - 1;//has to be the same
               }
               finally
               {
                  disableEvents = false;
               }
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Mirror of the up button: moves the selected entry one place down, never moves the OEM
      /// license entry, and never moves past the last item.
      /// </summary>
      private void toolButtonDown_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            int index = listBoxProgram.SelectedIndex;
            if (index >= (oem ? 1 : 0))
            {
               if (index < listBoxProgram.Items.Count-1)
               {
                  //
                  //  internal
                  //
                  string t1 = program[index + 1];
                  program[index + 1] = program[index];
                  program[index] = t1;

                  //
                  //  ui
                  //
                  disableEvents = true;
                  // Same suppression as in the up button: the form stays bound to the moved entry
                  // at its new index.
                  try
                  {
                     t1 = (string)listBoxProgram.Items[index + 1];
                     listBoxProgram.Items[index + 1] = listBoxProgram.Items[index];
                     listBoxProgram.Items[index] = t1;
                     listBoxProgram.SelectedIndex = index + 1;
                     currentFunctionIndex = index + 1;//has to be the same
                  }
                  finally
                  {
                     disableEvents = false;
                  }
               }
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Stores the current form's function name and values rather than just the given name, so the
      /// new entry carries whatever the user entered while the palette item was selected. It relies
      /// on the palette selection having set currentFunctionForm. Selecting the new last row then
      /// binds the form to it through listBoxProgram_SelectionChanged.
      /// </summary>
      void AppendFunctionToProgram(string name)
      {
         FuncWriteStream stream = new FuncWriteStream();
         stream.WriteString(currentFunctionForm.GetFunctionName());
         currentFunctionForm.WriteToStream(stream);
         program.Add(stream.ToString());

         listBoxProgram.Items.Add(name);
         listBoxProgram.SelectedIndex = listBoxProgram.Items.Count - 1;
      }
      
      private void toolButtonAdd_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            if (listBoxFunctionPalette.SelectedIndex >= 0)
            {
               string name = (string)listBoxFunctionPalette.SelectedItem;
               if((name != null)&&(name.Length>0))
                    AppendFunctionToProgram(name);
            }
         }
         catch
         {
         }
      }

      private void listBoxFunctionPalette_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
      {
         try
         {
            if (listBoxFunctionPalette.SelectedIndex < 0)
               return;
            string name = (string)listBoxFunctionPalette.SelectedItem;
            if ((name != null) && (name.Length > 0))
                  AppendFunctionToProgram(name);
         }
         catch
         {
         }
      }

      private void listBoxProgram_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
      {
         try
         {
            // Reuses the delete button handler; Handled stops the key from reaching other
            // handlers.
            if (e.Key == System.Windows.Input.Key.Delete)
            {
               toolButtonDelete_Click(listBoxProgram, null);
               e.Handled = true;
            }
         }
         catch
         {
         }
      }
      
      /// <summary>
      /// Runs a program hidden and returns its standard output and error as one string, with lines
      /// in arrival order. On any failure it shows a message and returns an empty string instead of
      /// throwing.
      /// </summary>
      string RunExeReadOutput(string filename, string arguments)
      {
         try
         {
            //
            //  start
            //
            Process process = new Process();
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
            process.StartInfo.RedirectStandardOutput = true;
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.FileName = filename;
            process.StartInfo.Arguments = arguments;
            process.Start();

            //
            //  read output
            //
            StringBuilder sb = new StringBuilder();
            // The handlers are attached before BeginOutputReadLine and BeginErrorReadLine, which
            // is when reading starts. At the end of each stream Data is null and AppendLine adds a
            // bare line break, so a program with no output yields "\r\n\r\n".
            process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs args) { sb.AppendLine(args.Data); };
            process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs args) { sb.AppendLine(args.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            //
            //  exit
            //            
            process.WaitForExit();
            // The parameterless WaitForExit above also waits for both redirected streams to reach
            // their end, so sb is complete when it is read.
            process.Close();
            
            return sb.ToString();
         }
         catch
         {
            System.Windows.MessageBox.Show(string.Format("Could not execute {0}.", filename), "Execution Error", MessageBoxButton.OK, MessageBoxImage.Stop);
         }
         
         return string.Empty;
      }

      /// <summary>
      /// Saves the program as a PHP or Python project into the temp folder and runs the script
      /// there with the external interpreter, found by name on the search path. Shows any output in
      /// a console window and deletes the folder afterwards.
      /// </summary>
      bool DoRunInterpreter(string inputFilename, string outputFilename, string language)
      {
         bool result;
         
         // The folder name stays fixed for the window's lifetime, but the folder is deleted at the
         // end of every run, so it is recreated here each time.
         if (Directory.Exists(tempRunPath) == false)
            Directory.CreateDirectory(tempRunPath);
         try
         {
            //
            //  create new project at temp path
            //
            if (DoSaveProject(language, tempRunPath) == false)
               return false;

            //
            //  language specific
            //
            string extName = string.Empty;
            string exeName = string.Empty;
            // Only the two script languages are handled; for any other language both names stay
            // empty.
            switch (language)
            {
               case "Python":
               {
                  extName = "py";
                  exeName = "python.exe";
               }
               break;

               case "PHP":
               {
                  extName = "php";
                  exeName = "php.exe";
               }
               break;
            }
            //
            //  copy processor
            //
            try
            {
               // Overwrite is allowed because DoSaveProject has just copied the same install file
               // into this folder.
               File.Copy(Path.Combine(programPath, string.Format("easyPDFProcessor.{0}", extName)), Path.Combine(tempRunPath, string.Format("easyPDFProcessor.{0}", extName)), true);
            }
            catch
            {
               return false;
            }
            
            //
            //  execute script
            //
            string data;
            try
            {
               // Paths are quoted so spaces survive. Only the script, input and output paths are
               // passed.
               data = RunExeReadOutput(exeName, string.Format("\"{0}\" \"{1}\" \"{2}\"", Path.Combine(tempRunPath, string.Format("TestProcessor.{0}", extName)), inputFilename, outputFilename));
            }
            catch
            {
               System.Windows.MessageBox.Show(string.Format("Could not execute {0}.", exeName), "Execution Error", MessageBoxButton.OK, MessageBoxImage.Stop);
               return false;
            }

            //
            //  echo
            //
            if ((data != null) && (data.Length>0) && (data!="\r\n") && (data != "\r\n\r\n"))
            {
               // Output made only of the end-of-stream line breaks ("\r\n" or "\r\n\r\n") counts
               // as silent and opens no window.
               WindowConsole windowConsole = new WindowConsole();
               windowConsole.Owner = this;
               windowConsole.Text = data;
               windowConsole.ShowDialog();
            }
            
            result = true;
         }
         finally
         {
            // Runs on every exit from the try, including the early false returns, and removes the
            // saved project and the copied script.
            Directory.Delete(tempRunPath, true);
         }
         return result;
      }

      bool DoRunPHP(string inputFilename, string outputFilename)
      {
         return DoRunInterpreter(inputFilename, outputFilename, "PHP");
      }

      bool DoRunPython(string inputFilename, string outputFilename)
      {
         return DoRunInterpreter(inputFilename, outputFilename, "Python");
      }
      
      /// <summary>
      /// Handler for the run window. Validates, then in debug mode hands PHP and Python off to an
      /// external interpreter; otherwise it executes every entry in-process through the interpreter
      /// registry, whatever language is selected. A PDFProcessorException is reported and gives
      /// false; other exceptions leave the method.
      /// </summary>
      bool RunProgram(string inputFilename, string outputFilename, string password)
      {
         //
         //  always validate program
         //
         if (ValidateProgram(true, false) == false)
            return false;
         
         //
         //  if debug mode
         //
         if (debugMode)
            switch (comboBoxLangauge.Text)
            {
               // Only PHP and Python have an external path; in debug mode every other language
               // falls through to the in-process run.
               case "PHP":
               return DoRunPHP(inputFilename, outputFilename);

               case "Python":
               return DoRunPython(inputFilename, outputFilename);
            }

         //
         //  run program
         //
         int functionIndex = 0;
         // functionIndex counts every entry, including the OEM license one, so it matches the list
         // position. An exception from OpenFile leaves it at 0 and selects the first row.
         try
         {
            bool missingProperty = false;
            PDFProcessor processor = new PDFProcessor();

            //
            //  set license key for OEM
            //
            if (oem)
            {
               // Same license handling as GenerateMainCode: the key is read from program[0] and
               // set only when it is not empty.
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
               // The inner finally closes the handle even when a function throws, and swallows
               // Close errors so the original exception still reaches the catch below; the using
               // then disposes the handle.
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
                              System.Windows.MessageBox.Show("Internal error!", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                           }
                        }
                     }
                     // Incremented only after an entry has run, so when Run throws it still points
                     // at that entry.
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

            //
            //  finish
            //
            return true;
         }
         catch (PDFProcessorException exception)
         {
            //
            //  license expired trial???
            //
            if ((int)exception.ErrorCode == unchecked((int)0x8005000C))
            {
               // One specific error code gets a browser offer instead of the usual report, and no
               // entry is highlighted in that case.
               if (System.Windows.MessageBox.Show("Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.", "License Expired", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                  System.Diagnostics.Process.Start("http://www.vendor.example/sdk/faqs/requesting-trial-extension.htm");
            }
            else
            {
               // Selecting the failed entry loads its form through
               // listBoxProgram_SelectionChanged.
               listBoxProgram.SelectedIndex = functionIndex;
               System.Windows.MessageBox.Show(string.Format("{0}\n\nThe function that failed has been highlighted in your program.", exception.Message), "Error While Executing Your Program", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
         }
         return false;
      }

      /// <summary>
      /// Opens the run settings window after saving and validating. The window calls back into
      /// RunProgram, which validates again before running.
      /// </summary>
      private void buttonRun_Click(object sender, RoutedEventArgs e)
      {
         //
         //  hidden debug mode
         //
         if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift) &&
             System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
         {
            // The red combo box signals debug mode, which stays on for the rest of the session.
            comboBoxLangauge.Background = System.Windows.Media.Brushes.Red;
            debugMode = true;
         }
         
         //
         //  for the user settings (not for execution)
         //
         try
         {
            // SaveCurrentForm must come before validation so the entry being edited is checked
            // with its latest values.
            SaveCurrentForm();
            if (ValidateProgram(true, false) == false)
               return;
         }
         catch
         {
            return;
         }

         //
         //  user settings in separate window
         //
         windowRun.Owner = this;
         try
         {
            windowRun.ShowDialog();
         }
         catch(Exception e1)
         {
            System.Windows.MessageBox.Show(e1.Message, "Error With Your Settings", MessageBoxButton.OK, MessageBoxImage.Stop);
         }
      }

      /// <summary>
      /// Saves the open form, validates with the hard-coded file name notice, then builds the
      /// executable. Exceptions before the build are dropped silently.
      /// </summary>
      private void buttonBuild_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            SaveCurrentForm();
            if (ValidateProgram(true, true) == false)
               return;

            BuildExe();
         }
         catch
         {
         }
      }

      /// <summary>
      /// Reads the content of the item at SelectedIndex so the refresh uses the newly chosen
      /// language. Errors, such as Items[-1] when nothing is selected, are ignored.
      /// </summary>
      private void comboBoxLangauge_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            string language = (string)((System.Windows.Controls.ComboBoxItem)comboBoxLangauge.Items[comboBoxLangauge.SelectedIndex]).Content;
            RefreshCode(language);
         }
         catch
         {
         }
      }

      private void buttonSaveProject_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            SaveCurrentForm();
            if (ValidateProgram(true, true) == false)
               return;

            SaveProject();
         }
         catch
         {
         }
      }
      
      /// <summary>
      /// Shows the code view below the main panel. The window height becomes toolbar plus main
      /// panel plus 270 units for the frame, and from then on the timer keeps the code current.
      /// </summary>
      private void buttonViewCode_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            SaveCurrentForm();
            if (ValidateProgram(true, false) == false)
               return;

            if (DoRefreshCode(comboBoxLangauge.Text) == false)
               return;

            frameCodeView.Navigate(pageCodeView);
            frameCodeView.Visibility = Visibility.Visible;
            this.Height = toolBar.ActualHeight + mainPanel.ActualHeight + 270;
            timer1.Start();
         }
         catch
         {
         }
      }

      /// <summary>
      /// Silent refresh used by the timer and the language combo. It does nothing while the code
      /// view is hidden and keeps the previous code when the program is invalid.
      /// </summary>
      void RefreshCode(string langauge)
      {
         try
         {
            if (frameCodeView.Visibility != Visibility.Visible)
               return;

            SaveCurrentForm();
            if (ValidateProgram(false, false) == false)
               return;

            if (DoRefreshCode(langauge) == false)
               return;
         }
         catch
         {
         }
      }

      /// <summary>
      /// RefreshCode also saves the open form, so edits appear in the code view without leaving the
      /// field.
      /// </summary>
      private void timer1_Tick(object sender, EventArgs e)
      {
         try
         {
            RefreshCode(comboBoxLangauge.Text);
         }
         catch
         {
         }
      }
      
      /// <summary>
      /// Moves the shared form to the selected row of the program list (selectProgram true) or of
      /// the palette. It first writes the form back into its bound entry and unbinds it, and
      /// replaces the form only when the function name changes. It then loads the entry's values
      /// and binds to that row, resets to defaults for a palette item, or shows the welcome page.
      /// Example: editing entry 0 and clicking entry 1 of the same function saves entry 0, keeps
      /// the form and reads entry 1 into it.
      /// </summary>
      void SelectFunction(bool selectProgram)
      {
         //
         // selected function
         //
         string functionName;
         if (selectProgram)
         {
            if (listBoxProgram.SelectedIndex >= 0)
               functionName = (string)listBoxProgram.Items[listBoxProgram.SelectedIndex];
            else
               functionName = null;
         }
         else
         {
            if (listBoxFunctionPalette.SelectedIndex >= 0)
               functionName = (string)listBoxFunctionPalette.Items[listBoxFunctionPalette.SelectedIndex];
            else
               functionName = null;
         }
         
         //
         //  save current function and forget form if no name
         //
         if (currentFunctionForm != null)
         {
            //
            //  save current function
            //
            if (currentFunctionIndex >= 0)
            {
               FuncWriteStream stream = new FuncWriteStream();
               stream.WriteString(currentFunctionForm.GetFunctionName());
               currentFunctionForm.WriteToStream(stream);
               program[currentFunctionIndex] = stream.ToString();
               currentFunctionIndex = -1;
            }
            
            // Keeping the form when the name matches avoids navigating again; its controls are
            // refilled below in every case.
            if ((functionName==null)||(currentFunctionForm.GetFunctionName()!=functionName))
            {
               //
               //  so that we can reset controls later when we know the function
               //
               currentFunctionForm = null;
            }
         }
         
         //
         //  get new function form
         //
         if ((functionName != null)&&(currentFunctionForm==null))
         {
            // The form is looked up by the display name from the list, which must therefore equal
            // the registered function name.
            currentFunctionForm = functionForms[functionName];
            frameArgs.Navigate(currentFunctionForm);
         }
         
         //
         //  initialize controls (or read from program)
         //
         if (selectProgram && (listBoxProgram.SelectedIndex >= 0))
         {
            //
            //  register current index
            //
            string data = program[listBoxProgram.SelectedIndex];

            //
            //  read args
            //
            FuncReadStream stream = new FuncReadStream(data);
            // The function name is skipped, so the form reads only its own values. An entry stored
            // as a plain name, such as the OEM license entry, falls back to default controls.
            stream.ReadString();

            //
            //  load controls
            //
            if (stream.Eof == false)
               currentFunctionForm.ReadFromStream(stream);
            else
               currentFunctionForm.ResetControls();

            //
            //  highlight missing data
            //
            currentFunctionForm.ValidateControls(ValidationMode.Highlight);

            //
            // assign current page
            //
            currentFunctionIndex = listBoxProgram.SelectedIndex;
         }
         else if (selectProgram==false && (listBoxFunctionPalette.SelectedIndex >= 0))
         {
            //
            //  set default values
            //
            currentFunctionForm.ResetControls();

            //
            //  highlight missing data
            //
            currentFunctionForm.ValidateControls(ValidationMode.Highlight);
         }
         else
         {
            //
            //  welcome
            //
            frameArgs.Navigate(pageWelcome);
         }
      }

      /// <summary>
      /// Only a real selection counts. Clearing the palette under disableEvents keeps the two lists
      /// mutually exclusive without the palette handler calling SelectFunction(false).
      /// </summary>
      private void listBoxProgram_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            if (disableEvents)
               return;

            if (listBoxProgram.SelectedIndex >= 0)
            {
               disableEvents = true;
               try
               {
                  listBoxFunctionPalette.SelectedIndex = -1;
               }
               finally
               {
                  disableEvents = false;
               }
               SelectFunction(true);
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Mirror of the program list handler: clears the program selection without side effects,
      /// then shows the palette item's form with defaults.
      /// </summary>
      private void listBoxFunctionPalette_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            if (disableEvents)
               return;

            if (listBoxFunctionPalette.SelectedIndex >= 0)
            {
               disableEvents = true;
               try
               {
                  listBoxProgram.SelectedIndex = -1;
               }
               finally
               {
                  disableEvents = false;
               }
               SelectFunction(false);
            }
         }
         catch
         {
         }
      }
   }
}
