/*
 * Produces, as in-memory strings with CRLF line endings, the support files for a saved sample
 * project around its main program. The C# form and its designer must agree on control and handler
 * names. C# wires the handlers with += in the designer, while VB declares the controls WithEvents
 * and uses Handles clauses in the form. The solution files for both languages come from GetSln and
 * the project files from GetProj, so shared settings change in one place. GetInstallDir is read
 * again each time a project or Java batch file is built, and its folder is written into library
 * paths.
 */
using System;
using Microsoft.Win32;

namespace PrinterExplorer
{
    /// <summary>
    /// Gives the files of a saved sample project besides its main program: the FormRun window
    /// (input and output boxes and a Run button calling RunProgram), assembly info, project and
    /// solution files for C# and VB.NET, and the batch files for Java.
    /// </summary>
    public class ProjectGenerator
    {
        /// <summary>
        /// The SDK's install folder, looked up as MainWindow looks it up: the 64-bit path value,
        /// then the plain one, then the fixed default.
        /// </summary>
        public static string GetInstallDir()
        {
            // Registry.GetValue returns the given default when the value is missing and null when
            // the key is missing, so IsNullOrEmpty covers both cases before the next fallback.
            string path = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath64", string.Empty);
            if (string.IsNullOrEmpty(path))
                path = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath", string.Empty);
            if (string.IsNullOrEmpty(path))
                path = @"c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\";
            // Trailing backslashes are removed so callers can append "\\name" without doubling the
            // separator; the default path ending in "\" becomes the folder name alone.
            return path.TrimEnd('\\');
        }

        /// <summary>
        /// The project sets GenerateAssemblyInfo to false, so these attributes are the only ones
        /// and the SDK does not emit duplicates.
        /// </summary>
        public string GetCsAssembly()
        {
            return "using System.Reflection;\r\nusing System.Runtime.InteropServices;\r\n\r\n" +
                "[assembly: AssemblyTitle(\"TestPrinter\")]\r\n" +
                "[assembly: AssemblyProduct(\"TestPrinter\")]\r\n" +
                "[assembly: ComVisible(false)]\r\n" +
                "[assembly: AssemblyVersion(\"1.0.0.0\")]\r\n" +
                "[assembly: AssemblyFileVersion(\"1.0.0.0\")]\r\n";
        }

        /// <summary>
        /// The designer half of FormRun is given by GetCsFormDesigner; this half holds the
        /// constructor and the three click handlers.
        /// </summary>
        public string GetCsForm()
        {
            // The Run handler expects the main program to define a static Program.RunProgram
            // taking input path, output path and a bool, and returning whether to report success;
            // the message box shows only when it returns true.
            return "using System;\r\nusing System.Windows.Forms;\r\n\r\nnamespace TestPrinter\r\n{\r\n" +
                "   public partial class FormRun : Form\r\n   {\r\n" +
                "      public FormRun()\r\n      {\r\n         InitializeComponent();\r\n      }\r\n\r\n" +
                "      private void buttonInput_Click(object sender, EventArgs e)\r\n      {\r\n" +
                "         if(openFileDialog1.ShowDialog() == DialogResult.OK)\r\n" +
                "            textBoxInput.Text = openFileDialog1.FileName;\r\n      }\r\n\r\n" +
                "      private void buttonOutput_Click(object sender, EventArgs e)\r\n      {\r\n" +
                "         if(saveFileDialog1.ShowDialog() == DialogResult.OK)\r\n" +
                "            textBoxOutput.Text = saveFileDialog1.FileName;\r\n      }\r\n\r\n" +
                "      private void buttonRun_Click(object sender, EventArgs e)\r\n      {\r\n" +
                "         Cursor = Cursors.WaitCursor;\r\n" +
                "         bool done = Program.RunProgram(textBoxInput.Text, textBoxOutput.Text, false);\r\n" +
                "         Cursor = Cursors.Default;\r\n" +
                "         if(done)\r\n" +
                "            MessageBox.Show(\"Conversion done.\", \"TestPrinter\");\r\n      }\r\n" +
                "   }\r\n}\r\n";
        }

