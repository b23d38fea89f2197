using System.IO;
using System.Xml.Linq;
using Xunit;

namespace Tests.Support
{
    /// <summary>Reads a saved project file as the build would.</summary>
    public static class ProjectFile
    {
        /// <summary>
        /// The file that a project's reference points at, with the backslashes that the
        /// generators write for Windows read as this system's separator.
        /// </summary>
        public static string HintPath(string project, string reference)
        {
            foreach (XElement element in XDocument.Parse(project).Descendants("Reference"))
                if ((string)element.Attribute("Include") == reference)
                    return ((string)element.Element("HintPath")).Replace('\\', Path.DirectorySeparatorChar);
            return null;
        }

        /// <summary>
        /// Each project references the client library of that name in the install folder, and the
        /// library stands there.
        /// </summary>
        public static void AssertReferencesLibrary(string installDir, string reference, params string[] projects)
        {
            string library = Path.Combine(installDir, reference + ".dll");
            Assert.True(File.Exists(library), library);
            foreach (string project in projects)
                Assert.Equal(library, HintPath(project, reference));
        }
    }
}
