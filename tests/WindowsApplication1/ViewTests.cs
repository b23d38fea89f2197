/*
 * Tests the form's View job through reflection. Each test instance gets its own temporary folder
 * and creates two PDFs there: one with form fields from FormPdf.Make, and one blank page with no
 * fields. A real Form1 then runs its private viewFormFields method on each PDF and on a missing
 * file, and the test reads the text left in its private textBoxView. DirectLaunch.Prepare runs
 * before any form is built.
 */
using System;
using System.IO;
using System.Reflection;
using PdfSharp.Pdf;
using Tests.Document;
using Xunit;
using Tests.Support;

namespace Tests.WindowsApplication1
{
    /// <summary>010's "View" job (Form1.viewFormFields) on the real form, under Xvfb.</summary>
    [Collection("WinForms")]
    public class ViewTests : IDisposable
    {
        private readonly string dir;

        public ViewTests()
        {
            DirectLaunch.Prepare();
            // The GUID in "N" form gives each test instance a folder of its own, so parallel or
            // repeated runs never share files.
            dir = Path.Combine(Path.GetTempPath(), "view-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Delete failures are swallowed so that leftover temporary files never fail a test
            // that passed.
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>Runs the form's View job on file and returns what its text box shows.</summary>
        private static string View(object form, string file)
        {
            // The method is a non-public instance member, so reflection is needed; if it were
            // renamed, GetMethod would return null and Invoke would throw.
            form.GetType().GetMethod("viewFormFields", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { file });
            object textBox = form.GetType().GetField("textBoxView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
            return (string)textBox.GetType().GetProperty("Text").GetValue(textBox);
        }

        [Fact]
        public void View_lists_each_field_kind_none_for_a_plain_PDF_and_the_error_for_a_missing_file()
        {
            string withFields = Path.Combine(dir, "form.pdf");
            FormPdf.Make(withFields);
            string plain = Path.Combine(dir, "plain.pdf");
            using (PdfDocument doc = new PdfDocument())
            {
                doc.AddPage();
                doc.Save(plain);
            }

            // One form serves all three calls, and the exact-match checks below show that each
            // call replaces the text box content instead of appending to it.
            using (IDisposable form = (IDisposable)Activator.CreateInstance(typeof(global::WindowsApplication1.Form1)))
            {
                string text = View(form, withFields);
                string[] expected =
                {
                    // A multiline value is written as it is.
                    "Name:\tname\r\n\r\nProperties:\r\n\tType: Text\r\n\tMultiline: True\r\n\tPassword: False\r\n\tMaxLen: 20\r\nValue:\r\nAlice",
                    "Name:\tagree\r\n\r\nProperties:\r\n\tType: Check box\r\nValue:\r\n\t[ ]  Yes\r\n",
                    "Name:\tcolor\r\n\r\nProperties:\r\n\tType: Radio button\r\n\tNoToggleToOff: True\r\nValue:\r\n\t[ ]  Red\r\n\t[o]  Blue\r\n",
                    "Name:\tsize\r\n\r\nProperties:\r\n\tType: Combo box\r\n\tCustom Value: N/A\r\nValue:\r\n\t[ ]  S\r\n\t[o]  M\r\n\t[ ]  L\r\n",
                    "Name:\tfruit\r\n\r\nProperties:\r\n\tType: List box\r\n\tMultiSelect: True\r\nValue:\r\n\t[ ]  a\r\n\t[ ]  b\r\n\t[ ]  c\r\n",
                };
                // Each block is checked on its own, so the order of the fields is not tested.
                foreach (string block in expected) Assert.Contains(block, text);
                Assert.EndsWith("Done.\r\n", text);

                Assert.Equal("Form fields info:\r\n------------------------------------------------\r\nDone.\r\n", View(form, plain));

                text = View(form, Path.Combine(dir, "none.pdf"));
                // A missing file gives a blank line and the error message in place of the dash
                // rule and "Done.".
                Assert.Equal("Form fields info:\r\n\r\nError: Unable to open input file (DOC_R_INFILE_OPEN_FAILED)\r\n", text);
            }
        }
    }
}
