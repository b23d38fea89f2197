// Stand-in for the engine's PDF document helper (bepdoc.exe, loader byte 'D'), which can't be had
// here. It speaks the protocol of 012's IPC class: interface 0 is the PDFDocument, 1 FormFields,
// 2 FormField, 3 TextField, 4 ChoiceField (check, radio, combo, list), 6 RadioField, 7 ComboField,
// 8 ListField. Open reads the PDF's AcroForm fields with PDFsharp (names, kinds, flags, items,
// values, selection), the setters change them, SaveAs and Close(true) write the PDF. A LicenseKey
// that is set is refused; without one it works as an unlicensed trial.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Advanced;
using PdfSharp.Pdf.IO;

namespace EngineStandIn
{
    internal static partial class Program
    {
        static partial void AddDocumentKinds(List<Kind> kinds)
        {
            kinds.Add(new Kind { LoaderByte = 'D', ExeName = "bepdoc.exe", Serve = pipe => new DocumentSession(pipe).Run() });
        }
    }

    /// <summary>One client connection of the document helper: at most one open document.</summary>
    internal sealed class DocumentSession
    {
        const uint FuncCallMethod = 0xCAFEBABE;
        const uint FuncSetProperty = 0xFACE00F0;
        const uint FuncGetProperty = 0xFACE11F1;
        const uint FuncQuit = 0x000EFFFF;
        const uint FuncReturn = 0x000FADED;
        const uint NameOrIndex_Name = 0x00001E5B;
        const uint NameOrIndex_Index = 0x00001E5C;

        // docResult codes (012's Enums.cs).
        const int R_SUCCESS = 0;
        const int R_INVALID_PARAM = unchecked((int)0x80050001);
        const int R_INVALID_PDF = unchecked((int)0x80050002);
        const int R_INFILE_OPEN_FAILED = unchecked((int)0x80050004);
        const int R_OUTFILE_OPEN_FAILED = unchecked((int)0x80050005);
        const int R_PDF_ENCRYPTED = unchecked((int)0x80050006);
        const int R_LICENSE_INVALID = unchecked((int)0x8005000B);

        // docFormFieldType
        const int TUnknown = 0, TText = 1, TCheck = 2, TRadio = 3, TCombo = 4, TList = 5;

        // Field flags (/Ff) of the PDF specification.
        const int FfMultiline = 1 << 12, FfPassword = 1 << 13, FfNoToggleToOff = 1 << 14, FfRadio = 1 << 15,
            FfPushbutton = 1 << 16, FfCombo = 1 << 17, FfEdit = 1 << 18, FfMultiSelect = 1 << 21, FfRadiosInUnison = 1 << 25;

        sealed class Field
        {
            public string Name;
            public PdfDictionary Dict;
            public List<PdfDictionary> Widgets;
            public int Kind;
            public int Flags;
            public bool Modified;
        }

        readonly Stream pipe;
        string initString;
        PdfDocument doc;
        string fileName = string.Empty;
        List<Field> fields = new List<Field>();

        public DocumentSession(Stream pipe)
        {
            this.pipe = pipe;
        }

        public void Run()
        {
            byte[] frame;
            while ((frame = Wire.ReadFrame(pipe)) != null)
            {
                WireReader r = new WireReader(frame);
                uint func = r.UInt32();
                int iface = r.Int32();
                int member = r.Int32();
                if (func == FuncQuit)
                {
                    new WireWriter().UInt32(FuncReturn).Int32(R_SUCCESS).SendOn(pipe);
                    return;
                }
                WireWriter reply = new WireWriter();
                int result;
                try
                {
                    result = Dispatch(func, iface, member, r, reply);
                }
                catch (ArgumentOutOfRangeException)
                {
                    result = R_INVALID_PARAM;   // an argument missing from the frame
                }
                WireWriter head = new WireWriter().UInt32(FuncReturn).Int32(result);
                if (result == R_SUCCESS) head.Raw(reply.ToArray());
                head.SendOn(pipe);
            }
        }

