/*
 * Tests that build a form PDF in a temporary folder for each test, read its fields into typed
 * entries, and check each entry's kind and settings. The second test generates code that fills the
 * form in VB.NET, Java and C#, and checks sample lines from the first two. It then compiles the C#
 * code into an executable and runs it from the input path to the output path. Finally it reopens
 * the output to confirm that each field holds the value that was asked for.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using FormsExplorer;
using Microsoft.CSharp;
using TORMENEX.easyPDF.PDFDocument;
using Tests.Document;
using Xunit;
using Tests.Support;

namespace Tests.FormsExplorerTests
{
    /// <summary>
    /// 013's jobs outside WPF, as its window runs them: a PDF's fields read into entries through
    /// the PDFDocument client and the stand-in; the code that fills them, compiled and run.
    /// </summary>
    public class FormsExplorerTests : IDisposable
    {
        private readonly string dir;

        public FormsExplorerTests()
        {
            // xUnit builds a new instance for each test, so this runs before every test's first
            // PDFDocument.
            DirectLaunch.Prepare();
            // The GUID in "N" format is 32 hex digits with no hyphens, so each test gets its own
            // folder and the form.pdf files never collide.
            dir = Path.Combine(Path.GetTempPath(), "forms-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Errors are swallowed so that cleanup, for example of a file still held open, cannot
            // fail or hide a test's result.
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        /// <summary>As MainWindow's Open PDF: a new PDFDocument (here with a short LaunchTimeout).</summary>
        private static List<FormEntry> Read(string path)
        {
            // The using block still disposes the document if Open or ReadEntries throws, when
            // Close is skipped.
            using (PDFDocument doc = new PDFDocument())
            {
                doc.LaunchTimeout = 20000;
                doc.Open(path);
                List<FormEntry> entries = FormCode.ReadEntries(doc);
                doc.Close(false);
                return entries;
            }
        }

        [Fact]
        public void Open_ReadsEachFieldIntoItsEntry()
        {
            string input = Path.Combine(dir, "form.pdf");
            FormPdf.Make(input);

            List<FormEntry> entries = Read(input);

            // The casts below index into this order, so a reordering fails here with a clear
            // message instead of an InvalidCastException.
            Assert.Equal(new[] { "name", "agree", "color", "size", "fruit" }, entries.ConvertAll(e => e.name).ToArray());
            // The library's COMBO = 4 and LIST = 5 land on Combo and List.
            Assert.Equal(new[] { FormEntryType.Text, FormEntryType.Check, FormEntryType.Radio, FormEntryType.Combo, FormEntryType.List },
                entries.ConvertAll(e => e.type).ToArray());

            TextEntry name = (TextEntry)entries[0];
            Assert.Equal(20, name.maxLen);
            Assert.True(name.multiline);
            Assert.False(name.password);
            Assert.Equal(new[] { "Yes" }, ((CheckEntry)entries[1]).itemValues);
            RadioEntry color = (RadioEntry)entries[2];
            Assert.Equal(new[] { "Red", "Blue" }, color.itemValues);
            Assert.True(color.noToggleToOff);
            Assert.False(color.radiosInUnison);
            ComboEntry size = (ComboEntry)entries[3];
            Assert.Equal(new[] { "S", "M", "L" }, size.itemCaptions);
            Assert.True(size.customValueEnabled);
            ListEntry fruit = (ListEntry)entries[4];
            Assert.Equal(new[] { "Apple", "Banana", "Cherry" }, fruit.itemCaptions);
            Assert.Equal(new[] { "a", "b", "c" }, fruit.itemValues);
            Assert.True(fruit.multiSelect);
        }

        [Fact]
        public void ViewCode_CSharpCompilesAndFillsTheForm()
        {
            string input = Path.Combine(dir, "form.pdf");
            string output = Path.Combine(dir, "filled.pdf");
            FormPdf.Make(input);
            List<FormEntry> entries = Read(input);
            // Two lines of text (and a line separator), check on, radio Red, a custom combo value,
            // two of the list's items.
            const string text = "Bob \"B\"\r\nrow\t2\u2028end";
            // Each field takes an array of values, and the list gets two of its item values.
            List<string[]> values = new List<string[]> { new[] { text }, new[] { "Yes" }, new[] { "Red" }, new[] { "XL" }, new[] { "a", "c" } };

            string vb = FormCode.Generate("VB.NET", entries, values);
            Assert.Contains("Dim field1 As TextField = CType(doc.FormFields(New NameOrIndex(\"name\")), TextField)", vb);
            // The quotes around B are doubled, CRLF becomes vbCrLf, the tab becomes vbTab, and
            // U+2028 is written as ChrW(&H2028).
            Assert.Contains("field1.Value = \"Bob \"\"B\"\"\" & vbCrLf & \"row\" & vbTab & \"2\" & ChrW(&H2028) & \"end\"", vb);
            string java = FormCode.Generate("Java", entries, values);
            Assert.Contains("field4.setCustomValue(\"XL\");", java);
            // "c" is the third of the list's values a, b, c, so its index is 2.
            Assert.Contains("field5.setItemSelected(2, true);", java);

            CompilerParameters cp = new CompilerParameters();
            cp.ReferencedAssemblies.Add("System.dll");
            cp.ReferencedAssemblies.Add(typeof(PDFDocument).Assembly.Location);
            // It is written to disk as an executable because the test then loads it and calls its
            // entry point.
            cp.GenerateExecutable = true;
            cp.OutputAssembly = Path.Combine(dir, "FillForm.exe");
            CompilerResults built = new CSharpCodeProvider().CompileAssemblyFromSource(cp, FormCode.Generate("C#", entries, values));
            string errors = "";
            // Warnings are ignored, and error texts are gathered so that the assertion message
            // lists them.
            foreach (CompilerError e in built.Errors) if (!e.IsWarning) errors += e + "\n";
            Assert.True(errors == "", errors);

            // The entry point gets one string[] argument: the input path, then the output path.
            Assembly.LoadFrom(cp.OutputAssembly).EntryPoint.Invoke(null, new object[] { new[] { input, output } });

            using (PDFDocument doc = new PDFDocument())
            {
                doc.LaunchTimeout = 20000;
                doc.Open(output);
                FormFields fields = doc.FormFields;
                Assert.Equal(text, ((TextField)fields[new NameOrIndex("name")]).Value);
                Assert.True(((CheckField)fields[new NameOrIndex("agree")]).get_ItemSelected(0));
                Assert.Equal("Red", ((RadioField)fields[new NameOrIndex("color")]).SelectedItemValue);
                Assert.Equal("XL", ((ComboField)fields[new NameOrIndex("size")]).CustomValue);
                ListField fruit = (ListField)fields[new NameOrIndex("fruit")];
                // Items 0 ("a") and 2 ("c") are selected and item 1 ("b") is not, which matches
                // the values { "a", "c" }.
                Assert.True(fruit.get_ItemSelected(0) && !fruit.get_ItemSelected(1) && fruit.get_ItemSelected(2));
                doc.Close(false);
            }
        }
    }
}