        /// <summary>
        /// defaultExt and filter are placed between the literal's quotes exactly as given, and the
        /// filter uses the dialog's "description|pattern" form, like the fixed PDF filter of the
        /// save dialog.
        /// </summary>
        public string GetCsFormDesigner(string defaultExt, string filter)
        {
            // Layout arithmetic keeps a 12-pixel margin on each side. The browse buttons end at
            // 396 + 30 = 426 and the Run button at 351 + 75 = 426, inside a client width of 438.
            // The Run button ends at 72 + 23 = 95, 12 above the client height of 107.
            return "namespace TestPrinter\r\n{\r\n   partial class FormRun\r\n   {\r\n" +
                "      private System.ComponentModel.IContainer components = null;\r\n\r\n" +
                "      protected override void Dispose(bool disposing)\r\n      {\r\n" +
                "         if(disposing && (components != null))\r\n            components.Dispose();\r\n" +
                "         base.Dispose(disposing);\r\n      }\r\n\r\n" +
                "      private void InitializeComponent()\r\n      {\r\n" +
                "         this.labelInput = new System.Windows.Forms.Label();\r\n" +
                "         this.textBoxInput = new System.Windows.Forms.TextBox();\r\n" +
                "         this.buttonInput = new System.Windows.Forms.Button();\r\n" +
                "         this.labelOutput = new System.Windows.Forms.Label();\r\n" +
                "         this.textBoxOutput = new System.Windows.Forms.TextBox();\r\n" +
                "         this.buttonOutput = new System.Windows.Forms.Button();\r\n" +
                "         this.buttonRun = new System.Windows.Forms.Button();\r\n" +
                "         this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();\r\n" +
                "         this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();\r\n" +
                "         this.SuspendLayout();\r\n" +
                "         this.labelInput.AutoSize = true;\r\n" +
                "         this.labelInput.Location = new System.Drawing.Point(12, 15);\r\n" +
                "         this.labelInput.Text = \"Input file:\";\r\n" +
                "         this.textBoxInput.Location = new System.Drawing.Point(90, 12);\r\n" +
                "         this.textBoxInput.Size = new System.Drawing.Size(300, 20);\r\n" +
                "         this.buttonInput.Location = new System.Drawing.Point(396, 10);\r\n" +
                "         this.buttonInput.Size = new System.Drawing.Size(30, 23);\r\n" +
                "         this.buttonInput.Text = \"...\";\r\n" +
                "         this.buttonInput.Click += new System.EventHandler(this.buttonInput_Click);\r\n" +
                "         this.labelOutput.AutoSize = true;\r\n" +
                "         this.labelOutput.Location = new System.Drawing.Point(12, 44);\r\n" +
                "         this.labelOutput.Text = \"Output file:\";\r\n" +
                "         this.textBoxOutput.Location = new System.Drawing.Point(90, 41);\r\n" +
                "         this.textBoxOutput.Size = new System.Drawing.Size(300, 20);\r\n" +
                "         this.buttonOutput.Location = new System.Drawing.Point(396, 39);\r\n" +
                "         this.buttonOutput.Size = new System.Drawing.Size(30, 23);\r\n" +
                "         this.buttonOutput.Text = \"...\";\r\n" +
                "         this.buttonOutput.Click += new System.EventHandler(this.buttonOutput_Click);\r\n" +
                "         this.buttonRun.Location = new System.Drawing.Point(351, 72);\r\n" +
                "         this.buttonRun.Size = new System.Drawing.Size(75, 23);\r\n" +
                "         this.buttonRun.Text = \"Run\";\r\n" +
                "         this.buttonRun.Click += new System.EventHandler(this.buttonRun_Click);\r\n" +
                "         this.openFileDialog1.DefaultExt = \"" + defaultExt + "\";\r\n" +
                "         this.openFileDialog1.Filter = \"" + filter + "\";\r\n" +
                "         this.saveFileDialog1.DefaultExt = \"pdf\";\r\n" +
                "         this.saveFileDialog1.Filter = \"PDF Files|*.pdf\";\r\n" +
                "         this.ClientSize = new System.Drawing.Size(438, 107);\r\n" +
                "         this.Controls.Add(this.labelInput);\r\n" +
                "         this.Controls.Add(this.textBoxInput);\r\n" +
                "         this.Controls.Add(this.buttonInput);\r\n" +
                "         this.Controls.Add(this.labelOutput);\r\n" +
                "         this.Controls.Add(this.textBoxOutput);\r\n" +
                "         this.Controls.Add(this.buttonOutput);\r\n" +
                "         this.Controls.Add(this.buttonRun);\r\n" +
                "         this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;\r\n" +
                "         this.MaximizeBox = false;\r\n" +
                "         this.Text = \"TestPrinter\";\r\n" +
                "         this.ResumeLayout(false);\r\n" +
                "         this.PerformLayout();\r\n      }\r\n\r\n" +
                "      private System.Windows.Forms.Label labelInput;\r\n" +
                "      private System.Windows.Forms.TextBox textBoxInput;\r\n" +
                "      private System.Windows.Forms.Button buttonInput;\r\n" +
                "      private System.Windows.Forms.Label labelOutput;\r\n" +
                "      private System.Windows.Forms.TextBox textBoxOutput;\r\n" +
                "      private System.Windows.Forms.Button buttonOutput;\r\n" +
                "      private System.Windows.Forms.Button buttonRun;\r\n" +
                "      private System.Windows.Forms.OpenFileDialog openFileDialog1;\r\n" +
                "      private System.Windows.Forms.SaveFileDialog saveFileDialog1;\r\n" +
                "   }\r\n}\r\n";
        }

