using System.IO;
using System.Xml.Linq;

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
    }
}
