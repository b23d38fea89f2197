using System;
using System.IO;
using System.Reflection;
using PdfSharp.Pdf.IO;
using PrinterExplorer;
using Tests.Support;
using Xunit;

namespace Tests.PrinterExplorerApp
{
    /// <summary>
    /// 016's Build Exe and Save Project jobs outside WPF, through its PrinterProgram as MainWindow
    /// joins it for the Automatic conversion (the PrintJob): the built program prints a file to
    /// PDF through the stand-in engine.
    /// </summary>
    public class PrinterExplorerTests
    {
        /// <summary>
        /// The PrintJob conversion, not OEM (no key). The ticked pages' code is the pages' own
        /// (WPF); here it declares an int, as the printer settings page does for a custom paper.
        /// </summary>
        private static PrinterProgram NewProgram()
        {
            return new PrinterProgram("PrintJob", "", code =>
                {
                    code.DeclareAndAssign("int", "size");
                    code.MemberProperty("inputFileName", "Length");
                    code.End();
                },
                "doc", "All Files|*.*", ProjectGenerator.GetInstallDir(),
                () => Assert.Fail("Internal error"), name => Assert.Fail(name + " already exists"));
        }

        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pe016-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// The built program's RunProgram, as its Run button and command line call it (loaded by
        /// path: each build is its own TestPrinter assembly).
        /// </summary>
        private static bool RunBuilt(string exe, string typeName, string input, string output)
        {
            MethodInfo run = Assembly.LoadFile(exe).GetType(typeName, true).GetMethod("RunProgram");
            return (bool)run.Invoke(null, new object[] { input, output, true });
        }

        private static string Letter(string dir)
        {
            string input = Path.Combine(dir, "letter.txt");
            File.WriteAllText(input, "Dear reader");
            return input;
        }

        [Fact]
        public void BuiltExePrintsAFileThroughTheEngine()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string exe = Path.Combine(dir, "TestPrinter.exe");
            Assert.True(NewProgram().DoBuildExe(exe));

            string output = Path.Combine(dir, "letter.pdf");
            Assert.True(RunBuilt(exe, "TestPrinter.Program", Letter(dir), output));
            Assert.True(PdfReader.Open(output, PdfDocumentOpenMode.Import).PageCount > 0);

            // A missing input fails the job: the catch writes the message and RunProgram gives false.
            Assert.False(RunBuilt(exe, "TestPrinter.Program", Path.Combine(dir, "missing.txt"), output));
        }

        [Fact]
        public void SavedCsharpAndVbProjectsBuildAndPrint()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string input = Letter(dir);
            string cs = Path.Combine(dir, "cs"), vb = Path.Combine(dir, "vb");
            Directory.CreateDirectory(cs);
            Directory.CreateDirectory(vb);
            Assert.True(NewProgram().DoSaveProject("C#", cs));
            Assert.True(NewProgram().DoSaveProject("VB.NET", vb));

            foreach (string[] project in new[] { new[] { cs, "TestPrinter.Program" }, new[] { vb, "TestPrinter.TestPrinter" } })
            {
                string log;
                Assert.True(ChildProcess.Run("dotnet", "build TestPrinter.sln" + ChildProcess.NoBuildServers, project[0], out log) == 0, log);
                string output = Path.Combine(project[0], "letter.pdf");
                Assert.True(RunBuilt(Path.Combine(project[0], "bin", "Debug", "net48", "TestPrinter.exe"), project[1], input, output));
                Assert.True(PdfReader.Open(output, PdfDocumentOpenMode.Import).PageCount > 0);
            }
        }
    }
}
