/*
 * Presses the PDFProcessorTest form's buttons one at a time. Click creates and shows the form,
 * clicks the named button, and lets FormUser answer each file dialog the button opens from its
 * queued answers while collecting each message box's text. Each test builds its input files with
 * the PDFProcessorTests helpers, then checks the messages and the output file. The WinForms
 * collection stops these tests from running in parallel with other tests in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Tests.Support;
using Xunit;

namespace Tests.Processor
{
    /// <summary>015 PDFProcessorTest: each button of the real form under Xvfb, its file dialogs
    /// answered and its message boxes read and closed as a user would.</summary>
    [Collection("WinForms")]
    public class PDFProcessorTestFormTests
    {
        /// <summary>
        /// Returns the message box texts collected during the click. The form and the user helper
        /// are both disposed when it returns.
        /// </summary>
        static List<string> Click(string button, params string[] answers)
        {
            using (PDFProcessorTest.Form1 form = new PDFProcessorTest.Form1())
            using (FormUser user = new FormUser(answers))
            {
                form.Show();
                ((Button)form.Controls[button]).PerformClick();
                return user.Messages;
            }
        }

        [Fact]
        public void Merge_JoinsThePickedFilesInOrder()
        {
            string dir = PDFProcessorTests.NewFolder();
            string a = PDFProcessorTests.MakePdf(dir, "a.pdf", 1), b = PDFProcessorTests.MakePdf(dir, "b.pdf", 2), c = PDFProcessorTests.MakePdf(dir, "c.pdf", 3);
            string merged = Path.Combine(dir, "merged.pdf");

            // Inputs of 1, 2 and 3 pages must give 6 pages in the merged file.
            Assert.Equal(new[] { "3 files merged!" }, Click("button_Merge", a, b, c, null, merged));
            Assert.Equal(6, PdfReader.Open(merged, PdfDocumentOpenMode.Import).PageCount);

            // With only one file picked, the merge shows a warning and does nothing else.
            Assert.Equal(new[] { "You need to select more than 1 file" }, Click("button_Merge", a, null));
        }

        [Fact]
        public void Rotate_TurnsTheFirstPageBy90()
        {
            string dir = PDFProcessorTests.NewFolder();
            string input = PDFProcessorTests.MakePdf(dir, "in.pdf", 2), output = Path.Combine(dir, "out.pdf");

            Assert.Equal(new[] { "Rotate Success!" }, Click("button_Rotate", input, output));
            PdfDocument result = PdfReader.Open(output, PdfDocumentOpenMode.Import);
            // Only the first page is turned to 90; the second stays at 0.
            Assert.Equal(new[] { 90, 0 }, new[] { result.Pages[0].Rotate, result.Pages[1].Rotate });
        }

        [Fact]
        public void DocumentInfo_ShowsTheSixFields()
        {
            string dir = PDFProcessorTests.NewFolder();
            PdfDocument doc = new PdfDocument();
            doc.AddPage();
            doc.Info.Title = "T"; doc.Info.Author = "A"; doc.Info.Subject = "S"; doc.Info.Keywords = "K"; doc.Info.Creator = "C";
            string input = Path.Combine(dir, "info.pdf");
            doc.Save(input);
            // The Producer is read back from the saved file because Save sets it, not the test.
            string producer = PdfReader.Open(input, PdfDocumentOpenMode.Import).Info.Producer;

            // Six lines joined by \n: Title, Author, Subject, Keywords, Creator, Producer.
            Assert.Equal(new[] { "Title: T\nAuthor: A\nSubject: S\nKeywords: K\nCreator: C\nProducer: " + producer }, Click("button_DocInfo", input));
        }
    }
}