        /// <summary>
        /// The form keeps no resources, so its resx holds only the standard header.
        /// </summary>
        public string GetVisualStudioResx()
        {
            // Only the four resheader entries are written, naming the resx MIME type, format and
            // the reader and writer types, with no data entries.
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<root>\r\n" +
                "  <resheader name=\"resmimetype\">\r\n    <value>text/microsoft-resx</value>\r\n  </resheader>\r\n" +
                "  <resheader name=\"version\">\r\n    <value>2.0</value>\r\n  </resheader>\r\n" +
                "  <resheader name=\"reader\">\r\n    <value>System.Resources.ResXResourceReader, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>\r\n  </resheader>\r\n" +
                "  <resheader name=\"writer\">\r\n    <value>System.Resources.ResXResourceWriter, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089</value>\r\n  </resheader>\r\n" +
                "</root>\r\n";
        }

        /// <summary>
        /// The first argument is placed in the solution's Project line as the project type for a C#
        /// project file.
        /// </summary>
        public string GetCsSln()
        {
            return GetSln("FAE04EC0-301F-11D3-BF4B-00C04F79EFBC", "TestPrinter.csproj");
        }

        /// <summary>
        /// An empty string adds no extra properties to the shared project template.
        /// </summary>
        public string GetCsProj()
        {
            return GetProj("");
        }

        /// <summary>
        /// VB attribute syntax uses angle brackets and False; the values match the C# version so
        /// both projects name the same assembly.
        /// </summary>
        public string GetVbAssembly()
        {
            return "Imports System.Reflection\r\nImports System.Runtime.InteropServices\r\n\r\n" +
                "<Assembly: AssemblyTitle(\"TestPrinter\")>\r\n" +
                "<Assembly: AssemblyProduct(\"TestPrinter\")>\r\n" +
                "<Assembly: ComVisible(False)>\r\n" +
                "<Assembly: AssemblyVersion(\"1.0.0.0\")>\r\n" +
                "<Assembly: AssemblyFileVersion(\"1.0.0.0\")>\r\n";
        }

