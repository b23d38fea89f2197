using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Tests.Processor
{
    /// <summary>015 PDFProcessorTest: each button of the real form under Xvfb, its file dialogs
    /// answered and its message boxes read and closed as a user would.</summary>
    public class PDFProcessorTestFormTests
    {
        /// <summary>Answers the open/save dialogs in order (null = Cancel) and records every message box.</summary>
        sealed class User : IDisposable
        {
            readonly Queue<string> answers;
            readonly Timer timer = new Timer { Interval = 50 };
            public readonly List<string> Messages = new List<string>();

            public User(params string[] answers)
            {
                this.answers = new Queue<string>(answers);
                timer.Tick += Tick;
                timer.Start();
            }

            static object Field(object o, string name)
            {
                Type t = o.GetType();
                while (t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null) t = t.BaseType;
                return t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
            }

            void Tick(object sender, EventArgs e)
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.Visible).Reverse().ToArray())   // topmost first
                {
                    if (f.GetType().Name == "DialogForm")
                    {
                        object dialog = Field(f, "owner");
                        string answer = answers.Dequeue();
                        if (answer == null)
                            ((Button)Field(dialog, "cancelButton")).PerformClick();
                        else
                        {
                            // Go to the file's folder first (the dialog may start in a folder that
                            // no longer exists), then enter its name.
                            object view = Field(dialog, "mwfFileView");
                            view.GetType().GetMethod("ChangeDirectory", new[] { typeof(object), typeof(string) }).Invoke(view, new object[] { null, Path.GetDirectoryName(answer) });
                            ((ComboBox)Field(dialog, "fileNameComboBox")).Text = Path.GetFileName(answer);
                            ((Button)Field(dialog, "openSaveButton")).PerformClick();
                        }
                        return;
                    }
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        Messages.Add((string)Field(f, "msgbox_text"));
                        ((Button[])Field(f, "buttons"))[0].PerformClick();
                        return;
                    }
                }
            }

            public void Dispose()
            {
                timer.Dispose();
            }
        }

        static List<string> Click(string button, params string[] answers)
        {
            using (PDFProcessorTest.Form1 form = new PDFProcessorTest.Form1())
            using (User user = new User(answers))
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

            Assert.Equal(new[] { "3 files merged!" }, Click("button_Merge", a, b, c, null, merged));
            Assert.Equal(6, PdfReader.Open(merged, PdfDocumentOpenMode.Import).PageCount);

            Assert.Equal(new[] { "You need to select more than 1 file" }, Click("button_Merge", a, null));
        }

        [Fact]
        public void Rotate_TurnsTheFirstPageBy90()
        {
            string dir = PDFProcessorTests.NewFolder();
            string input = PDFProcessorTests.MakePdf(dir, "in.pdf", 2), output = Path.Combine(dir, "out.pdf");

            Assert.Equal(new[] { "Rotate Success!" }, Click("button_Rotate", input, output));
            PdfDocument result = PdfReader.Open(output, PdfDocumentOpenMode.Import);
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
            string producer = PdfReader.Open(input, PdfDocumentOpenMode.Import).Info.Producer;

            Assert.Equal(new[] { "Title: T\nAuthor: A\nSubject: S\nKeywords: K\nCreator: C\nProducer: " + producer }, Click("button_DocInfo", input));
        }
    }
}
