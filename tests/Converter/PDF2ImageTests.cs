/*
 * Drives PDFConverter's PDF2Image through the converter helper prepared by DirectLaunch, using US
 * Letter PDFs built with PdfSharp in a temp folder of their own. xUnit builds a new instance for
 * each test, so each test gets a fresh folder, which Dispose removes. The converter is reached
 * either by constructing PDFConverter with a launch timeout or through PDFConverterLoader. The
 * tests check the order of monitor callbacks, the page-numbered output names, image sizes derived
 * from the resolution, and the result codes carried by PDFConverterException.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using PdfSharp.Pdf;
using TORMENEX.easyPDF.PDFConverter;
using Xunit;
using Tests.Support;

namespace Tests.Converter
{
    /// <summary>009's PDFConverter through the stand-in converter helper (bepconv.exe).</summary>
    public class PDF2ImageTests : IDisposable
    {
        private readonly string dir;

        public PDF2ImageTests()
        {
            DirectLaunch.Prepare();
            dir = Path.Combine(Path.GetTempPath(), "pdf2image-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Cleanup errors are swallowed so a leftover file never fails a test that passed.
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>A PDF of the given number of US Letter pages (612 x 792 points).</summary>
        private string MakePdf(int pages)
        {
            // Each test calls MakePdf once, so the fixed name never collides.
            string path = Path.Combine(dir, "in.pdf");
            using (PdfDocument doc = new PdfDocument())
            {
                for (int i = 0; i < pages; i++) doc.AddPage().Size = PdfSharp.PageSize.Letter;
                doc.Save(path);
            }
            return path;
        }

        [Fact]
        public void Pages_2_to_3_give_two_images_of_the_asked_resolution()
        {
            string input = MakePdf(3);
            string output = Path.Combine(dir, "page.png");
            PDFConverter converter = new PDFConverter();
            converter.LaunchTimeout = 20000;
            try
            {
                List<string> events = new List<string>();
                PDFConverterMonitor monitor = converter.PDFConverterMonitor;
                // Each handler records the event and returns CONTINUE, so monitoring never stops
                // the conversion.
                monitor.OnInit += () => { events.Add("init"); return cnvMonitorResponse.CNV_MON_CONTINUE_CONVERSION; };
                monitor.OnPageStart += (page, count, file) => { events.Add("page " + page + "/" + count + " " + Path.GetFileName(file)); return cnvMonitorResponse.CNV_MON_CONTINUE_CONVERSION; };
                monitor.OnEnd += err => { events.Add("end " + err); return cnvMonitorResponse.CNV_MON_CONTINUE_CONVERSION; };

                PDF2Image pdf2image = converter.PDF2Image;
                pdf2image.ImageFormat = cnvImageFormat.CNV_IMAGE_FMT_PNG;
                pdf2image.ImageColor = cnvImageColor.CNV_IMAGE_CLR_24BIT;
                pdf2image.ImageResolution = 150;
                // Page 2 with three digits and the "_" separator gives page_002.png beside the
                // page.png output name.
                pdf2image.MinimumPageNumberDigits = 3;
                // A reply longer than one pipe read brings arrives whole.
                string longSeparator = new string('-', 300000);
                pdf2image.PageNumberSeparator = longSeparator;
                Assert.Equal(longSeparator, pdf2image.PageNumberSeparator);
                // Put back to "_" so the file names asserted below hold.
                pdf2image.PageNumberSeparator = "_";

                pdf2image.Convert(input, output, "", 2, 3);

                // The count in each page event is the document's page count, 3, not the number of
                // pages converted.
                Assert.Equal(new[] { "init", "page 2/3 page_002.png", "page 3/3 page_003.png", "end 0" }, events);
                Assert.False(File.Exists(Path.Combine(dir, "page_001.png")));
                foreach (string name in new[] { "page_002.png", "page_003.png" })
                {
                    using (Image img = Image.FromFile(Path.Combine(dir, name)))
                    {
                        Assert.Equal(1275, img.Width);   // 8.5 in at 150 dpi
                        Assert.Equal(1650, img.Height);  // 11 in
                    }
                }
            }
            finally
            {
                converter.Dispose();
            }
        }

        [Fact]
        public void Loader_path_converts_a_single_page_to_the_named_file()
        {
            string input = MakePdf(2);
            string output = Path.Combine(dir, "one.jpg");
            // The loader path starts the converter with the same timeout through
            // PDFConverterLoader instead of the constructor.
            PDFConverter converter = new PDFConverterLoader(true).LaunchPDFConverter(20000);
            try
            {
                PDF2Image pdf2image = converter.PDF2Image;
                pdf2image.ImageFormat = cnvImageFormat.CNV_IMAGE_FMT_JPEG;
                pdf2image.ImageResolution = 72;
                // The output name has no page suffix because only page 2 of the two-page input is
                // converted.
                pdf2image.Convert(input, output, "", 2, -1);

                using (Image img = Image.FromFile(output))
                {
                    // At 72 dpi one point is one pixel, so a Letter page gives 612 x 792.
                    Assert.Equal(612, img.Width);
                    Assert.Equal(792, img.Height);
                }
            }
            finally
            {
                converter.Dispose();
            }
        }

        [Fact]
        public void Cancel_missing_input_bad_range_and_licence_key_raise_the_product_codes()
        {
            string input = MakePdf(3);
            string output = Path.Combine(dir, "x.bmp");
            PDFConverter converter = new PDFConverterLoader(true).LaunchPDFConverter(20000);
            try
            {
                // Every page-start event asks to cancel, so no page of any conversion is written.
                converter.PDFConverterMonitor.OnPageStart += (page, count, file) => cnvMonitorResponse.CNV_MON_CANCEL_CONVERSION;
                PDF2Image pdf2image = converter.PDF2Image;

                PDFConverterException e = Assert.Throws<PDFConverterException>(() => pdf2image.Convert(input, output, "", 1, -1));
                Assert.Equal(cnvResult.CNV_R_USER_CANCELED, e.ErrorCode);
                // The canceled run leaves no x-named file behind.
                Assert.Empty(Directory.GetFiles(dir, "x*"));

                e = Assert.Throws<PDFConverterException>(() => pdf2image.Convert(Path.Combine(dir, "none.pdf"), output, "", 1, -1));
                Assert.Equal(cnvResult.CNV_R_INFILE_OPEN_FAILED, e.ErrorCode);

                // Pages 3 to 5 of a three-page document make an invalid range.
                e = Assert.Throws<PDFConverterException>(() => pdf2image.Convert(input, output, "", 3, 5));
                Assert.Equal(cnvResult.CNV_R_INVALID_PARAM, e.ErrorCode);

                // Setting a malformed licence key throws at once, before any conversion runs.
                e = Assert.Throws<PDFConverterException>(() => converter.LicenseKey = "ABCD-1234");
                Assert.Equal(cnvResult.CNV_R_LICENSE_INVALID, e.ErrorCode);
            }
            finally
            {
                // In finally, so the converter is disposed even when an assertion fails.
                converter.Dispose();
            }
        }
    }
}
