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
      /// Index into program of the row whose arguments the open function form is editing. -1 means
      /// the form is not bound to any row, so nothing gets written back.
      /// </summary>
      int currentFunctionIndex = -1;
      /// <summary>
      /// Runs parallel to listBoxProgram.Items: entry i is the serialized form of row i, holding
      /// the function name first and then that function's arguments. Every insert, remove or swap
      /// must be applied to both lists at the same index.
      /// </summary>
      List<string> program = new List<string>();
      bool oem;

      WindowRun windowRun;
      PageCodeView pageCodeView;
      PageWelcome pageWelcome;

      System.Windows.Threading.DispatcherTimer timer1;

      SaveFileDialog saveExeFileDialog;
      
      /// <summary>
      /// Set while the code changes a list selection itself. The SelectionChanged handlers then
      /// skip saving and reloading the form, which would otherwise write data into the wrong row.
      /// </summary>
      bool disableEvents;
      /// <summary>
      /// Turned on by the Right Ctrl+Right Shift chord in buttonRun_Click and never turned off. It
      /// only changes how PHP and Python programs run.
      /// </summary>
      bool debugMode;
      string programPath;
      string tempRunPath;
      
      ProgramInterpreterRegistry interpreters;
      FunctionFormRegistry functionForms;
      ProcessorProgram processorProgram;
      FunctionForm currentFunctionForm;
      

      public MainWindow()
      {
         //
         //  program path
         //
         programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath64", string.Empty);
         // Falls back from the 64-bit registry value, to the plain value, to a fixed default
         // folder. The path is then always non-empty, although the folder may not exist.
         if (programPath.Length==0)
            programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath", string.Empty);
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
         // OverrideMetadata for one type may be called only once per AppDomain. Creating a second
         // MainWindow in the same process would therefore throw here.
         ToolTipService.ShowDurationProperty.OverrideMetadata(typeof(DependencyObject), new FrameworkPropertyMetadata(Int32.MaxValue));//no auto close

                                 
         //
         //  interpreters
         //
         interpreters = new ProgramInterpreterRegistry();

         
         //
         //  function forms
         //
         functionForms = new FunctionFormRegistry();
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
         // The license form is registered only for OEM installs, so the "Set License Key" rows
         // below resolve only in that case.
         if (oem)
            functionForms.Register(new ProcSetLicenseKey());
         functionForms.RegisterInterpreters(interpreters);
         processorProgram = new ProcessorProgram(program, oem, interpreters, programPath,
            () => System.Windows.MessageBox.Show("Internal error!", "Internal Error", MessageBoxButton.OK, MessageBoxImage.Stop),
            ErrorFileExists);

         
         //
         //  init controls
         //
         InitializeComponent();

         
         //
         //  add items to list box
         //
         listBoxFunctionPalette.Items.Clear();
         // The license function is never offered in the palette. It exists only as the fixed first
         // program row added below, so a program holds at most one such row.
         foreach (string name in functionForms.Names)
            if (name != "Set License Key")
               listBoxFunctionPalette.Items.Add(name);
         
         listBoxProgram.Items.Clear();
         if (oem)
         {
            listBoxProgram.Items.Add("Set License Key");
            // The row gets a bare name with no arguments. ValidateProgram accepts that only for
            // "Set License Key"; the key itself is stored once the user edits the row.
            program.Add("Set License Key");
         }
         
         //
         //  pages
         //
         pageCodeView = new PageCodeView();
         // Extra languages appear only when their interpreter script is installed. DoSaveProject
         // and DoRunInterpreter copy these same files from programPath.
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
         comboBoxLangauge.Text = "C#";
         pageWelcome = new PageWelcome();
         frameArgs.Navigate(pageWelcome);
         windowRun = new WindowRun();
         // WindowRun is created once and reused. When the user confirms the run settings, it calls
         // back into RunProgram with the input, output and password.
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

      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         windowRun.Owner = this;
         
         // Sizes the window to its content height once, then switches back to Manual. Later code
         // sets Height explicitly when the code view opens, and that would not hold under
         // SizeToContent.
         SizeToContent = SizeToContent.Height;
         SizeToContent = SizeToContent.Manual;
      }
      private void Window_Closed(object sender, EventArgs e)
      {
         // windowRun is shown modally and reused, so it has to be ended explicitly when the main
         // window closes.
         windowRun.Quit();
      }
      
      /// <summary>
      /// Checks the program before it is run, built, saved or shown as code. When showMessages is
      /// false, it fails quietly; the timer refresh relies on this. The hard-coded file warning is
      /// shown only when both flags allow it.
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
         // Once "Close Document" has been seen, any later row sets extraAfterClose. A program with
         // no Close row at all still passes, and a single Close that is last also passes.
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
         // This walks program, not the list box, and functionIndex counts every row, including the
         // license row. The highlighted index therefore matches the list box position.
         foreach (string data in program)
         {
            FuncReadStream stream = new FuncReadStream(data);
            string functionName = stream.ReadString();
            
            // Eof right after the name means the row never received arguments. Only the license
            // row may be like that.
            if (stream.Eof == false)
            {
               if (interpreters.Validate(functionName, stream, ref hardcoded) == false)
               {
                  if (showMessages)
                  {
                     listBoxProgram.SelectedIndex = functionIndex;
                     System.Windows.MessageBox.Show("There is a problem with your function paramters.\n\nThe location of the error has been highlighted in your program.", "Program Validation Error", MessageBoxButton.OK, MessageBoxImage.Stop);
                  }
                  return false;
               }
            }
            else
            {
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

      bool DoRefreshCode(string language)
      {
         //
         //  generate main code
         //
         string code = processorProgram.GenerateMainCode(language, false);
         
         pageCodeView.UpdateCode(code);

         return true;
      }
      
      void BuildExe()
      {
         //
         //  default to desktop
         //
         if (saveExeFileDialog.FileName.Length == 0)
         {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveExeFileDialog.InitialDirectory = desktopPath;
            saveExeFileDialog.FileName = "TestProcessor.exe";
         }

         if (saveExeFileDialog.ShowDialog() == true)
         {
            //
            //  overwrite PDFProcessor.dll
            //
            File.Copy(Path.Combine(Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location), "TORMENEX.easyPDF.PDFProcessor.dll"),
                      Path.Combine(Path.GetDirectoryName(saveExeFileDialog.FileName), "TORMENEX.easyPDF.PDFProcessor.dll"), true);

            try
            {
               if (processorProgram.DoBuildExe(saveExeFileDialog.FileName))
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
               if (processorProgram.DoSaveProject(comboBoxLangauge.Text, windowSaveProject.SelectedPath))
               {
                  if (windowSaveProject.OpenAfterSave)
                  {
                     try
                     {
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
      /// Flushes the open form into its program row. Every action that reads program calls this
      /// first; otherwise edits not yet committed by a selection change would be missed.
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

      private void toolButtonDelete_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            int index = listBoxProgram.SelectedIndex;
            // In OEM mode, index 0 is the license row and can never be deleted. A SelectedIndex of
            // -1 also falls outside this range.
            if (index >= (oem ? 1 : 0))
            {
               currentFunctionForm = null;//needded for function form to forget what was read because it will change with the wrong index
               currentFunctionIndex = -1;
               program.RemoveAt(index);
               listBoxProgram.Items.RemoveAt(index);

               // After removing the last row, selection moves to the new last row. When the list
               // becomes empty, index drops to -1 and the welcome page is shown instead.
               if (index >= listBoxProgram.Items.Count)
                  index--;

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

      private void toolButtonUp_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            int index = listBoxProgram.SelectedIndex;
            // Strictly greater than the floor, so in OEM mode row 1 cannot move above the license
            // row.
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

      private void toolButtonDown_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            int index = listBoxProgram.SelectedIndex;
            // Rows at or after the license floor may move down, unless they are already last.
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
      /// Uses currentFunctionForm, which the palette selection set up with default values. The new
      /// row therefore carries those defaults and never an empty argument list.
      /// </summary>
      void AppendFunctionToProgram(string name)
      {
         FuncWriteStream stream = new FuncWriteStream();
         stream.WriteString(currentFunctionForm.GetFunctionName());
         currentFunctionForm.WriteToStream(stream);
         program.Add(stream.ToString());

         listBoxProgram.Items.Add(name);
         // Selecting the new row fires listBoxProgram_SelectionChanged. Because the palette form
         // had currentFunctionIndex -1, nothing is overwritten, and the form is reloaded from the
         // new row.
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
            if (e.Key == System.Windows.Input.Key.Delete)
            {
               // Delete key reuses the toolbar handler, so the OEM license row stays protected
               // here too.
               toolButtonDelete_Click(listBoxProgram, null);
               e.Handled = true;
            }
         }
         catch
         {
         }
      }
      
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
            // Handlers are attached before BeginOutputReadLine, so no output line is lost. stdout
            // and stderr are interleaved in arrival order.
            process.OutputDataReceived += delegate(object sender, DataReceivedEventArgs args) { sb.AppendLine(args.Data); };
            process.ErrorDataReceived += delegate(object sender, DataReceivedEventArgs args) { sb.AppendLine(args.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();

            //
            //  exit
            //            
            process.WaitForExit();
            process.Close();
            
            return sb.ToString();
         }
         catch
         {
            System.Windows.MessageBox.Show(string.Format("Could not execute {0}.", filename), "Execution Error", MessageBoxButton.OK, MessageBoxImage.Stop);
         }
         
         return string.Empty;
      }

      bool DoRunInterpreter(string inputFilename, string outputFilename, string language)
      {
         bool result;
         
         // The folder is deleted in finally after every run, so it is recreated on each call.
         if (Directory.Exists(tempRunPath) == false)
            Directory.CreateDirectory(tempRunPath);
         try
         {
            //
            //  create new project at temp path
            //
            if (processorProgram.DoSaveProject(language, tempRunPath) == false)
               return false;

            //
            //  language specific
            //
            string extName = string.Empty;
            string exeName = string.Empty;
            // Only PHP and Python set extName. For any other language the copy below fails on a
            // blank extension, and the method returns false.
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
               // Passes script, input and output, each quoted. The password is not forwarded. The
               // interpreter is found through PATH.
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
               WindowConsole windowConsole = new WindowConsole();
               windowConsole.Owner = this;
               windowConsole.Text = data;
               windowConsole.ShowDialog();
            }
            
            result = true;
         }
         finally
         {
            // Removes the whole scratch folder, including the copied interpreter, even when an
            // earlier step returned false.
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
      /// Callback from WindowRun. It validates again, because the program can change while the
      /// window is open.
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
               case "PHP":
               return DoRunPHP(inputFilename, outputFilename);

               case "Python":
               return DoRunPython(inputFilename, outputFilename);
            }

         //
         //  run program
         //
         int functionIndex = 0;
         try
         {
            processorProgram.Run(inputFilename, outputFilename, password, ref functionIndex);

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
               if (System.Windows.MessageBox.Show("Your license has expired.\n\nWould you like to request a trial extension? Clicking Yes will launch your web browser.", "License Expired", MessageBoxButton.YesNo, MessageBoxImage.Warning) == MessageBoxResult.Yes)
                  System.Diagnostics.Process.Start("http://www.vendor.example/sdk/faqs/requesting-trial-extension.htm");
            }
            else
            {
               listBoxProgram.SelectedIndex = functionIndex;
               System.Windows.MessageBox.Show(string.Format("{0}\n\nThe function that failed has been highlighted in your program.", exception.Message), "Error While Executing Your Program", MessageBoxButton.OK, MessageBoxImage.Stop);
            }
         }
         return false;
      }

      private void buttonRun_Click(object sender, RoutedEventArgs e)
      {
         //
         //  hidden debug mode
         //
         if (System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift) &&
             System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightCtrl))
         {
            comboBoxLangauge.Background = System.Windows.Media.Brushes.Red;
            debugMode = true;
         }
         
         //
         //  for the user settings (not for execution)
         //
         try
         {
            // Done here for the settings dialog. RunProgram validates again when the dialog fires
            // the callback.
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

      private void comboBoxLangauge_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            // Reads the newly selected item directly, because comboBoxLangauge.Text still holds
            // the previous language while SelectionChanged runs.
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
            // Grows the window so the code view gets 270 pixels under the existing panels.
            this.Height = toolBar.ActualHeight + mainPanel.ActualHeight + 270;
            // Once the view is open, the code refreshes every 2 seconds. RefreshCode returns early
            // whenever the view is hidden.
            timer1.Start();
         }
         catch
         {
         }
      }

      void RefreshCode(string langauge)
      {
         try
         {
            if (frameCodeView.Visibility != Visibility.Visible)
               return;

            SaveCurrentForm();
            // Silent validation, so the periodic refresh never pops up dialogs. An invalid program
            // simply leaves the last shown code in place.
            if (ValidateProgram(false, false) == false)
               return;

            if (DoRefreshCode(langauge) == false)
               return;
         }
         catch
         {
         }
      }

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
      /// Binds the argument form to the selected palette item (selectProgram false) or program row
      /// (true). It first writes the previous row back, and shows the welcome page when nothing is
      /// selected.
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
               // Unbinds before loading the next row, so a failure during loading can never save
               // into the old index.
               currentFunctionIndex = -1;
            }
            
            // The form is kept when the function name stays the same, which avoids navigating
            // again. ReadFromStream or ResetControls below still replaces its values.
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
            // Skips the stored function name; the form reads only the arguments.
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
                  // Clearing the palette selection under disableEvents keeps the palette handler
                  // from running SelectFunction(false) and resetting the form.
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
                  // Same guard in reverse: the program list handler must not save or reload while
                  // the palette takes the selection.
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
