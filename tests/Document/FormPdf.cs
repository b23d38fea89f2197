/*
 * Builds a one-page PDF with an interactive form by hand. Make creates the AcroForm dictionary,
 * links it from the document catalog and gives the page an /Annots array, then adds five fields
 * through Add. Add wraps Widget, so each of those field dictionaries is also its own widget
 * annotation, listed in both /Fields and /Annots. The radio field differs: its dictionary gets no
 * annots array and loses its annotation keys, and its two widgets come straight from Widget and
 * are linked by /Parent and /Kids. States supplies the on and off appearance streams that the
 * buttons refer to, and the order of the Add calls sets the order of /Fields.
 */
using PdfSharp.Pdf;

namespace Tests.Document
{
    /// <summary>
    /// Makes a one-page PDF whose AcroForm has a text, a check box, a radio, a combo and a list
    /// field, written with PDFsharp's plain dictionaries.
    /// </summary>
    internal static class FormPdf
    {
        public static void Make(string path)
        {
            using (PdfDocument doc = new PdfDocument())
            {
                PdfPage page = doc.AddPage();
                PdfDictionary form = new PdfDictionary(doc);
                // The form is registered as an indirect object so the catalog can point at it
                // through form.Reference instead of holding it inline.
                doc.Internals.AddObject(form);
                PdfArray fields = new PdfArray(doc);
                form.Elements["/Fields"] = fields;
                doc.Internals.Catalog.Elements["/AcroForm"] = form.Reference;
                PdfArray annots = new PdfArray(doc);
                page.Elements["/Annots"] = annots;

                // Multiline (bit 13).
                PdfDictionary name = Add(doc, page, fields, annots, "/Tx", "name", 1 << 12);
                // The /Ff flags above use the spec's one-based bit numbers, so bit 13 is 1 << 12 =
                // 4096. /V is the text value, and /MaxLen caps it at 20 characters.
                name.Elements.SetString("/V", "Alice");
                name.Elements.SetInteger("/MaxLen", 20);

                // Flags 0 leave the Radio and Pushbutton bits clear, so this /Btn is a check box;
                // its appearances are /Yes and /Off.
                PdfDictionary agree = Add(doc, page, fields, annots, "/Btn", "agree", 0);
                agree.Elements["/AP"] = States(doc, "/Yes");
                // /V and /AS both start at /Off, so the box is unchecked until something sets it.
                agree.Elements.SetName("/V", "/Off");
                agree.Elements.SetName("/AS", "/Off");

                // Radio: NoToggleToOff (bit 15) and Radio (bit 16); two widgets, Blue on.
                PdfDictionary color = Add(doc, page, fields, null, "/Btn", "color", (1 << 14) | (1 << 15));
                // The radio parent was made by Add with null annots, so it is in /Fields but not
                // in /Annots. Removing /Type and /Subtype leaves it a pure field whose widgets are
                // the kids below. Its flags are (1 << 14) | (1 << 15) = 16384 + 32768 = 49152.
                color.Elements.Remove("/Type");
                color.Elements.Remove("/Subtype");
                // The parent's /V names the chosen state and must match the /AS of one kid, here
                // the second.
                color.Elements.SetName("/V", "/Blue");
                PdfArray kids = new PdfArray(doc);
                color.Elements["/Kids"] = kids;
                foreach (string state in new[] { "/Red", "/Blue" })
                {
                    // Each kid goes into the page's /Annots but not /Fields; the parent reaches it
                    // by /Kids, and it points back through /Parent.
                    PdfDictionary w = Widget(doc, page, annots);
                    w.Elements["/Parent"] = color.Reference;
                    w.Elements["/AP"] = States(doc, state);
                    // Only the /Blue widget shows its on state; /Red shows /Off, so the
                    // appearances agree with the parent's /V.
                    w.Elements.SetName("/AS", state == "/Blue" ? state : "/Off");
                    kids.Elements.Add(w.Reference);
                }

                // Combo (bit 18) with Edit (bit 19).
                PdfDictionary size = Add(doc, page, fields, annots, "/Ch", "size", (1 << 17) | (1 << 18));
                // The flags are (1 << 17) | (1 << 18) = 131072 + 262144 = 393216. The options are
                // plain strings, and /V "M" is the second one, index 1.
                size.Elements["/Opt"] = new PdfArray(doc, new PdfString("S"), new PdfString("M"), new PdfString("L"));
                size.Elements.SetString("/V", "M");

                // List with MultiSelect (bit 22); items with export values and display names.
                PdfDictionary fruit = Add(doc, page, fields, annots, "/Ch", "fruit", 1 << 21);
                // Each option is a pair of export value then display text. No /V is written, so
                // the list starts with nothing selected.
                fruit.Elements["/Opt"] = new PdfArray(doc,
                    new PdfArray(doc, new PdfString("a"), new PdfString("Apple")),
                    new PdfArray(doc, new PdfString("b"), new PdfString("Banana")),
                    new PdfArray(doc, new PdfString("c"), new PdfString("Cherry")));

                doc.Save(path);
            }
        }

