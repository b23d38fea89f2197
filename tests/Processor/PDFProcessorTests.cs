/*
 * Tests PDFProcessor both through a directly launched helper and through ForceUseLoader. A handle
 * edits pages, document info, bookmarks and a watermark, and the written file is checked with
 * PDFsharp. Other tests cover encryption detection, an encrypt-then-decrypt round trip, and the
 * error codes for a missing input, a bad page range, a missing attachment and a licence key.
 * NewFolder and MakePdf are internal so the form tests can reuse them, and each output is checked
 * only after Close, CloseEncrypt or CloseDecrypt.
 */
using System;
using System.IO;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TORMENEX.easyPDF.PDFProcessor;
using Tests.Support;
using Xunit;

namespace Tests.Processor
{
    /// <summary>TORMENEX.easyPDF.PDFProcessor through the stand-in engine's processor helper.</summary>
    public class PDFProcessorTests
    {
        /// <summary>
        /// Each call makes a new empty temp folder; none are deleted afterwards.
        /// </summary>
        internal static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "processor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Writes blank pages, with an optional title. A given password is set as both user and
        /// owner password, so PDFsharp encrypts the file on save.
        /// </summary>
        internal static string MakePdf(string dir, string name, int pages, string title = null, string userPassword = null)
        {
            PdfDocument doc = new PdfDocument();
            for (int i = 0; i < pages; i++) doc.AddPage();
            if (title != null) doc.Info.Title = title;
            if (userPassword != null)
            {
                doc.SecuritySettings.UserPassword = userPassword;
                doc.SecuritySettings.OwnerPassword = userPassword;
            }
            string path = Path.Combine(dir, name);
            doc.Save(path);
            return path;
        }

        /// <summary>Through the loader hosted in the test process (no launch wait).</summary>
        static PDFProcessor ViaLoader()
        {
            EngineSetup.EnsureStarted();
            // Makes sure the engine is running, then forces the loader path with a timeout of
            // 10000.
            return new PDFProcessor { ForceUseLoader = true, LaunchTimeout = 10000 };
        }

        [Fact]
        public void OpenFile_HandleCalls_Close_WritesTheChangedPdf()
        {
            // Prepare must come before the processor launches its helper.
            DirectLaunch.Prepare();
            string dir = NewFolder();
            string input = MakePdf(dir, "in.pdf", 3);
            string output = Path.Combine(dir, "out.pdf");

            // 018's way: the helper bepproc.exe started directly (DirectLaunch sets its ready event,
            // as named events don't cross processes here).
            PDFProcessor processor = new PDFProcessor { LaunchTimeout = 20000 };
            // The third argument is the open password, empty for an unencrypted input.
            using (PDFProcessorHandle handle = processor.OpenFile(input, output, ""))
            {
                Assert.Equal(3, handle.GetPageCount());
                // Pages count from 0, so the range 1 to 2 turns the second and third pages, as the
                // expected 0, 90, 90 shows.
                handle.RotatePages(1, 2, prcPageRotation.PRC_ROT_90_DEG);
                handle.SetDocumentInfo("T", "A", "S", "K", "C");
                // The assertions below expect "Section" nested under "Chapter".
                handle.AppendBookmark("Chapter", 0, 2, prcZoomType.PRC_ZOOMTYPE_FIT_PAGE, true);
                handle.AppendBookmark("Section", 1, 1, prcZoomType.PRC_ZOOMTYPE_FIT_WIDTH, false);
                handle.AddWatermark(prcWmarkHPosition.PRC_WMARK_HPOS_CENTER, prcWmarkVPosition.PRC_WMARK_VPOS_CENTER,
                    prcWmarkZOrder.PRC_WMARK_ZORDER_TOP, prcWmarkAlignment.PRC_WMARK_ALIGN_CENTER, 0.0, 0.0, true,
                    "Arial", 36.0, prcFontEmbedding.PRC_FONT_EMBED_SUBSET, 45.0, 0xFF0000, 50.0, false, "DRAFT");
                // Close writes the output file before the using block disposes the handle.
                handle.Close();
            }

            PdfDocument result = PdfReader.Open(output, PdfDocumentOpenMode.Import);
            Assert.Equal(new[] { 0, 90, 90 }, new[] { result.Pages[0].Rotate, result.Pages[1].Rotate, result.Pages[2].Rotate });
            Assert.Equal(new[] { "T", "A", "S", "K", "C" }, new[] { result.Info.Title, result.Info.Author, result.Info.Subject, result.Info.Keywords, result.Info.Creator });
            Assert.Equal("Chapter", result.Outlines[0].Title);
            Assert.Equal("Section", result.Outlines[0].Outlines[0].Title);
            // The watermark's text, on the first page only.
            Assert.NotNull(result.Pages[0].Resources.Elements.GetDictionary("/Font"));
            Assert.Null(result.Pages[1].Resources.Elements.GetDictionary("/Font"));
        }