        /// <summary>
        /// The form half holds no constructor; the VB designer supplies Public Sub New, which calls
        /// InitializeComponent.
        /// </summary>
        public string GetVbForm()
        {
            // RunProgram is called without qualification, so the main VB program must make it
            // visible inside FormRun; its result gates the success message as in the C# form.
            return "Imports System.Windows.Forms\r\n\r\n" +
                "Public Class FormRun\r\n\r\n" +
                "   Private Sub buttonInput_Click(sender As Object, e As EventArgs) Handles buttonInput.Click\r\n" +
                "      If openFileDialog1.ShowDialog() = DialogResult.OK Then\r\n" +
                "         textBoxInput.Text = openFileDialog1.FileName\r\n" +
                "      End If\r\n   End Sub\r\n\r\n" +
                "   Private Sub buttonOutput_Click(sender As Object, e As EventArgs) Handles buttonOutput.Click\r\n" +
                "      If saveFileDialog1.ShowDialog() = DialogResult.OK Then\r\n" +
                "         textBoxOutput.Text = saveFileDialog1.FileName\r\n" +
                "      End If\r\n   End Sub\r\n\r\n" +
                "   Private Sub buttonRun_Click(sender As Object, e As EventArgs) Handles buttonRun.Click\r\n" +
                "      Cursor = Cursors.WaitCursor\r\n" +
                "      Dim done As Boolean = RunProgram(textBoxInput.Text, textBoxOutput.Text, False)\r\n" +
                "      Cursor = Cursors.Default\r\n" +
                "      If done Then\r\n" +
                "         MessageBox.Show(\"Conversion done.\", \"TestPrinter\")\r\n" +
                "      End If\r\n   End Sub\r\n\r\n" +
                "End Class\r\n";
        }