        int Dispatch(uint func, int iface, int member, WireReader r, WireWriter reply)
        {
            bool get = func == FuncGetProperty, set = func == FuncSetProperty, call = func == FuncCallMethod;
            if (iface == 0)
            {
                if (set && member == 1) { r.String(); return R_LICENSE_INVALID; }   // the stand-in knows no valid key
                if (call && member == 2) { initString = r.String(); return R_SUCCESS; }
                if (get && member == 3) { reply.Int32(8); return R_SUCCESS; }   // easyPDF 8
                if (get && member == 4) { reply.Int32(0); return R_SUCCESS; }
                if (call && member == 5) return Open(r.String());
                if (call && member == 6) return Close(r.Bool());
                if (call && member == 7) return Save(r.String());
                if (get && member == 8) { reply.String(fileName); return R_SUCCESS; }
                if (get && member == 9) { reply.Bool(fields.Any(f => f.Modified)); return R_SUCCESS; }
                return R_INVALID_PARAM;
            }
            if (iface == 1)
            {
                if (get && member == 0) return Lookup(r, reply);
                if (get && member == 1) { reply.Int32(fields.Count); return R_SUCCESS; }
                if (get && member == 2) { reply.Bool(fields.Any(f => f.Modified)); return R_SUCCESS; }
                return R_INVALID_PARAM;
            }

            // Every field member starts with the field id.
            int id = r.Int32();
            if (id < 0 || id >= fields.Count) return R_INVALID_PARAM;
            Field field = fields[id];
            bool choice = field.Kind >= TCheck && field.Kind <= TList;

            if (iface == 2 && get && member == 1) { reply.String(field.Name); return R_SUCCESS; }
            if (iface == 2 && get && member == 3) { reply.Bool(field.Modified); return R_SUCCESS; }
            if (iface == 3 && field.Kind == TText)
            {
                if (get && member == 50) { reply.String(TextValue(field.Dict)); return R_SUCCESS; }
                if (set && member == 50)
                {
                    field.Dict.Elements.SetString("/V", r.String());
                    Changed(field);
                    return R_SUCCESS;
                }
                if (get && member == 51) { reply.Int32(Inherited(field.Dict, "/MaxLen") is PdfInteger max ? max.Value : 0); return R_SUCCESS; }
                if (get && member == 52) { reply.Bool((field.Flags & FfMultiline) != 0); return R_SUCCESS; }
                if (get && member == 53) { reply.Bool((field.Flags & FfPassword) != 0); return R_SUCCESS; }
            }
            if (iface == 4 && choice)
                return ChoiceMember(field, get, set, call, member, r, reply);
            if (iface == 6 && field.Kind == TRadio && get && member == 100) { reply.Bool((field.Flags & FfNoToggleToOff) != 0); return R_SUCCESS; }
            if (iface == 6 && field.Kind == TRadio && get && member == 101) { reply.Bool((field.Flags & FfRadiosInUnison) != 0); return R_SUCCESS; }
            if (iface == 7 && field.Kind == TCombo)
            {
                if (get && member == 100) { reply.Bool((field.Flags & FfEdit) != 0); return R_SUCCESS; }
                if (get && member == 101)
                {
                    // A combo value that is none of its items is the custom value.
                    List<string> values = Selected(field);
                    reply.String(values.Count == 1 && !Items(field).Any(i => i.Value == values[0]) ? values[0] : string.Empty);
                    return R_SUCCESS;
                }
                if (set && member == 101)
                {
                    field.Dict.Elements.SetString("/V", r.String());
                    field.Dict.Elements.Remove("/I");
                    Changed(field);
                    return R_SUCCESS;
                }
            }
            if (iface == 8 && field.Kind == TList && get && member == 100) { reply.Bool((field.Flags & FfMultiSelect) != 0); return R_SUCCESS; }
            return R_INVALID_PARAM;
        }

