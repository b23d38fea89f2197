/*
 * Drives a page that lets the user browse bundled sample projects by language, preview a sample's
 * source and readme, and open or run it. Each entry in the static sampleProjects table is an
 * '@'-separated string, and the static Get*Filename helpers turn one entry into paths under the
 * shared documents samples folder. Picking a language rebuilds the project list, and picking a
 * project loads the preview and sets currentProject and currentExe. The two button handlers then
 * launch whatever those fields hold. Every UI handler wraps its work in an empty catch, so a
 * failure leaves the page as it was.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using ActionCenter.Properties;
using Microsoft.Win32;

namespace ActionCenter
{
	public partial class SampleCodePage : Page
    {
        /// <summary>
        /// Full path of the selected sample's solution or project file, or empty when none was
        /// found; set by the list box handler and launched by buttonOpen_Click.
        /// </summary>
        private string currentProject;
        /// <summary>
        /// Full path of the selected sample's executable, or empty when none was found; set by the
        /// list box handler and launched by buttonExecute_Click.
        /// </summary>
        private string currentExe;
        /// <summary>
        /// Maps a list box row to the entry's index in the language's array, because entries
        /// without a Readme.html are left out of the list; if entry 1 has no readme, rows 0 and 1
        /// map to entries 0 and 2.
        /// </summary>
        private List<int> projectIndexToAbsolute;

        /// <summary>
        /// The static sampleProjects initializer has already run when this constructor executes, so
        /// Init can enumerate it even though the field is declared at the end.
        /// </summary>
        public SampleCodePage()
        {
            // Creates the named controls, which Init uses right after.
            this.InitializeComponent();
            this.Init();
        }

        private void Init()
        {
            try
            {
                this.comboBoxLanguage.Items.Clear();
                foreach (KeyValuePair<string, string[]> pair in sampleProjects)
                {
                    this.comboBoxLanguage.Items.Add(pair.Key);
                }
                if (this.comboBoxLanguage.Items.Count > 0)
                {
                    // Setting the index raises comboBoxLanguage_SelectionChanged, which fills the
                    // project list and in turn selects its first row.
                    this.comboBoxLanguage.SelectedIndex = 0;
                }
                else
                {
                    this.buttonOpen.IsEnabled = false;
                    this.buttonExecute.IsEnabled = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Reads the all-users documents folder from the machine-wide Shell Folders registry key;
        /// the result is null when the value is not a string, and a missing key or value ends in an
        /// exception that the callers' catch blocks absorb.
        /// </summary>
        private static string CommonDocumentsPath
        {
            get
            {
                RegistryKey shellFolders = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders");
                object value = shellFolders.GetValue("Common Documents");
                return value as string;
            }
        }
        /// <summary>
        /// Returns the display name, the text before the first '@'; an entry with no '@' makes
        /// IndexOf return -1 and Substring throw.
        /// </summary>
        private static string GetProjectName(string s)
        {
            return s.Substring(0, s.IndexOf('@'));
        }
        /// <summary>
        /// Finds the solution or project file for a non-Java entry by searching its src folder;
        /// Java entries and missing folders give an empty string, which File.Exists later reports
        /// as false.
        /// </summary>
        private static string GetProjectFilename(string s)
        {
            if (s.EndsWith(".java"))
            {
                return string.Empty;
            }
            string path = Path.Combine(Path.Combine(CommonDocumentsPath, "TORMENEX Technologies\\easyPDF SDK 8\\Samples"), s.Substring(s.IndexOf('@') + 1, s.LastIndexOf('@') - s.IndexOf('@') - 1));
            string subdir = Path.Combine(path, "src");
            if (!Directory.Exists(subdir))
            {
                return string.Empty;
            }
            // The ".NET" check must come before the plain "Visual Basic" branch, because "Visual
            // Basic .NET" also contains "Visual Basic" and would otherwise be searched for .vbp
            // files.
            if (path.Contains("Visual Basic .NET") || path.Contains("Visual C#") || path.Contains("Visual C++"))
            {
                // A .sln is preferred; a .dsp is tried only when no .sln exists, and the first
                // match returned by GetFiles wins.
                string[] files = Directory.GetFiles(subdir, "*.sln");
                if (files.Length > 0)
                {
                    return files[0];
                }
                files = Directory.GetFiles(subdir, "*.dsp");
                if (files.Length > 0)
                {
                    return files[0];
                }
                return string.Empty;
            }
            else if (path.Contains("Visual Basic"))
            {
                string[] files = Directory.GetFiles(subdir, "*.vbp");
                if (files.Length > 0)
                {
                    return files[0];
                }
                return string.Empty;
            }
            return string.Empty;
        }
        /// <summary>
        /// Builds the path of the source file shown in the preview, from the last '@' field for
        /// non-Java entries or from everything after the '@' for Java ones.
        /// </summary>
        private static string GetSourceCodeFilename(string s)
        {
            if (s.EndsWith(".java"))
            {
                // A Java entry has a single '@', so the rest of the string is already the relative
                // path of the source file.
                return Path.Combine(Path.Combine(CommonDocumentsPath, "TORMENEX Technologies\\easyPDF SDK 8\\Samples"), s.Substring(s.IndexOf('@') + 1));
            }
            string path = Path.Combine(Path.Combine(CommonDocumentsPath, "TORMENEX Technologies\\easyPDF SDK 8\\Samples"), s.Substring(s.IndexOf('@') + 1, s.LastIndexOf('@') - s.IndexOf('@') - 1));
            string subdir = Path.Combine(path, "src");
            string parent;
            if (path.Contains("Visual Basic .NET") || path.Contains("Visual C#"))
            {
                // When src holds no .cs or .vb file directly, the code is assumed to sit one level
                // down, in the first subfolder GetDirectories returns.
                if (Directory.GetFiles(subdir, "*.cs").Length + Directory.GetFiles(subdir, "*.vb").Length == 0)
                {
                    string[] subdirs = Directory.GetDirectories(subdir);
                    if (subdirs.Length == 0)
                    {
                        return string.Empty;
                    }
                    else
                    {
                        parent = subdirs[0];
                    }
                }
                else
                {
                    parent = subdir;
                }
            }
            else
            {
                // C++ and VB6 sources are looked up directly in src, with no subfolder fallback.
                parent = subdir;
            }
            return Path.Combine(parent, s.Substring(s.LastIndexOf('@') + 1));
        }
        /// <summary>
        /// Looks for an executable in the sample's own folder, not in src, and returns the first
        /// *.exe found or an empty string.
        /// </summary>
        private static string GetExeFilename(string s)
        {
            if (s.EndsWith(".java"))
            {
                return string.Empty;
            }
            string path = Path.Combine(Path.Combine(CommonDocumentsPath, "TORMENEX Technologies\\easyPDF SDK 8\\Samples"), s.Substring(s.IndexOf('@') + 1, s.LastIndexOf('@') - s.IndexOf('@') - 1));
            if (!Directory.Exists(path))
            {
                return string.Empty;
            }
            string[] files = Directory.GetFiles(path, "*.exe");
            if (files.Length > 0)
            {
                return files[0];
            }
            return string.Empty;
        }
        /// <summary>
        /// The readme sits in the sample folder: for Java that is the directory part of the path
        /// after '@' (for example "Java-native\\printer"), otherwise the middle field.
        /// </summary>
        private static string GetHtmlFilename(string s)
        {
            return Path.Combine(
                s.EndsWith(".java")
                ?
                Path.Combine(Path.Combine(CommonDocumentsPath, "TORMENEX Technologies\\easyPDF SDK 8\\Samples"), Path.GetDirectoryName(s.Substring(s.IndexOf('@') + 1)))
                :
                Path.Combine(Path.Combine(CommonDocumentsPath, "TORMENEX Technologies\\easyPDF SDK 8\\Samples"), s.Substring(s.IndexOf('@') + 1, s.LastIndexOf('@') - s.IndexOf('@') - 1)), "Readme.html");
        }

        /// <summary>
        /// Resolves every path for every entry and shows one message box per missing file; project
        /// and exe checks are skipped for Java, since those helpers return empty strings for it.
        /// </summary>
        private void UnitTest()
        {
            foreach (KeyValuePair<string, string[]> pair in sampleProjects)
            {
                string[] projects = pair.Value;
                foreach (string s in projects)
                {
                    string html = GetHtmlFilename(s);
                    string code = GetSourceCodeFilename(s);
                    string project = GetProjectFilename(s);
                    string exe = GetExeFilename(s);
                    if (!File.Exists(html))
                    {
                        MessageBox.Show(string.Format("Readme.html '{0}' does not exist.", html));
                    }
                    if (!File.Exists(code))
                    {
                        MessageBox.Show(string.Format("Source code '{0}' does not exist.", code));
                    }
                    if (!s.Contains(".java") && !File.Exists(project))
                    {
                        MessageBox.Show(string.Format("Project '{0}' does not exist.", project));
                    }
                    if (!s.Contains(".java") && !File.Exists(exe))
                    {
                        MessageBox.Show(string.Format("Executable file '{0}' does not exist.", exe));
                    }
                }
            }
        }

        private void comboBoxLanguage_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // The mapping is rebuilt with the list, so row indexes never refer to a previous
                // language's entries.
                this.projectIndexToAbsolute = new List<int>();
                this.listBoxProjects.Items.Clear();
                if (this.comboBoxLanguage.SelectedValue == null)
                {
                    this.buttonOpen.IsEnabled = false;
                    this.buttonExecute.IsEnabled = false;
                    return;
                }
                // The combo box holds plain strings, so SelectedValue is the dictionary key
                // itself.
                string[] projects = sampleProjects[(string)this.comboBoxLanguage.SelectedValue];
                int n = 0;
                foreach (string s in projects)
                {
                    // Only samples whose Readme.html exists are listed; n keeps counting skipped
                    // entries so the mapping stores the absolute index.
                    if (File.Exists(GetHtmlFilename(s)))
                    {
                        this.listBoxProjects.Items.Add(GetProjectName(s));
                        this.projectIndexToAbsolute.Add(n);
                    }
                    ++n;
                }
                if (this.listBoxProjects.Items.Count > 0)
                {
                    // Selecting the first row raises listBoxProjects_SelectionChanged, which loads
                    // the preview and sets the button states.
                    this.listBoxProjects.SelectedIndex = 0;
                }
                else
                {
                    this.buttonOpen.IsEnabled = false;
                    this.buttonExecute.IsEnabled = false;
                }
            }
            catch
            {
            }
        }

        private void listBoxProjects_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Clearing the list box raises this handler with index -1, which is caught here
                // before the mapping is read.
                if (this.comboBoxLanguage.SelectedValue == null || this.listBoxProjects.SelectedIndex < 0)
                {
                    this.buttonOpen.IsEnabled = false;
                    this.buttonExecute.IsEnabled = false;
                    return;
                }
                // Each lookup goes from the row through projectIndexToAbsolute back to the same
                // entry string, which is then passed to each path helper.
                currentProject = GetProjectFilename(sampleProjects[(string)this.comboBoxLanguage.SelectedValue][this.projectIndexToAbsolute[this.listBoxProjects.SelectedIndex]]);
                currentExe = GetExeFilename(sampleProjects[(string)this.comboBoxLanguage.SelectedValue][this.projectIndexToAbsolute[this.listBoxProjects.SelectedIndex]]);
                string codeFile = GetSourceCodeFilename(sampleProjects[(string)this.comboBoxLanguage.SelectedValue][this.projectIndexToAbsolute[this.listBoxProjects.SelectedIndex]]);
                if (File.Exists(codeFile))
                {
                    string overall = File.ReadAllText(codeFile);
                    StringBuilder buffer = new StringBuilder();
                    foreach (char c in overall)
                    {
                        // U+FFFD is what ReadAllText produces for bytes it cannot decode, so each
                        // one is shown as a space; tabs become three spaces.
                        if (c == '\uFFFD')
                        {
                            buffer.Append(' ');
                        }
                        else if (c == '\t')
                        {
                            buffer.Append("   ");
                        }
                        else
                        {
                            buffer.Append(c);
                        }
                    }
                    this.textBoxCode.Text = buffer.ToString();
                }
                else
                {
                    // A missing source file shows a resource message instead of leaving the
                    // previous sample's code in the box.
                    this.textBoxCode.Text = Properties.Resources.strSampleSourceCodeMissing;
                }
                this.summaryLabel.Inlines.Clear();
                string htmlFile = GetHtmlFilename(sampleProjects[(string)this.comboBoxLanguage.SelectedValue][this.projectIndexToAbsolute[this.listBoxProjects.SelectedIndex]]);
                if (File.Exists(htmlFile))
                {
                    string summary = null;
                    string[] lines = File.ReadAllLines(htmlFile);
                    foreach (string line in lines)
                    {
                        // Uses the first line that contains "<title>" and takes the text between
                        // that line's first '>' and last '<', so "<title>Merge PDFs</title>"
                        // yields "Merge PDFs"; a title spread over several lines is not handled.
                        if (line.Contains("<title>"))
                        {
                            summary = line.Substring(line.IndexOf('>') + 1, line.LastIndexOf('<') - line.IndexOf('>') - 1);
                            Bold title = new Bold(new Run(Properties.Resources.strSummary));
                            this.summaryLabel.Inlines.Add(title);
                            this.summaryLabel.Inlines.Add(" " + summary);
                            break;
                        }
                    }
                    // The readme file itself is shown in the browser, while only its title goes
                    // into the summary label.
                    this.webBrowser.Navigate(new Uri(htmlFile));
                }
                else
                {
                    // Braces in the CSS are doubled so string.Format leaves them as literal
                    // braces, and {0} receives the localized fallback text.
                    this.webBrowser.NavigateToString(string.Format("<!DOCTYPE html><html><head><style type=\"text/css\">html{{overflow:auto;}}p{{font-family: \"Segoe UI\", Arial, Helvetica, sans-serif; font-size: 10pt;}}</style></head><body><p>{0}</p></body></html>", Properties.Resources.strNoDescription));
                }
                // File.Exists returns false for an empty path, so a sample with no project or exe
                // leaves its button disabled.
                this.buttonOpen.IsEnabled = File.Exists(currentProject);
                this.buttonExecute.IsEnabled = File.Exists(currentExe);
            }
            catch
            {
            }
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The path is handed to the shell, which opens the file with its associated
                // program.
                Process.Start(this.currentProject);
            }
            catch
            {
            }
        }

        private void buttonExecute_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // VB6 samples need these ActiveX controls in the system folder, so their presence
                // is checked before launching.
                string path = Environment.GetFolderPath(Environment.SpecialFolder.System);
                bool comdlgExists = File.Exists(Path.Combine(path, "comdlg32.ocx"));
                bool mscomctlExists = File.Exists(Path.Combine(path, "mscomctl.ocx"));
                string missing = null;
                // "Visual Basic\\" matches only VB6 paths, because VB.NET paths read "Visual Basic
                // .NET\\" and do not contain that text.
                if (this.currentExe.Contains("Visual Basic\\") && !comdlgExists)
                {
                    missing = "comdlg32.ocx";
                }
                // Only the PDFDocument (Form) sample also needs mscomctl.ocx; when both controls
                // are missing, the message names "comdlg32.ocx and mscomctl.ocx".
                if (this.currentExe.Contains("Visual Basic\\PDFDocument (Form)") && !mscomctlExists)
                {
                    if (missing != null)
                    {
                        missing += " and mscomctl.ocx";
                    }
                    else
                    {
                        missing = "mscomctl.ocx";
                    }
                }
                if (missing != null)
                {
                    MessageBox.Show(string.Format(Properties.Resources.strVBMissing, missing));
                    return;
                }
                Process.Start(this.currentExe);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Maps a language label to its samples; a non-Java entry is "name@folder under the samples
        /// root@source file name", while a Java entry is "name@relative path of the .java file",
        /// with only one '@'.
        /// </summary>
        static Dictionary<string, string[]> sampleProjects =
            new Dictionary<string, string[]>()
            {
                { "C#", new string[]
                    {
                        "Printer Basic@Visual C# Native\\EasyPDFPrinterTest@Form1.cs",
                        "Printer Monitor@Visual C# Native\\PrinterMonitorTest@Form1.cs",
                        "easyPDF Batch@Visual C# Native\\easyPDFBatch@Converter.cs",
                        "Processor@Visual C# Native\\PDFProcessorTest@Form1.cs",
                        "ProcessorHandle Comprehensive@Visual C# Native\\PDFProcessorHandleTest@FormAddStamp2.cs",
                        "Form Filling@Visual C# Native\\FormSample@Form1.cs",
                    }
                },
                { "VB.NET", new string[]
                    {
                        "Printer Basic (COM)@Visual Basic .NET\\PrinterTest@Form1.vb",
                        "ProcessorHandle (COM)@Visual Basic .NET\\PDFProcessorHandleTest@FormAddStamp2.vb",
                    }
                },
                { "Java", new string[]
                    {
                        "Printer Basic@Java-native\\printer\\PrintOutSample.java",
                        "Printer In-Memory@Java-native\\printer\\PrintOut3Sample.java",
                        "Printer Monitor@Java-native\\printer\\MonitorSample.java",
                        "Processor@Java-native\\processor\\TestProcessor.java",
                        "PDF to Image@Java-native\\converter\\TestConverter.java",
                        "Form Filling@Java-native\\document\\TestDocument.java",
                    }
                },
                { "C++", new string[]
                    {
                        "Printer Basic@Visual C++ Native\\Printer (Basic)@Tester.cpp",
                        "Printer Events@Visual C++ Native\\Printer (Event)@eptestDlg.cpp",
                        "Printer Batch@Visual C++ Native\\Printer (Batch)@Converter.cpp",
                        "Printer Monitor@Visual C++ Native\\Printer (Client)@eptestDlg.cpp",
                        "Printer Monitor on Tray@Visual C++ Native\\Printer (Tray)@TrayWnd.cpp",
                        "Processor In-Memory@Visual C++ Native\\Processor (MergeBatchMem)@ProcessorMemorySample.cpp",
                        "ProcessorHandle Comprehensive@Visual C++ Native\\PDFProcessorHandle@FormAddStamp2.cpp",
                        "ProcessorHandle In-Memory@Visual C++ Native\\Processor (Memory)@ProcessorMemorySample.cpp",
                        "PDF to Image@Visual C++ Native\\PDFConverter (Image)@eptestDlg.cpp",
                        "Form Filling Basic@Visual C++\\PDFDocument (Form Basic)@Tester.cpp",
                        "Form Filling UI@Visual C++\\PDFDocument (Form UI)@easyPDF_FormDlg.cpp",
                    }
                },
                { "VB6", new string[]
                    {
                        "Printer Basic@Visual Basic\\Printer (Basic)@eptest.frm",
                        "Printer Monitor@Visual Basic\\Printer (Client)@eptest.frm",
                        "Processor Basic@Visual Basic\\PDFProcessor (Basic)@COMVBClient.frm",
                        "PDF to Image@Visual Basic\\PDFConverter (Image)@ep4test.frm",
                        "Form Filling@Visual Basic\\PDFDocument (Form)@Form1.frm",
                    }
                }
            };
    }
}