        /// <summary>
        /// Takes the same defaultExt and filter as the C# designer and places them the same way, as
        /// text inside quoted literals.
        /// </summary>
        public string GetVbFormDesigner(string defaultExt, string filter)
        {
            // No event wiring appears here because the WithEvents fields at the end pair with the
            // Handles clauses in GetVbForm; removing WithEvents would leave the buttons
            // unconnected.
            return "<Global.Microsoft.VisualBasic.CompilerServices.DesignerGenerated()> _\r\n" +
                "Partial Class FormRun\r\n   Inherits System.Windows.Forms.Form\r\n\r\n" +
                "   Private components As System.ComponentModel.IContainer\r\n\r\n" +
                "   Protected Overrides Sub Dispose(ByVal disposing As Boolean)\r\n" +
                "      If disposing AndAlso components IsNot Nothing Then\r\n" +
                "         components.Dispose()\r\n" +
                "      End If\r\n" +
                "      MyBase.Dispose(disposing)\r\n   End Sub\r\n\r\n" +
                "   Public Sub New()\r\n      InitializeComponent()\r\n   End Sub\r\n\r\n" +
                "   Private Sub InitializeComponent()\r\n" +
                "      Me.labelInput = New System.Windows.Forms.Label()\r\n" +
                "      Me.textBoxInput = New System.Windows.Forms.TextBox()\r\n" +
                "      Me.buttonInput = New System.Windows.Forms.Button()\r\n" +
                "      Me.labelOutput = New System.Windows.Forms.Label()\r\n" +
                "      Me.textBoxOutput = New System.Windows.Forms.TextBox()\r\n" +
                "      Me.buttonOutput = New System.Windows.Forms.Button()\r\n" +
                "      Me.buttonRun = New System.Windows.Forms.Button()\r\n" +
                "      Me.openFileDialog1 = New System.Windows.Forms.OpenFileDialog()\r\n" +
                "      Me.saveFileDialog1 = New System.Windows.Forms.SaveFileDialog()\r\n" +
                "      Me.SuspendLayout()\r\n" +
                "      Me.labelInput.AutoSize = True\r\n" +
                "      Me.labelInput.Location = New System.Drawing.Point(12, 15)\r\n" +
                "      Me.labelInput.Text = \"Input file:\"\r\n" +
                "      Me.textBoxInput.Location = New System.Drawing.Point(90, 12)\r\n" +
                "      Me.textBoxInput.Size = New System.Drawing.Size(300, 20)\r\n" +
                "      Me.buttonInput.Location = New System.Drawing.Point(396, 10)\r\n" +
                "      Me.buttonInput.Size = New System.Drawing.Size(30, 23)\r\n" +
                "      Me.buttonInput.Text = \"...\"\r\n" +
                "      Me.labelOutput.AutoSize = True\r\n" +
                "      Me.labelOutput.Location = New System.Drawing.Point(12, 44)\r\n" +
                "      Me.labelOutput.Text = \"Output file:\"\r\n" +
                "      Me.textBoxOutput.Location = New System.Drawing.Point(90, 41)\r\n" +
                "      Me.textBoxOutput.Size = New System.Drawing.Size(300, 20)\r\n" +
                "      Me.buttonOutput.Location = New System.Drawing.Point(396, 39)\r\n" +
                "      Me.buttonOutput.Size = New System.Drawing.Size(30, 23)\r\n" +
                "      Me.buttonOutput.Text = \"...\"\r\n" +
                "      Me.buttonRun.Location = New System.Drawing.Point(351, 72)\r\n" +
                "      Me.buttonRun.Size = New System.Drawing.Size(75, 23)\r\n" +
                "      Me.buttonRun.Text = \"Run\"\r\n" +
                "      Me.openFileDialog1.DefaultExt = \"" + defaultExt + "\"\r\n" +
                "      Me.openFileDialog1.Filter = \"" + filter + "\"\r\n" +
                "      Me.saveFileDialog1.DefaultExt = \"pdf\"\r\n" +
                "      Me.saveFileDialog1.Filter = \"PDF Files|*.pdf\"\r\n" +
                "      Me.ClientSize = New System.Drawing.Size(438, 107)\r\n" +
                "      Me.Controls.Add(Me.labelInput)\r\n" +
                "      Me.Controls.Add(Me.textBoxInput)\r\n" +
                "      Me.Controls.Add(Me.buttonInput)\r\n" +
                "      Me.Controls.Add(Me.labelOutput)\r\n" +
                "      Me.Controls.Add(Me.textBoxOutput)\r\n" +
                "      Me.Controls.Add(Me.buttonOutput)\r\n" +
                "      Me.Controls.Add(Me.buttonRun)\r\n" +
                "      Me.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog\r\n" +
                "      Me.MaximizeBox = False\r\n" +
                "      Me.Text = \"TestPrinter\"\r\n" +
                "      Me.ResumeLayout(False)\r\n" +
                "      Me.PerformLayout()\r\n   End Sub\r\n\r\n" +
                "   Friend WithEvents labelInput As System.Windows.Forms.Label\r\n" +
                "   Friend WithEvents textBoxInput As System.Windows.Forms.TextBox\r\n" +
                "   Friend WithEvents buttonInput As System.Windows.Forms.Button\r\n" +
                "   Friend WithEvents labelOutput As System.Windows.Forms.Label\r\n" +
                "   Friend WithEvents textBoxOutput As System.Windows.Forms.TextBox\r\n" +
                "   Friend WithEvents buttonOutput As System.Windows.Forms.Button\r\n" +
                "   Friend WithEvents buttonRun As System.Windows.Forms.Button\r\n" +
                "   Friend WithEvents openFileDialog1 As System.Windows.Forms.OpenFileDialog\r\n" +
                "   Friend WithEvents saveFileDialog1 As System.Windows.Forms.SaveFileDialog\r\n" +
                "End Class\r\n";
        }

        /// <summary>
        /// Same template as the C# solution, with the VB project type and the .vbproj file name.
        /// </summary>
        public string GetVbSln()
        {
            return GetSln("F184B08F-C81C-45F6-A57F-5ABD9991F28F", "TestPrinter.vbproj");
        }

        public string GetVbProj()
        {
            // The startup object names a TestPrinter type inside the TestPrinter root namespace,
            // which the main VB program must provide. MyType Empty keeps VB's My namespace helpers
            // out of the build.
            return GetProj("    <StartupObject>TestPrinter.TestPrinter</StartupObject>\r\n    <MyType>Empty</MyType>\r\n");
        }

        /// <summary>
        /// Compiles the sample against the SDK's Java library in the install folder.
        /// </summary>
        public string GetJavaBuildBat()
        {
            // The jar path is quoted because the install folder can contain spaces, as the default
            // one does; "@" stops the console from echoing the command.
            return "@javac -cp \"" + GetInstallDir() + "\\easyPDFPrinter.jar\" TestPrinter.java\r\n";
        }