        int ChoiceMember(Field field, bool get, bool set, bool call, int member, WireReader r, WireWriter reply)
        {
            List<KeyValuePair<string, string>> items = Items(field);   // item value -> display name
            List<string> selected = Selected(field);
            if (call && member == 50)
            {
                string value = r.String();
                reply.Int32(items.FindIndex(i => i.Value == value));
                return R_SUCCESS;
            }
            if (member >= 51 && member <= 53)
            {
                int index = r.Int32();
                if (index < 0 || index >= items.Count) return R_INVALID_PARAM;
                if (get && member == 51) { reply.String(items[index].Key == null ? items[index].Value : items[index].Key); return R_SUCCESS; }
                if (get && member == 52) { reply.String(items[index].Value); return R_SUCCESS; }
                if (get && member == 53) { reply.Bool(selected.Contains(items[index].Value)); return R_SUCCESS; }
                if (set && member == 53) { Select(field, items, index, r.Bool()); return R_SUCCESS; }
                return R_INVALID_PARAM;
            }
            if (!get) return R_INVALID_PARAM;
            int first = items.FindIndex(i => selected.Contains(i.Value));
            switch (member)
            {
                case 54: reply.Int32(first); return R_SUCCESS;
                case 55: reply.String(first >= 0 ? items[first].Value : selected.FirstOrDefault() ?? string.Empty); return R_SUCCESS;
                case 56: reply.Int32(items.Count(i => selected.Contains(i.Value))); return R_SUCCESS;
                case 57: reply.Int32(items.Count); return R_SUCCESS;
            }
            return R_INVALID_PARAM;
        }

        // ---- document ----

        int Open(string path)
        {
            Close(false);
            if (!File.Exists(path)) return R_INFILE_OPEN_FAILED;
            byte[] bytes;
            try
            {
                bytes = File.ReadAllBytes(path);
            }
            catch (Exception)
            {
                return R_INFILE_OPEN_FAILED;
            }
            try
            {
                Load(bytes);
            }
            catch (Exception)
            {
                doc = null;
                fields.Clear();
                return Encoding.ASCII.GetString(bytes).Contains("/Encrypt") ? R_PDF_ENCRYPTED : R_INVALID_PDF;
            }
            fileName = path;
            return R_SUCCESS;
        }

        void Load(byte[] bytes)
        {
            doc = PdfReader.Open(new MemoryStream(bytes), PdfDocumentOpenMode.Modify);
            fields = new List<Field>();
            PdfDictionary form = doc.Internals.Catalog.Elements.GetDictionary("/AcroForm");
            PdfArray top = form == null ? null : form.Elements.GetArray("/Fields");
            if (top == null) return;
            for (int i = 0; i < top.Elements.Count; i++)
            {
                PdfDictionary d = top.Elements.GetDictionary(i);
                if (d != null) Walk(d, null);
            }
        }

        /// <summary>
        /// Collects the terminal fields under d: a field whose kids carry names is a parent; the
        /// other kids are the field's widgets. Names join with '.'.
        /// </summary>
        void Walk(PdfDictionary d, string parentName)
        {
            string own = d.Elements.GetString("/T");
            string name = string.IsNullOrEmpty(own) ? parentName : parentName == null ? own : parentName + "." + own;
            PdfArray kids = d.Elements.GetArray("/Kids");
            List<PdfDictionary> kidDicts = new List<PdfDictionary>();
            if (kids != null)
                for (int i = 0; i < kids.Elements.Count; i++)
                {
                    PdfDictionary k = kids.Elements.GetDictionary(i);
                    if (k != null) kidDicts.Add(k);
                }
            if (kidDicts.Any(k => k.Elements.ContainsKey("/T")))
            {
                foreach (PdfDictionary k in kidDicts) Walk(k, name);
                return;
            }
            Field f = new Field { Name = name ?? string.Empty, Dict = d, Widgets = kidDicts.Count > 0 ? kidDicts : new List<PdfDictionary> { d } };
            PdfInteger ff = Inherited(d, "/Ff") as PdfInteger;
            f.Flags = ff == null ? 0 : ff.Value;
            PdfName ft = Inherited(d, "/FT") as PdfName;
            string type = ft == null ? string.Empty : ft.Value;
            f.Kind = type == "/Tx" ? TText
                : type == "/Btn" ? ((f.Flags & FfPushbutton) != 0 ? TUnknown : (f.Flags & FfRadio) != 0 ? TRadio : TCheck)
                : type == "/Ch" ? ((f.Flags & FfCombo) != 0 ? TCombo : TList)
                : TUnknown;
            fields.Add(f);
        }

