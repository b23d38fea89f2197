using PrinterExplorer;
using Tests.Support;
using Xunit;

namespace Tests.PrinterExplorerApp
{
    /// <summary>
    /// 016's work outside WPF, through the classes that MainWindow and its pages call: the code
    /// its generators write (View Code, Build Exe, Save Project) and the project file that
    /// ProjectGenerator saves beside it.
    /// </summary>
    public class PrinterExplorerTests
    {
        [Fact]
        public void VbNetCodeDeclaresAnIntAsInteger()
        {
            // The custom paper size as the printer settings page writes it.
            VBNetGenerator code = new VBNetGenerator();
            code.DeclareAndAssign("int", "size");
            code.Call("printerSettings", "GetPaperSize");
            code.ArgString("TORMENEXPaper");
            code.End();
            Assert.Equal("Dim size As Integer = printerSettings.GetPaperSize(\"TORMENEXPaper\")\n", code.ToString());
        }

        [Fact]
        public void SavedProjectsReferenceThePrinterLibraryInTheInstallFolder()
        {
            EngineSetup.EnsureStarted();
            ProjectGenerator generator = new ProjectGenerator();
            ProjectFile.AssertReferencesLibrary(ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.Printer", generator.GetCsProj(), generator.GetVbProj());
        }
    }
}
