using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using TORMENEX.easyPDF.Printer;
using Tests.Support;
using static Tests.Support.FormUser;
using Xunit;

namespace Tests.WinForms
{
    /// <summary>
    /// 007 EasyPDFPrinterTest and 017 PrinterMonitorTest: their jobs on the real forms under Xvfb,
    /// with the stand-in engine; file dialogs are answered and message boxes read and closed as a
    /// user would. Mono's WinForms (its file dialogs above all) is not safe on two UI threads at
    /// once, so the form tests share one collection and run one after another.
    /// </summary>
    [Collection("WinForms")]
    public class PrinterFormsTests : IDisposable
    {
        /// <summary>
        /// One folder per test: xUnit makes a new instance for each test, so the constructor and
        /// Dispose bracket each one.
        /// </summary>
        private readonly string dir;

        public PrinterFormsTests()
        {
            // The engine must be up before any form creates a printer client.
            EngineSetup.EnsureStarted();
            dir = Path.Combine(Path.GetTempPath(), "printerforms-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Errors are swallowed, so cleanup never fails a test that has passed.
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        private static void Call(object o, string method, params object[] args)
        {
            // Looks up a non-public instance method by name alone, so an overloaded name would be
            // ambiguous; exceptions from the method arrive wrapped in TargetInvocationException.
            o.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(o, args);
        }

        /// <summary>Runs body on an STA thread, as the programs' Main does.</summary>
        private static void OnSta(Action body)
        {
            Exception error = null;
            // An exception in body is kept and rethrown on the test thread, wrapped. A thread
            // still running after 60 s fails the test and, being a background thread, does not
            // keep the process alive.
            Thread t = new Thread(() => { try { body(); } catch (Exception e) { error = e; } });
            t.SetApartmentState(ApartmentState.STA);
            t.IsBackground = true;
            t.Start();
            Assert.True(t.Join(60000), "the form did not finish");
            if (error != null) throw new Exception("on the form's thread", error);
        }

        private static string Raw(string pdf)
        {
            return Encoding.GetEncoding(1252).GetString(File.ReadAllBytes(pdf));
        }

        [Fact]
        public void EasyPDFPrinterTest_PrintToPdf_makes_a_digital_ID_and_passes_its_signature_watermark_and_metadata_settings_to_the_printer()
        {
            string input = Path.Combine(dir, "report.txt");
            File.WriteAllText(input, "quarterly report");
            string output = Path.Combine(dir, "report.pdf"), again = Path.Combine(dir, "again.pdf");
            string pfx = Path.Combine(Path.GetTempPath(), "digital_sig.pfx");
            File.Delete(pfx);   // the program makes it again on its next use
            List<string> status = new List<string>(), messages = null;
            byte[] id = null;

            OnSta(() =>
            {
                using (global::EasyPDFPrinterTest.EasyPDFTest form = new global::EasyPDFPrinterTest.EasyPDFTest())
                using (FormUser user = new FormUser())
                {
                    // Message boxes from Convert are modal and run their own message loop on this
                    // thread. That loop lets FormUser's WinForms timer fire and close them while
                    // Call is still inside Convert.
                    form.Show();
                    Label label = (Label)Field(form, "label_Status");
                    // The leading counter is replaced by '# : ' so the check doesn't depend on its
                    // value; only the first four statuses are compared.
                    label.TextChanged += (s, e) => status.Add(Regex.Replace(label.Text, @"^\d+ : ", "# : "));
                    Call(form, "Convert", input, output);
                    // Read between the two runs; the later comparison shows that the second
                    // Convert reused the file rather than making it again.
                    id = File.ReadAllBytes(pfx);
                    Call(form, "Convert", input, again);
                    messages = user.Messages;
                }
            });

            Assert.Equal(new[] { "Conversion Success!", "Conversion Success!" }, messages);
            Assert.Equal(new[] { "# : Pinter initialized", "# : Printing started", "# : Processing page 1", "# : Printing finished (0)" }, status.Take(4));
            Assert.Equal(id, File.ReadAllBytes(pfx));   // made on first use only
            Assert.Contains("CN=Your Name", new X509Certificate2(pfx, "password").Subject);
            PdfDocument printed = PdfReader.Open(output, PdfDocumentOpenMode.Import);
            Assert.Equal("easyPDF SDK", printed.Info.Title);
            Assert.Equal("Your Name", printed.Info.Author);
            Assert.Equal("TORMENEX", printed.Info.Creator);
            string raw = Raw(output);
            Assert.Contains("Printed from: " + input, raw);
            // The stand-in signs nothing: it lists the signature settings it was given.
            Assert.Contains("Signature: true", raw);
            Assert.Contains("SignatureDigitalIDFileName: " + pfx, raw);
            Assert.Contains("WatermarkColor[0]: 16711680", raw);   // Color.Blue as OLE 0x00BBGGRR
            Assert.Contains("(EasyPDF) Tj", raw);
        }

        [Fact]
        public void EasyPDFPrinterTest_HtmlToPdf_prints_the_page()
        {
            string input = Path.Combine(dir, "page.html"), output = Path.Combine(dir, "page.pdf");
            File.WriteAllText(input, "<html><body>Hello</body></html>");
            List<string> messages = null;

            OnSta(() =>
            {
                using (global::EasyPDFPrinterTest.EasyPDFTest form = new global::EasyPDFPrinterTest.EasyPDFTest())
                using (FormUser user = new FormUser())
                {
                    form.Show();
                    Call(form, "ConvertHtmlToPdf", input, output);
                    messages = user.Messages;
                }
            });

            Assert.Equal(new[] { "Conversion Success!" }, messages);
            Assert.Contains("Printed from: " + input, Raw(output));
        }

        [Fact]
        public void EasyPDFPrinterTest_PrintToPdf_with_an_input_gone_before_printing_shows_the_library_error_and_enables_the_buttons()
        {
            string input = Path.Combine(dir, "gone.txt");
            File.WriteAllText(input, "x");
            List<string> messages = null;
            bool[] enabled = null;

            OnSta(() =>
            {
                using (global::EasyPDFPrinterTest.EasyPDFTest form = new global::EasyPDFPrinterTest.EasyPDFTest())
                using (FormUser user = new FormUser(() => input, () => { File.Delete(input); return ""; }))
                {
                    // The first file dialog is given the input. The second deletes the input and
                    // keeps the suggested name, so the file is gone when printing starts.
                    form.Show();
                    ((Button)Field(form, "Printer")).PerformClick();
                    messages = user.Messages;
                    // Read after the click returns, which is after the error box has been closed.
                    enabled = new[] { ((Button)Field(form, "Printer")).Enabled, ((Button)Field(form, "HtmlToPdfButton")).Enabled };
                }
            });

            Assert.Equal(new[] { "Unable to open input file" }, messages);
            Assert.Equal(new[] { true, true }, enabled);
            // No output named after the input may have been written.
            Assert.False(File.Exists(Path.Combine(dir, "gone.pdf")));
        }

        [Fact]
        public void PrinterMonitorTest_shows_a_job_another_client_prints_sends_its_dialog_flags_and_ends_its_monitor_on_close()
        {
            string input = Path.Combine(dir, "letter.txt"), output = Path.Combine(dir, "letter.pdf");
            File.WriteAllText(input, "dear reader");
            global::PrinterMonitorTest.Form1 form = null;
            ManualResetEvent shown = new ManualResetEvent(false);
            // The form runs under Application.Run on its own STA thread. This leaves the test
            // thread free to print, and it can later reach the form through Invoke, which needs
            // that loop running.
            Thread ui = new Thread(() =>
            {
                form = new global::PrinterMonitorTest.Form1();
                form.Shown += (s, e) => shown.Set();
                Application.Run(form);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.IsBackground = true;
            ui.Start();
            Assert.True(shown.WaitOne(30000), "the monitor form did not open");
            // Taken now, through two private fields, so the end of the monitor thread can be
            // checked after the form closes.
            Thread monitorThread = (Thread)Field(Field(form, "printerMonitor"), "monitorThread");

            bool[] flags;
            // A second client in the test thread prints; the monitor form only watches, so its
            // labels show a job it did not start.
            using (Printer other = new Printer { LaunchTimeout = 5000 })
            {
                PrintJob job = other.PrintJob;
                job.PrintOut(input, output);
                flags = new[] { job.PDFSetting.UiAlerts, job.PDFSetting.UiFileDialog, job.PDFSetting.UiPropertiesDialog };
            }
            // The labels belong to the UI thread, so they are read through Invoke.
            string[] labels = (string[])form.Invoke(new Func<string[]>(() =>
                new[] { ((Label)Field(form, "label_status")).Text, ((Label)Field(form, "label_fname")).Text }));
            // Closing the form ends Application.Run, which lets the UI thread finish.
            form.Invoke(new Action(form.Close));

            Assert.Matches(@"^\d+ : Printing finished \(0\)$", labels[0]);
            Assert.Equal(output, labels[1]);
            Assert.Equal(new[] { true, true, true }, flags);
            Assert.Contains("UiFileDialog: true", Raw(output));
            // Each thread gets up to 10 s, and the UI thread is joined first.
            Assert.True(ui.Join(10000) && monitorThread.Join(10000), "the monitor did not end with the form");
        }
    }
}
