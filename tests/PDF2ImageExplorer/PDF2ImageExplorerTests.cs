using PDF2ImageExplorer;
using Tests.Support;
using Xunit;

namespace Tests.PDF2ImageExplorerTests
{
    /// <summary>
    /// 014's work outside WPF: the project file that ProjectGenerator saves beside the code that
    /// MainWindow writes (Save Project).
    /// </summary>
    public class PDF2ImageExplorerTests
    {
        [Fact]
        public void SavedProjectsReferenceTheConverterLibraryInTheInstallFolder()
        {
            ProjectGenerator generator = new ProjectGenerator();
            ProjectFile.AssertReferencesLibrary(ProjectGenerator.GetInstallDir(), "TORMENEX.easyPDF.PDFConverter", generator.GetCsProj(), generator.GetVbProj());
        }
    }
}