        [Fact]
        public void IsEncrypted_TellsEncryptedFromPlain()
        {
            string dir = NewFolder();
            PDFProcessor processor = ViaLoader();
            // The named argument skips the title; this file is encrypted with "secret".
            Assert.True(processor.IsEncrypted(MakePdf(dir, "enc.pdf", 1, userPassword: "secret")));
            Assert.False(processor.IsEncrypted(MakePdf(dir, "plain.pdf", 1)));
        }

        [Fact]
        public void CloseEncrypt_OutputOpensOnlyWithItsPassword()
        {
            string dir = NewFolder();
            string input = MakePdf(dir, "in.pdf", 2, "Plain");
            string encrypted = Path.Combine(dir, "enc.pdf");
            PDFProcessor processor = ViaLoader();
            // CloseEncrypt closes the handle and writes the output with user password "open",
            // owner password "owner" and 128-bit encryption, allowing full printing and nothing
            // else.
            using (PDFProcessorHandle handle = processor.OpenFile(input, encrypted, ""))
                handle.CloseEncrypt("open", "owner", prcSecEncryption.PRC_SEC_ENCRYPT_128BITS, prcSecAnnotationPerm.PRC_SEC_ANNOT_PERM_NONE,
                    prcSecExtractionPerm.PRC_SEC_EXTR_PERM_NONE, prcSecModificationPerm.PRC_SEC_MODIFY_PERM_NONE, prcSecPrintingPerm.PRC_SEC_PRINT_PERM_FULL);

            Assert.True(processor.IsEncrypted(encrypted));
            // A wrong password already fails at OpenFile, with INVALID_PASSWORD.
            PDFProcessorException wrong = Assert.Throws<PDFProcessorException>(() => processor.OpenFile(encrypted, Path.Combine(dir, "x.pdf"), "wrong"));
            Assert.Equal(prcResult.PRC_R_INVALID_PASSWORD, wrong.ErrorCode);

            string decrypted = Path.Combine(dir, "dec.pdf");
            // The owner password opens the file. CloseDecrypt writes a plain copy that keeps the
            // original title.
            using (PDFProcessorHandle handle = processor.OpenFile(encrypted, decrypted, "owner"))
            {
                Assert.Equal(2, handle.GetPageCount());
                handle.CloseDecrypt();
            }
            Assert.False(processor.IsEncrypted(decrypted));
            Assert.Equal("Plain", PdfReader.Open(decrypted, PdfDocumentOpenMode.Import).Info.Title);
        }

        [Fact]
        public void Failures_RaiseTheProductCodes()
        {
            string dir = NewFolder();
            string input = MakePdf(dir, "in.pdf", 2);
            PDFProcessor processor = ViaLoader();

            PDFProcessorException e = Assert.Throws<PDFProcessorException>(() => processor.OpenFile(Path.Combine(dir, "missing.pdf"), Path.Combine(dir, "o.pdf"), ""));
            Assert.Equal(prcResult.PRC_R_INFILE_OPEN_FAILED, e.ErrorCode);

            using (PDFProcessorHandle handle = processor.OpenFile(input, Path.Combine(dir, "o.pdf"), ""))
            {
                // For a two-page file, pages 0 and 1, the range 0 to 2 runs past the end, which
                // gives INVALID_PARAM.
                e = Assert.Throws<PDFProcessorException>(() => handle.RotatePages(0, 2, prcPageRotation.PRC_ROT_180_DEG));
                Assert.Equal(prcResult.PRC_R_INVALID_PARAM, e.ErrorCode);
                // A missing attachment raises the same open-failed code as a missing input file.
                e = Assert.Throws<PDFProcessorException>(() => handle.AttachFile(Path.Combine(dir, "missing.txt"), "none"));
                Assert.Equal(prcResult.PRC_R_INFILE_OPEN_FAILED, e.ErrorCode);
            }

            // The licence key setter rejects this key with PRC_R_LICENSE_INVALID.
            e = Assert.Throws<PDFProcessorException>(() => processor.LicenseKey = "ANY-KEY");
            Assert.Equal(prcResult.PRC_R_LICENSE_INVALID, e.ErrorCode);
        }
    }
}