        /// <summary>A field attribute, looked up through the /Parent chain as PDF inherits it.</summary>
        static PdfItem Inherited(PdfDictionary d, string key)
        {
            for (int depth = 0; d != null && depth < 32; depth++)
            {
                PdfItem item = d.Elements[key];
                if (item is PdfReference) item = ((PdfReference)item).Value;
                if (item != null) return item;
                d = d.Elements.GetDictionary("/Parent");
            }
            return null;
        }

        int Close(bool save)
        {
            int result = R_SUCCESS;
            if (doc != null && save) result = Save(fileName);
            doc = null;
            fields = new List<Field>();
            fileName = string.Empty;
            return result;
        }

        /// <summary>
        /// Writes the document; PDFsharp saves a document once, so it is read back from what was
        /// written and stays open (field ids keep their order).
        /// </summary>
        int Save(string path)
        {
            if (doc == null) return R_INVALID_PARAM;
            byte[] bytes;
            using (MemoryStream ms = new MemoryStream())
            {
                doc.Save(ms);
                bytes = ms.ToArray();
            }
            try
            {
                File.WriteAllBytes(path, bytes);
            }
            catch (Exception)
            {
                return R_OUTFILE_OPEN_FAILED;
            }
            Load(bytes);
            return R_SUCCESS;
        }

        int Lookup(WireReader r, WireWriter reply)
        {
            uint tag = r.UInt32();
            int id;
            if (tag == NameOrIndex_Name)
            {
                string name = r.String();
                id = fields.FindIndex(f => f.Name == name);
            }
            else if (tag == NameOrIndex_Index)
                id = r.Int32();
            else
                return R_INVALID_PARAM;
            if (id < 0 || id >= fields.Count) return R_INVALID_PARAM;
            reply.Int32(id).Int32(fields[id].Kind);
            return R_SUCCESS;
        }

        void Changed(Field field)
        {
            field.Modified = true;
            // The widgets' appearances no longer show the value: viewers are asked to redraw them.
            PdfDictionary form = doc.Internals.Catalog.Elements.GetDictionary("/AcroForm");
            if (form != null) form.Elements.SetBoolean("/NeedAppearances", true);
        }

        // ---- values ----

        static string TextValue(PdfDictionary d)
        {
            PdfItem v = Inherited(d, "/V");
            if (v is PdfString) return ((PdfString)v).Value;
            if (v is PdfName) return ((PdfName)v).Value.TrimStart('/');
            if (v is PdfStringObject) return ((PdfStringObject)v).Value;
            return string.Empty;
        }

