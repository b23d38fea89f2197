using System;
using System.IO;
using System.Reflection;
using PDF2ImageExplorer;
using PdfSharp.Pdf;
using TORMENEX.easyPDF.PDFConverter;
using Tests.Support;
using Xunit;

namespace Tests.PDF2ImageExplorerTests
{
    /// <summary>
    /// 014's Build Exe and Save Project jobs outside WPF, through its ConverterProgram as
    /// MainWindow joins it: the built program converts a PDF through the stand-in converter.
    /// </summary>
    public class PDF2ImageExplorerTests
    {
        /// <summary>Settings as MainWindow reads them from its controls (not OEM: no key).</summary>
        private static PDF2ImageSettings Jpeg()
        {
            return new PDF2ImageSettings
            {
                LicenseKey = "",
                ImageFormat = cnvImageFormat.CNV_IMAGE_FMT_JPEG,
                ImageColor = cnvImageColor.CNV_IMAGE_CLR_24BIT,
                ImageQuality = 85,
                TiffCompression = cnvTiffCompression.CNV_TIFF_COMPRESSION_NONE,
                ResolutionX = 72,
                ResolutionY = 72,
                MinimumPageNumberDigits = 3,
                PageNumberSeparator = "_",
                PageConversionTimeout = 300000,
                FileConversionTimeout = 600000,
            };
        }

        private static ConverterProgram NewProgram(PDF2ImageSettings settings, string ext, string filter)
        {
            return new ConverterProgram(settings, ext, filter, ProjectGenerator.GetInstallDir(), name => Assert.Fail(name + " already exists"));
        }

        private static string NewDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "pdf2image-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        private static string MakePdf(string dir, int pages)
        {
            string path = Path.Combine(dir, "input.pdf");
            using (PdfDocument doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++) doc.AddPage();
                doc.Save(path);
            }
            return path;
        }

        [Fact]
        public void BuiltExeConvertsEveryPage()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string input = MakePdf(dir, 2);
            string exe = Path.Combine(dir, "TestPDF2Image.exe");
            Assert.True(NewProgram(Jpeg(), "jpg", "JPEG Files|*.jpg;*.jpeg").DoBuildExe(exe));

            // The exe's RunProgram, as its Run button and Main call it (loaded by path: each
            // build is its own TestPDF2Image assembly).
            PDFConverter converter = new PDFConverter();
            converter.LaunchTimeout = 15000;
            try
            {
                Type program = Assembly.LoadFile(exe).GetType("TestPDF2Image.Program", true);
                program.GetMethod("RunProgram").Invoke(null, new object[] { converter, input, Path.Combine(dir, "out.jpg") });
            }
            finally
            {
                converter.Dispose();
            }
            Assert.True(File.Exists(Path.Combine(dir, "out_001.jpg")));
            Assert.True(File.Exists(Path.Combine(dir, "out_002.jpg")));
        }

        [Fact]
        public void SavedCsharpAndVbProjectsBuildAndConvert()
        {
            EngineSetup.EnsureStarted();
            string dir = NewDir();
            string input = MakePdf(dir, 2);

            // C#: a multi-page TIFF, LZW, 200 x 100; VB.NET: JPEG pages.
            PDF2ImageSettings tiff = Jpeg();
            tiff.ImageFormat = cnvImageFormat.CNV_IMAGE_FMT_TIFF;
            tiff.TiffCompression = cnvTiffCompression.CNV_TIFF_COMPRESSION_LZW;
            tiff.ResolutionX = 200;
            tiff.ResolutionY = 100;
            tiff.MultiPage = true;
            string cs = Path.Combine(dir, "cs"), vb = Path.Combine(dir, "vb");
            Directory.CreateDirectory(cs);
            Directory.CreateDirectory(vb);
            Assert.True(NewProgram(tiff, "tif", "TIFF Files|*.tif;*.tiff").DoSaveProject("C#", cs));
            Assert.True(NewProgram(Jpeg(), "jpg", "JPEG Files|*.jpg;*.jpeg").DoSaveProject("VB.NET", vb));

            foreach (string[] project in new[] { new[] { cs, "out.tif", "out.tif" }, new[] { vb, "out.jpg", "out_002.jpg" } })
            {
                string log;
                Assert.True(ChildProcess.Run("dotnet", "build TestPDF2Image.sln" + ChildProcess.NoBuildServers, project[0], out log) == 0, log);
                // The built program, given input and output, converts through the stand-in.
                string exe = Path.Combine(project[0], "bin", "Debug", "net48", "TestPDF2Image.exe");
                Assert.True(ChildProcess.Run("mono", "\"" + exe + "\" \"" + input + "\" \"" + Path.Combine(project[0], project[1]) + "\"", Environment.CurrentDirectory, out log) == 0, log);
                Assert.True(File.Exists(Path.Combine(project[0], project[2])), log);
            }
        }
    }
}