        /// <summary>
        /// Makes an indirect widget tied to the page by /P, with the same rectangle from (10,10) to
        /// (100,30) every time, so all widgets overlap. It is appended to /Annots only when an
        /// array is passed, which lets Add build the radio parent without a page annotation.
        /// </summary>
        private static PdfDictionary Widget(PdfDocument doc, PdfPage page, PdfArray annots)
        {
            PdfDictionary d = new PdfDictionary(doc);
            doc.Internals.AddObject(d);
            d.Elements.SetName("/Type", "/Annot");
            d.Elements.SetName("/Subtype", "/Widget");
            d.Elements["/Rect"] = new PdfArray(doc, new PdfInteger(10), new PdfInteger(10), new PdfInteger(100), new PdfInteger(30));
            d.Elements["/P"] = page.Reference;
            if (annots != null) annots.Elements.Add(d.Reference);
            return d;
        }

        /// <summary>
        /// Makes a field that is also its own widget: field type /FT, partial name /T and flags
        /// /Ff, then lists it in /Fields. Callers add the value keys afterwards.
        /// </summary>
        private static PdfDictionary Add(PdfDocument doc, PdfPage page, PdfArray fields, PdfArray annots, string type, string name, int flags)
        {
            PdfDictionary d = Widget(doc, page, annots);
            d.Elements.SetName("/FT", type);
            d.Elements.SetString("/T", name);
            d.Elements.SetInteger("/Ff", flags);
            fields.Elements.Add(d.Reference);
            return d;
        }

        /// <summary>A normal appearance dictionary with the given on state and /Off.</summary>
        private static PdfDictionary States(PdfDocument doc, string on)
        {
            // For the given on state and for /Off, an empty form XObject with a 10 by 10 box is
            // stored under the state's name. The pair is then wrapped as the /N entry of a new
            // appearance dictionary.
            PdfDictionary normal = new PdfDictionary(doc);
            foreach (string state in new[] { on, "/Off" })
            {
                PdfDictionary xobject = new PdfDictionary(doc);
                xobject.Elements.SetName("/Type", "/XObject");
                xobject.Elements.SetName("/Subtype", "/Form");
                xobject.Elements["/BBox"] = new PdfArray(doc, new PdfInteger(0), new PdfInteger(0), new PdfInteger(10), new PdfInteger(10));
                xobject.CreateStream(new byte[0]);
                // The XObject has a stream, and PDF requires streams to be indirect objects, so it
                // is registered before its reference is taken.
                doc.Internals.AddObject(xobject);
                normal.Elements[state] = xobject.Reference;
            }
            PdfDictionary ap = new PdfDictionary(doc);
            // normal stays a direct dictionary inside /AP; only the XObjects are indirect.
            ap.Elements["/N"] = normal;
            return ap;
        }
    }
}
