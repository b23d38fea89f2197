using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using TORMENEX.easyPDF.PDFDocument;

// The tests drive the entries and FormCode, which are internal, as the window does.
[assembly: InternalsVisibleTo("Tests")]

namespace FormsExplorer
{
    /// <summary>
    /// What the window does outside WPF: reads the fields of an opened PDFDocument into entries,
    /// and writes, in the chosen language, the program that fills those fields with given values.
    /// </summary>
    internal static class FormCode
    {
        public static List<FormEntry> ReadEntries(PDFDocument doc)
        {
            List<FormEntry> entries = new List<FormEntry>();
            FormFields fields = doc.FormFields;
            int count = fields.Count;
            for (int i = 0; i < count; ++i)
                entries.Add(CreateEntry(fields[new NameOrIndex(i)]));
            return entries;
        }

        static FormEntry CreateEntry(FormField field)
        {
            string name = field.Name;
            // The two enums order List and Combo differently, so the kind is matched by name:
            // DOC_FRMTYPE_COMBO gives FormEntryType.Combo.
            FormEntryType type = (FormEntryType)Enum.Parse(typeof(FormEntryType),
                field.Type.ToString().Substring("DOC_FRMTYPE_".Length), true);

            if (type == FormEntryType.Text)
            {
                TextField text = (TextField)field;
                TextEntry entry = new TextEntry(name);
                entry.maxLen = text.MaxLen;
                entry.multiline = text.Multiline;
                entry.password = text.Password;
                return entry;
            }
            if (type == FormEntryType.Unknown)
                return new FormEntry(name);

            ChoiceField choice = (ChoiceField)field;
            int itemCount = choice.ItemCount;
            string[] captions = new string[itemCount];
            string[] values = new string[itemCount];
            for (int i = 0; i < itemCount; ++i)
            {
                captions[i] = choice.get_ItemDisplayName(i);
                values[i] = choice.get_ItemValue(i);
            }

            switch (type)
            {
                case FormEntryType.Check:
                    return new CheckEntry(name, captions, values);
                case FormEntryType.Radio:
                    RadioEntry radio = new RadioEntry(name, captions, values);
                    radio.noToggleToOff = ((RadioField)field).NoToggleToOff;
                    radio.radiosInUnison = ((RadioField)field).RadiosInUnison;
                    return radio;
                case FormEntryType.List:
                    ListEntry list = new ListEntry(name, captions, values);
                    list.multiSelect = ((ListField)field).MultiSelect;
                    return list;
                default:
                    ComboEntry combo = new ComboEntry(name, captions, values);
                    combo.customValueEnabled = ((ComboField)field).CustomValueEnabled;
                    return combo;
            }
        }

        /// <summary>
        /// The program that opens its first argument, fills the entries and saves to its second.
        /// values[i] holds what entries[i] is filled with: a text field's text; the item values to
        /// select in a choice field (every other item is unselected); for a combo, a value that
        /// is none of its items is set as its custom value. A null or empty values[i] leaves the
        /// field as it is.
        /// </summary>
        public static string Generate(string language, IList<FormEntry> entries, IList<string[]> values)
        {
            ICodeGenerator gen;
            string begin;
            string end;

            switch (language)
            {
                case "VB.NET":
                    gen = new VBNetGenerator();
                    gen.Tab();
                    gen.Tab();
                    begin = "Imports TORMENEX.easyPDF.PDFDocument\r\n\r\nModule FillForm\r\n   Sub Main(Args As String())\r\n      If Args.Length <> 2 Then\r\n         Return\r\n      End If\r\n\r\n      Dim inputFileName As String = Args(0)\r\n      Dim outputFileName As String = Args(1)\r\n";
                    end = "   End Sub\r\nEnd Module\r\n";
                    break;
                case "Java":
                    gen = new JavaGenerator();
                    gen.Tab();
                    gen.Tab();
                    begin = "import com.tormenex.easypdf.document.*;\r\nimport java.io.File;\r\n\r\npublic class FillForm\r\n{\r\n   public static void main(String[] args) throws Exception\r\n   {\r\n      if(args.length != 2)\r\n         return;\r\n\r\n      String inputFileName = new File(args[0]).getCanonicalPath();\r\n      String outputFileName = new File(args[1]).getCanonicalPath();\r\n\r\n";
                    end = "   }\r\n}\r\n";
                    break;
                default:
                    gen = new CsharpGenerator();
                    gen.Tab();
                    gen.Tab();
                    gen.Tab();
                    begin = "using TORMENEX.easyPDF.PDFDocument;\r\n\r\nnamespace FillForm\r\n{\r\n   class Program\r\n   {\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length != 2)\r\n            return;\r\n\r\n         string inputFileName = args[0];\r\n         string outputFileName = args[1];\r\n";
                    end = "      }\r\n   }\r\n}\r\n";
                    break;
            }

            gen.DeclareAndConstruct("PDFDocument", "doc");
            gen.End();
            gen.Try();
            gen.Call("doc", "Open");
            gen.ArgVariable("inputFileName");
            gen.End();

            for (int i = 0; i < entries.Count; ++i)
            {
                FormEntry entry = entries[i];
                string[] fill = values[i];
                if (entry.type == FormEntryType.Unknown || fill == null || fill.Length == 0)
                    continue;

                string className = entry.type + "Field";
                string obj = "field" + (i + 1);
                gen.DeclareAndAssign(className, obj);
                gen.ArgVariable(FieldExpression(language, className, entry.name));
                gen.End();

                ChoiceEntry choice = entry as ChoiceEntry;
                if (choice == null)
                {
                    gen.SetProperty(obj, "Value");
                    gen.ArgString(fill[0]);
                    EndProperty(gen);
                }
                else if (entry.type == FormEntryType.Combo && Array.IndexOf(choice.itemValues, fill[0]) < 0)
                {
                    gen.SetProperty(obj, "CustomValue");
                    gen.ArgString(fill[0]);
                    EndProperty(gen);
                }
                else
                {
                    for (int item = 0; item < choice.itemValues.Length; ++item)
                    {
                        gen.SetIndexedProperty(obj, "ItemSelected");
                        gen.ArgInt(item);
                        gen.ArgBool(Array.IndexOf(fill, choice.itemValues[item]) >= 0);
                        gen.End();
                    }
                }
            }

            gen.Call("doc", "SaveAs");
            gen.ArgVariable("outputFileName");
            gen.End();
            gen.Catch("PDFDocumentException", "ex");
            gen.WriteExceptionToConsole("ex");
            gen.Finally();
            gen.CallDispose("doc");
            gen.End();
            gen.EndTry();

            return begin + gen + end;
        }

        /// <summary>The field looked up by name and cast to its class, in the language's syntax.</summary>
        static string FieldExpression(string language, string className, string name)
        {
            StringBuilder literal = new StringBuilder();
            switch (language)
            {
                case "VB.NET":
                    new VBStyleGenerator(literal).StringLiteral(name);
                    return "CType(doc.FormFields(New NameOrIndex(" + literal + ")), " + className + ")";
                case "Java":
                    new CStyleGenerator(literal).StringLiteral(name);
                    return "(" + className + ")doc.getFormFields().getItem(new NameOrIndex(" + literal + "))";
                default:
                    new CStyleGenerator(literal).StringLiteral(name);
                    return "(" + className + ")doc.FormFields[new NameOrIndex(" + literal + ")]";
            }
        }

        static void EndProperty(ICodeGenerator gen)
        {
            gen.End();
            // Java's setter is a call whose closing End leaves the statement open for one more.
            if (gen is JavaGenerator)
                gen.End();
        }
    }
}