        /// <summary>
        /// Passes its first two arguments to the sample as input and output file names.
        /// </summary>
        public string GetJavaRunBat()
        {
            // ";." adds the current folder to the Windows classpath so the TestPrinter class
            // compiled by the build batch file is found beside the jar.
            return "@java -cp \"" + GetInstallDir() + "\\easyPDFPrinter.jar;.\" TestPrinter %1 %2\r\n";
        }

        /// <summary>
        /// One fixed project GUID appears in the Project line and in all four configuration lines;
        /// changing it in one place leaves the project without a build configuration.
        /// </summary>
        private string GetSln(string languageGuid, string projectFile)
        {
            // The text begins with an empty line before the format header, then declares Debug and
            // Release for Any CPU, each mapped to build the single project.
            return "\r\nMicrosoft Visual Studio Solution File, Format Version 12.00\r\n" +
                "Project(\"{" + languageGuid + "}\") = \"TestPrinter\", \"" + projectFile + "\", \"{6D1B7C1E-4F0B-4E55-9D3A-2B6F3C0A9E11}\"\r\n" +
                "EndProject\r\n" +
                "Global\r\n" +
                "\tGlobalSection(SolutionConfigurationPlatforms) = preSolution\r\n" +
                "\t\tDebug|Any CPU = Debug|Any CPU\r\n\t\tRelease|Any CPU = Release|Any CPU\r\n" +
                "\tEndGlobalSection\r\n" +
                "\tGlobalSection(ProjectConfigurationPlatforms) = postSolution\r\n" +
                "\t\t{6D1B7C1E-4F0B-4E55-9D3A-2B6F3C0A9E11}.Debug|Any CPU.ActiveCfg = Debug|Any CPU\r\n" +
                "\t\t{6D1B7C1E-4F0B-4E55-9D3A-2B6F3C0A9E11}.Debug|Any CPU.Build.0 = Debug|Any CPU\r\n" +
                "\t\t{6D1B7C1E-4F0B-4E55-9D3A-2B6F3C0A9E11}.Release|Any CPU.ActiveCfg = Release|Any CPU\r\n" +
                "\t\t{6D1B7C1E-4F0B-4E55-9D3A-2B6F3C0A9E11}.Release|Any CPU.Build.0 = Release|Any CPU\r\n" +
                "\tEndGlobalSection\r\n" +
                "EndGlobal\r\n";
        }

        /// <summary>
        /// An SDK-style .NET Framework 4.8 Windows application that builds every source file of
        /// the saved folder against the SDK's installed assembly.
        /// </summary>
        private string GetProj(string languageProperties)
        {
            // languageProperties is inserted inside the PropertyGroup and must carry its own
            // indentation and CRLF endings, as the VB string does. The HintPath points at the
            // installed assembly, so the project builds only where that assembly is found under
            // GetInstallDir.
            return "<Project Sdk=\"Microsoft.NET.Sdk\">\r\n" +
                "  <PropertyGroup>\r\n" +
                "    <OutputType>WinExe</OutputType>\r\n" +
                "    <TargetFramework>net48</TargetFramework>\r\n" +
                "    <RootNamespace>TestPrinter</RootNamespace>\r\n" +
                "    <AssemblyName>TestPrinter</AssemblyName>\r\n" +
                "    <GenerateAssemblyInfo>false</GenerateAssemblyInfo>\r\n" +
                languageProperties +
                "  </PropertyGroup>\r\n" +
                "  <ItemGroup>\r\n" +
                "    <Reference Include=\"System.Drawing\" />\r\n" +
                "    <Reference Include=\"System.Windows.Forms\" />\r\n" +
                "    <Reference Include=\"TORMENEX.easyPDF.Printer\">\r\n" +
                "      <HintPath>" + GetInstallDir() + "\\TORMENEX.easyPDF.Printer.dll</HintPath>\r\n" +
                "    </Reference>\r\n" +
                "  </ItemGroup>\r\n" +
                "</Project>\r\n";
        }
    }
}
