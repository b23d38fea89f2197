/*
 * Tests PDFDocument against the form that FormPdf writes. One test reads the field names, types
 * and properties, changes some values, saves under a new name and reopens the copy to check that
 * the changes stuck. The other test checks the error codes for a missing input file, an unknown
 * field name and a licence key. Every test instance gets its own temp folder from the constructor,
 * and Dispose removes it after the test. DirectLaunch.Prepare runs before any document is
 * launched.
 */
using System;
using System.IO;
using TORMENEX.easyPDF.PDFDocument;
using Xunit;
using Tests.Support;

namespace Tests.Document
{
    /// <summary>012's PDFDocument through the stand-in document helper (bepdoc.exe).</summary>
    public class PDFDocumentTests : IDisposable
    {
        /// <summary>
        /// Unique per test, since xUnit makes a new instance for each one; the Guid's "N" format
        /// gives 32 hex digits without dashes.
        /// </summary>
        private readonly string dir;

        public PDFDocumentTests()
        {
            DirectLaunch.Prepare();
            dir = Path.Combine(Path.GetTempPath(), "pdfdoc-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Delete errors are swallowed so that a failed cleanup can't turn a passed test into a
            // failed one.
            try { Directory.Delete(dir, true); } catch (Exception) { }
        }

        [Fact]
        public void Fields_are_read_set_saved_and_read_back()
        {
            string input = Path.Combine(dir, "form.pdf");
            string saved = Path.Combine(dir, "saved.pdf");
            FormPdf.Make(input);

            // The loader launches the document helper with a launch timeout of 20000.
            PDFDocument doc = new PDFDocumentLoader(true).LaunchPDFDocument(20000);
            try
            {
                doc.Open(input);
                FormFields fields = doc.FormFields;
                // Indexes 0 to 4 follow the /Fields order that FormPdf writes.
                Assert.Equal(5, fields.Count);
                string[] names = new string[5];
                docFormFieldType[] kinds = new docFormFieldType[5];
                for (int i = 0; i < 5; i++)
                {
                    FormField f = fields[new NameOrIndex(i)];
                    names[i] = f.Name;
                    kinds[i] = f.Type;
                }
                Assert.Equal(new[] { "name", "agree", "color", "size", "fruit" }, names);
                // The radio reads as one field, not three, because its two widgets are kids of a
                // single parent.
                Assert.Equal(new[] { docFormFieldType.DOC_FRMTYPE_TEXT, docFormFieldType.DOC_FRMTYPE_CHECK, docFormFieldType.DOC_FRMTYPE_RADIO,
                    docFormFieldType.DOC_FRMTYPE_COMBO, docFormFieldType.DOC_FRMTYPE_LIST }, kinds);

                TextField name = (TextField)fields[new NameOrIndex("name")];
                Assert.Equal("Alice", name.Value);
                Assert.Equal(20, name.MaxLen);
                RadioField color = (RadioField)fields[new NameOrIndex("color")];
                Assert.True(color.NoToggleToOff);
                Assert.Equal(2, color.ItemCount);
                // The selected value is the state name without its leading slash, so /Blue reads
                // as "Blue".
                Assert.Equal("Blue", color.SelectedItemValue);
                ComboField size = (ComboField)fields[new NameOrIndex("size")];
                Assert.True(size.CustomValueEnabled);
                // "M" is at index 1 in the options S, M, L.
                Assert.Equal(1, size.SelectedItem);
                ListField fruit = (ListField)fields[new NameOrIndex("fruit")];
                Assert.True(fruit.MultiSelect);
                Assert.Equal("b", fruit.get_ItemValue(1));
                Assert.Equal("Banana", fruit.get_ItemDisplayName(1));
                // The list has no /V, so no item is selected, and reading alone leaves
                // doc.Modified false.
                Assert.Equal(0, fruit.SelectedItemCount);
                Assert.False(doc.Modified);

                name.Value = "Bob";
                // Items 0 and 2 are "a" and "c"; MultiSelect allows both at once, and the reopened
                // file must show exactly these two.
                fruit.set_ItemSelected(0, true);
                fruit.set_ItemSelected(2, true);
                ((CheckField)fields[new NameOrIndex("agree")]).set_ItemSelected(0, true);
                // A single change marks both the field and the document as modified.
                Assert.True(name.Modified);
                Assert.True(doc.Modified);
                doc.SaveAs(saved);
                // SaveAs has already written the copy, so the document is closed before the saved
                // file is reopened.
                doc.Close(false);

                doc.Open(saved);
                fields = doc.FormFields;
                Assert.Equal("Bob", ((TextField)fields[new NameOrIndex("name")]).Value);
                fruit = (ListField)fields[new NameOrIndex("fruit")];
                Assert.Equal(2, fruit.SelectedItemCount);
                Assert.True(fruit.get_ItemSelected(0) && !fruit.get_ItemSelected(1) && fruit.get_ItemSelected(2));
                Assert.True(((CheckField)fields[new NameOrIndex("agree")]).get_ItemSelected(0));
                // After SaveAs and reopening, FileName reports the saved path.
                Assert.Equal(saved, doc.FileName);
                doc.Close(false);
            }
            finally
            {
                // In finally, so Dispose runs even when an assertion throws.
                doc.Dispose();
            }
        }

        [Fact]
        public void Missing_file_unknown_name_and_licence_key_raise_PDFDocumentException()
        {
            // Here the document is created directly rather than through the loader, with its
            // timeout set as a property.
            PDFDocument doc = new PDFDocument();
            doc.LaunchTimeout = 20000;
            try
            {
                PDFDocumentException e = Assert.Throws<PDFDocumentException>(() => doc.Open(Path.Combine(dir, "none.pdf")));
                Assert.Equal(docResult.DOC_R_INFILE_OPEN_FAILED, e.ErrorCode);

                FormPdf.Make(Path.Combine(dir, "form.pdf"));
                doc.Open(Path.Combine(dir, "form.pdf"));
                // An unknown field name raises INVALID_PARAM instead of returning null.
                e = Assert.Throws<PDFDocumentException>(() => doc.FormFields[new NameOrIndex("nothing")]);
                Assert.Equal(docResult.DOC_R_INVALID_PARAM, e.ErrorCode);

                // The licence key setter rejects this key with LICENSE_INVALID.
                e = Assert.Throws<PDFDocumentException>(() => doc.LicenseKey = "ABCD-1234");
                Assert.Equal(docResult.DOC_R_LICENSE_INVALID, e.ErrorCode);
            }
            finally
            {
                doc.Dispose();
            }
        }
    }
}