        /// <summary>
        /// The items of a choice field as (display name, value) pairs: /Opt entries of combo and
        /// list boxes; for check boxes and radio buttons the "on" appearance state of each widget,
        /// shown under its /Opt entry where there is one.
        /// </summary>
        static List<KeyValuePair<string, string>> Items(Field field)
        {
            List<KeyValuePair<string, string>> items = new List<KeyValuePair<string, string>>();
            PdfArray opt = Inherited(field.Dict, "/Opt") as PdfArray;
            if (field.Kind == TCombo || field.Kind == TList)
            {
                if (opt == null) return items;
                for (int i = 0; i < opt.Elements.Count; i++)
                {
                    PdfItem e = opt.Elements[i];
                    if (e is PdfReference) e = ((PdfReference)e).Value;
                    PdfArray pair = e as PdfArray;
                    if (pair != null && pair.Elements.Count >= 2)
                        items.Add(new KeyValuePair<string, string>(pair.Elements.GetString(1), pair.Elements.GetString(0)));
                    else
                        items.Add(new KeyValuePair<string, string>(null, opt.Elements.GetString(i)));
                }
                return items;
            }
            for (int w = 0; w < field.Widgets.Count; w++)
            {
                string on = OnState(field.Widgets[w]);
                if (on == null || items.Any(i => i.Value == on)) continue;
                string display = opt != null && w < opt.Elements.Count ? opt.Elements.GetString(w) : null;
                items.Add(new KeyValuePair<string, string>(display, on));
            }
            return items;
        }

        /// <summary>The widget's appearance state other than Off, without the slash.</summary>
        static string OnState(PdfDictionary widget)
        {
            PdfDictionary ap = widget.Elements.GetDictionary("/AP");
            PdfDictionary normal = ap == null ? null : ap.Elements.GetDictionary("/N");
            if (normal == null) return null;
            string key = normal.Elements.Keys.FirstOrDefault(k => k != "/Off");
            return key == null ? null : key.TrimStart('/');
        }

        /// <summary>The values of the selected items (buttons: the state in /V, else in /AS).</summary>
        static List<string> Selected(Field field)
        {
            List<string> values = new List<string>();
            PdfItem v = Inherited(field.Dict, "/V");
            if (field.Kind == TCheck || field.Kind == TRadio)
            {
                if (v is PdfName)
                {
                    string state = ((PdfName)v).Value.TrimStart('/');
                    if (state != "Off") values.Add(state);
                }
                else
                    foreach (PdfDictionary w in field.Widgets)
                    {
                        string state = w.Elements.GetName("/AS").TrimStart('/');
                        if (state.Length > 0 && state != "Off" && !values.Contains(state)) values.Add(state);
                    }
                return values;
            }
            if (v is PdfArray)
            {
                PdfArray a = (PdfArray)v;
                for (int i = 0; i < a.Elements.Count; i++) values.Add(a.Elements.GetString(i));
            }
            else if (v != null)
                values.Add(TextValue(field.Dict));
            return values;
        }

        void Select(Field field, List<KeyValuePair<string, string>> items, int index, bool on)
        {
            string value = items[index].Value;
            PdfDictionary d = field.Dict;
            if (field.Kind == TCheck || field.Kind == TRadio)
            {
                string state = on ? value : "Off";
                if (!on && !Selected(field).Contains(value)) return;
                d.Elements.SetName("/V", "/" + state);
                foreach (PdfDictionary w in field.Widgets)
                    w.Elements.SetName("/AS", "/" + (OnState(w) == state ? state : "Off"));
            }
            else
            {
                List<string> selected = Selected(field).Where(s => items.Any(i => i.Value == s)).ToList();
                if (on && field.Kind == TList && (field.Flags & FfMultiSelect) != 0)
                {
                    if (!selected.Contains(value)) selected.Add(value);
                }
                else if (on)
                    selected = new List<string> { value };
                else
                    selected.Remove(value);

                List<int> indices = items.Select((it, i) => selected.Contains(it.Value) ? i : -1).Where(i => i >= 0).ToList();
                if (selected.Count == 0)
                    d.Elements.Remove("/V");
                else if (selected.Count == 1)
                    d.Elements.SetString("/V", selected[0]);
                else
                {
                    PdfArray a = new PdfArray(doc);
                    foreach (int i in indices) a.Elements.Add(new PdfString(items[i].Value));
                    d.Elements["/V"] = a;
                }
                if (field.Kind == TList)
                {
                    PdfArray ia = new PdfArray(doc);
                    foreach (int i in indices) ia.Elements.Add(new PdfInteger(i));
                    d.Elements["/I"] = ia;
                }
            }
            Changed(field);
        }
    }
}
