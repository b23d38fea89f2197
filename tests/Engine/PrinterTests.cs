/*
 * Runs Printer jobs and checks both the callbacks and the PDF files they produce. The first test
 * hooks every PrintJobMonitor stage, renames the output during OnPrinterInit and sets metadata, a
 * watermark and a signing ID. It then reads the renamed file with PDFsharp and as raw text. The
 * other tests cover cancelling from a page callback, error codes for a missing input and a licence
 * key, watching another printer's job through PrinterMonitor, and printing through
 * PrinterImpersonator. The constructor makes sure the engine is started and creates a fresh temp
 * folder per test, which is never deleted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TORMENEX.easyPDF.Printer;
using Tests.Support;
using Xunit;

namespace Tests.Engine
{
    /// <summary>The Printer library's jobs through its real client and the stand-in engine.</summary>
    public class PrinterTests
    {
        private readonly string dir;

        public PrinterTests()
        {
            EngineSetup.EnsureStarted();
            dir = Path.Combine(Path.GetTempPath(), "printer-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// Writes a two-page blank PDF named in.pdf; every call in one test reuses that path.
        /// </summary>
        private string TwoPagePdf()
        {
            string file = Path.Combine(dir, "in.pdf");
            PdfDocument doc = new PdfDocument();
            doc.AddPage();
            doc.AddPage();
            doc.Save(file);
            return file;
        }

        private static Printer NewPrinter()
        {
            // Every Printer made here gets a launch timeout of 5000.
            return new Printer { LaunchTimeout = 5000 };
        }

        [Fact]
        public void PrintOut_SendsEveryStageToPrintJobMonitor_AndWritesPdfNamingInputAndSettings()
        {
            string input = TwoPagePdf();
            string asked = Path.Combine(dir, "asked.pdf");
            string renamed = Path.Combine(dir, "renamed.pdf");
            string idFile = Path.Combine(dir, "id.pfx");
            List<string> stages = new List<string>();
            using (Printer printer = NewPrinter())
            {
                PrintJobMonitor monitor = printer.PrintJobMonitor;
                // The init handler records the requested file name, then overwrites
                // info.OutputFileName, so the job writes renamed.pdf instead of asked.pdf.
                monitor.OnPrinterInit += (id, info) => { stages.Add("init " + Path.GetFileName(info.OutputFileName)); info.OutputFileName = renamed; return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION; };
                monitor.OnPrinterStart += id => { stages.Add("start"); return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION; };
                // Page numbers arrive counted from 0, as the expected "page 0" and "page 1" show.
                monitor.OnPageStart += (id, page) => { stages.Add("page " + page); return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION; };
                // The expected list has "end 0": err is 0 for this job, which finished normally.
                monitor.OnPrinterEnd += (id, err) => { stages.Add("end " + err); return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION; };

                PrintJob job = printer.PrintJob;
                PDFSetting pdf = job.PDFSetting;
                pdf.MetaData = true;
                pdf.MetaDataTitle = "Quarterly";
                pdf.MetaDataAuthor = "Ann";
                pdf.set_Watermark(0, true);
                pdf.set_WatermarkText(0, "DRAFT");
                // Writes a digital ID file at idFile, protected by "pw" and built from the name,
                // country and organisation fields, with a 1024-bit key. The last assertion reads
                // its subject back.
                pdf.SignatureCreateDigitalID(idFile, "pw", "Ann", "US", "Org", "Unit", "ann@example.org", prnSigKeyLength.PRN_SIG_KEYLEN_1024);
                Assert.Equal("DRAFT", pdf.get_WatermarkText(0));
                job.PrintOut(input, asked);
            }

            Assert.Equal(new[] { "init asked.pdf", "start", "page 0", "page 1", "end 0" }, stages);
            // asked.pdf must be absent because the init handler redirected the output.
            Assert.False(File.Exists(asked));
            PdfDocument printed = PdfReader.Open(renamed, PdfDocumentOpenMode.Import);
            Assert.Equal(2, printed.PageCount);
            Assert.Equal("Quarterly", printed.Info.Title);
            Assert.Equal("Ann", printed.Info.Author);
            // Decoding the bytes as code page 1252 lets the file's text parts be searched with
            // Contains.
            string raw = Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(renamed));
            Assert.Contains("Printed from: " + input, raw);
            Assert.Contains("WatermarkText[0]: DRAFT", raw);
            // "(DRAFT) Tj" is the PDF text-showing operator applied to the watermark string, so
            // the watermark is drawn in the page content and not only recorded.
            Assert.Contains("(DRAFT) Tj", raw);
            Assert.Contains("CN=Ann", new X509Certificate2(idFile, "pw").Subject);
        }

        [Fact]
        public void Errors_CancelFromPageStart_MissingInput_AndLicenseKey_RaisePrinterExceptionCodes()
        {
            string input = TwoPagePdf();
            using (Printer printer = NewPrinter())
            {
                // Cancelling when page 1 starts stops the job. PrintOut then throws
                // PRN_R_CANCELED, ConversionResult reports a cancelled print, and no output file
                // is left.
                printer.PrintJobMonitor.OnPageStart += (id, page) => page == 1 ? prnMonitorResponse.PRN_MON_CANCEL_CONVERSION : prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;
                PrinterException canceled = Assert.Throws<PrinterException>(() => printer.PrintJob.PrintOut(input, Path.Combine(dir, "out.pdf")));
                Assert.Equal(prnResult.PRN_R_CANCELED, canceled.ErrorCode);
                Assert.Equal(prnConversionResult.PRN_CR_CANCELED_PRINT, printer.PrintJob.ConversionResult);
                Assert.False(File.Exists(Path.Combine(dir, "out.pdf")));

                // The same printer is reused after the cancelled job; a missing input gives
                // PRN_R_OPEN_INFILE.
                PrinterException missing = Assert.Throws<PrinterException>(() => printer.PrintJob.PrintOut(Path.Combine(dir, "none.doc"), Path.Combine(dir, "out.pdf")));
                Assert.Equal(prnResult.PRN_R_OPEN_INFILE, missing.ErrorCode);

                // The licence key setter rejects this key with PRN_R_LICENSE_INVALID.
                PrinterException licence = Assert.Throws<PrinterException>(() => printer.LicenseKey = "ANY-KEY");
                Assert.Equal(prnResult.PRN_R_LICENSE_INVALID, licence.ErrorCode);
            }
        }

        [Fact]
        public void PrinterMonitor_ReportsJobPrintedByAnotherPrinter()
        {
            string input = TwoPagePdf();
            string output = Path.Combine(dir, "other.pdf");
            List<string> seen = new List<string>();
            using (Printer watcher = NewPrinter())
            {
                PrinterMonitor monitor = watcher.PrinterMonitor;
                // job stays -1 until init sees the expected output path, so the page and end
                // handlers ignore events from any other job.
                int job = -1;
                monitor.OnPrinterInit += (id, info) => { if (info.OutputFileName == output) { job = id; seen.Add("init"); } return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION; };
                monitor.OnPageStart += (id, page) => { if (id == job) seen.Add("page " + page); return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION; };
                monitor.OnPrinterEnd += (id, err) => { if (id == job) seen.Add("end " + err); return prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION; };

                // A second Printer, launched through the loader, does the printing; the watcher's
                // PrinterMonitor must still report that job.
                using (Printer other = new PrinterLoader(true).LaunchPrinter(5000))
                {
                    other.PrintJob.PrintOut(input, output);
                }
            }
            // Checked after both printers are disposed, so every event of the job has been
            // handled.
            Assert.Equal(new[] { "init", "page 0", "page 1", "end 0" }, seen);
            Assert.True(File.Exists(output));
        }

        [Fact]
        public void PrinterImpersonator_LaunchesHelperAsUser_AndPrints()
        {
            string input = Path.Combine(dir, "note.txt");
            File.WriteAllText(input, "note");
            string output = Path.Combine(dir, "note.pdf");
            // The helper runs in its own process: its ready event can't reach this one, so
            // DirectLaunch sets it when the helper's pipe appears.
            DirectLaunch.Prepare();
            // Launches the helper under the given user name and password with a 20000 timeout; the
            // input is a text file, not a PDF.
            using (Printer printer = new PrinterImpersonator("user", "secret").LaunchPrinter(20000))
            {
                printer.PrintJob.PrintOut(input, output);
            }
            Assert.Contains("Printed from: " + input, Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(output)));
        }
    }
}
