/*
 * Edits a list of up to four text watermarks for the easyPDF printer's PDF settings, keeping each
 * one as a serialized string in the watermarks field with a caption in the list box at the same
 * index. SettingsToForm serializes each enabled slot with FuncWriteStream, and the add and
 * double-click handlers fill or replace entries from the PrnWatermark dialog. SettingsFromForm and
 * GenerateCode read each string back with FuncReadStream, and either apply it to the slots or emit
 * the matching setter calls. Every reader takes fields in the order SettingsToForm writes them, so
 * a field change must be made in all of these together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PrnPdfWatermarks.xaml
    /// </summary>
    public partial class PrnPdfWatermarks : System.Windows.Controls.Page
    {
        /// <summary>
        /// Serialized watermark records, one per list box item. Index i here always describes
        /// Items[i], and every handler changes both lists together to keep that pairing.
        /// </summary>
        private List<string> watermarks = new List<string>();

        public PrnPdfWatermarks()
        {
            InitializeComponent();
        }

        /// <summary>
        /// No checks are needed, so every mode passes and the close callback is unused.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;
        }

        /// <summary>
        /// Parallels SettingsFromForm but emits code instead of touching a PDFSetting. Each listed
        /// watermark first enables its slot, then sets every property with the slot index as the
        /// first argument.
        /// </summary>
        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            int i;
            for (i = 0; i < watermarks.Count; i++)
            {
                code.SetIndexedProperty("pdfSettings", "Watermark");
                code.ArgInt(i);
                code.ArgBool(true);
                code.End();
                // Fields are read in the order SettingsToForm writes them: text, first-page flag,
                // four position and alignment ints, horizontal offset, unit, vertical offset, font
                // name, font size, angle, outline flag, color and opacity.
                FuncReadStream stream = new FuncReadStream(watermarks[i]);
                string text = stream.ReadString();
                bool firstPageOnly = stream.ReadBool();
                int hpos = stream.ReadInt();
                int vpos = stream.ReadInt();
                int zorder = stream.ReadInt();
                int textalign = stream.ReadInt();
                double hoffset = stream.ReadDouble();
                int unit = stream.ReadInt();
                double voffset = stream.ReadDouble();
                string fontName = stream.ReadString();
                int fontSize = stream.ReadInt();
                int angle = stream.ReadInt();
                bool outline = stream.ReadBool();
                // The color is stored as an int and cast back to the uint the color argument
                // takes, reversing the cast SettingsToForm made when writing it.
                uint clr = (uint)stream.ReadInt();
                int opacity = stream.ReadInt();

                // The stored ints index these arrays directly, so a round trip from SettingsToForm
                // depends on each enum's numeric value equaling its position here; a position read
                // as 3, for example, has no entry.
                string[] hpositions =
                {
                    "PRN_WMARK_HPOS_LEFT",
                    "PRN_WMARK_HPOS_CENTER",
                    "PRN_WMARK_HPOS_RIGHT",
                };
                string[] vpositions =
                {
                    "PRN_WMARK_VPOS_TOP",
                    "PRN_WMARK_VPOS_CENTER",
                    "PRN_WMARK_VPOS_BOTTOM",
                };
                string[] zorders =
                {
                    "PRN_WMARK_ZORDER_TOP",
                    "PRN_WMARK_ZORDER_BOTTOM",
                };
                string[] alignments =
                {
                    "PRN_WMARK_ALIGN_LEFT",
                    "PRN_WMARK_ALIGN_CENTER",
                    "PRN_WMARK_ALIGN_RIGHT",
                };

                code.SetIndexedProperty("pdfSettings", "WatermarkText");
                code.ArgInt(i);
                code.ArgString(text);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkFirstPageOnly");
                code.ArgInt(i);
                code.ArgBool(firstPageOnly);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkHPosition");
                code.ArgInt(i);
                code.ArgEnum("prnWmarkHPosition", hpositions[hpos]);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkVPosition");
                code.ArgInt(i);
                code.ArgEnum("prnWmarkVPosition", vpositions[vpos]);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkZOrder");
                code.ArgInt(i);
                // 0 is top and 1 is bottom.
                code.ArgEnum("prnWmarkZOrder", zorders[zorder]);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkTextAlignment");
                code.ArgInt(i);
                code.ArgEnum("prnWmarkAlignment", alignments[textalign]);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkHOffset");
                code.ArgInt(i);
                // The offset is divided by 72 and passed with the stored unit code unchanged, so
                // an offset of 144 becomes 2.0.
                code.ArgDimension(hoffset / 72.0, unit);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkVOffset");
                code.ArgInt(i);
                code.ArgDimension(voffset / 72.0, unit);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkFontName");
                code.ArgInt(i);
                code.ArgString(fontName);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkFontSize");
                code.ArgInt(i);
                code.ArgInt(fontSize);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkAngle");
                code.ArgInt(i);
                code.ArgInt(angle);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkOutlineOnly");
                code.ArgInt(i);
                code.ArgBool(outline);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkColor");
                code.ArgInt(i);
                code.ArgColor(clr);
                code.End();
                code.SetIndexedProperty("pdfSettings", "WatermarkOpacity");
                code.ArgInt(i);
                code.ArgInt(opacity);
                code.End();
            }
            // i continues from the number of watermarks, so with two entries slots 2 and 3 are
            // emitted as disabled, and with four entries this loop does not run.
            for (; i < 4; i++)
            {
                code.SetIndexedProperty("pdfSettings", "Watermark");
                code.ArgInt(i);
                code.ArgBool(false);
                code.End();
            }
        }

        public void SettingsFromForm(PDFSetting settings, string formSubtype, bool oem)
        {
            int i;
            for (i = 0; i < watermarks.Count; i++)
            {
                // Slots are filled in list order from 0, so list entry i always lands in slot i;
                // formSubtype and oem are unused.
                settings.set_Watermark(i, true);
                FuncReadStream stream = new FuncReadStream(watermarks[i]);
                string text = stream.ReadString();
                bool firstPageOnly = stream.ReadBool();
                int hpos = stream.ReadInt();
                int vpos = stream.ReadInt();
                int zorder = stream.ReadInt();
                int textalign = stream.ReadInt();
                double hoffset = stream.ReadDouble();
                int unit = stream.ReadInt();
                double voffset = stream.ReadDouble();
                string fontName = stream.ReadString();
                int fontSize = stream.ReadInt();
                int angle = stream.ReadInt();
                bool outline = stream.ReadBool();
                uint clr = (uint)stream.ReadInt();
                int opacity = stream.ReadInt();
                // Offsets are scaled by unit code here and then divided by 72 below. With unit 1
                // the steps cancel, so 1.5 stays 1.5. With unit 2 the net effect is division by
                // 25.4, so 25.4 becomes 1.0. Any other code leaves only the division by 72, so 72
                // becomes 1.0.
                if (unit == 1)
                {
                    hoffset *= 72.0;
                    voffset *= 72.0;
                }
                else if (unit == 2)
                {
                    hoffset *= 72.0 / 25.4;
                    voffset *= 72.0 / 25.4;
                }
                prnWmarkHPosition[] hpositions =
                {
                    prnWmarkHPosition.PRN_WMARK_HPOS_LEFT,
                    prnWmarkHPosition.PRN_WMARK_HPOS_CENTER,
                    prnWmarkHPosition.PRN_WMARK_HPOS_RIGHT,
                };
                prnWmarkVPosition[] vpositions =
                {
                    prnWmarkVPosition.PRN_WMARK_VPOS_TOP,
                    prnWmarkVPosition.PRN_WMARK_VPOS_CENTER,
                    prnWmarkVPosition.PRN_WMARK_VPOS_BOTTOM,
                };
                prnWmarkZOrder[] zorders =
                {
                    prnWmarkZOrder.PRN_WMARK_ZORDER_TOP,
                    prnWmarkZOrder.PRN_WMARK_ZORDER_BOTTOM,
                };
                prnWmarkAlignment[] alignments =
                {
                    prnWmarkAlignment.PRN_WMARK_ALIGN_LEFT,
                    prnWmarkAlignment.PRN_WMARK_ALIGN_CENTER,
                    prnWmarkAlignment.PRN_WMARK_ALIGN_RIGHT,
                };

                settings.set_WatermarkText(i, text);
                settings.set_WatermarkFirstPageOnly(i, firstPageOnly);
                settings.set_WatermarkHPosition(i, hpositions[hpos]);
                settings.set_WatermarkVPosition(i, vpositions[vpos]);
                settings.set_WatermarkZOrder(i, zorders[zorder]);
                settings.set_WatermarkTextAlignment(i, alignments[textalign]);
                settings.set_WatermarkHOffset(i, hoffset / 72.0);
                settings.set_WatermarkVOffset(i, voffset / 72.0);
                settings.set_WatermarkFontName(i, fontName);
                settings.set_WatermarkFontSize(i, fontSize);
                settings.set_WatermarkAngle(i, angle);
                settings.set_WatermarkOutlineOnly(i, outline);
                settings.set_WatermarkColor(i, clr);
                settings.set_WatermarkOpacity(i, opacity);
            }
            // Disables every slot after the last entry up to slot 3, so a slot enabled in the
            // incoming settings is switched off once its entry has been deleted.
            for (; i < 4; i++)
            {
                settings.set_Watermark(i, false);
            }
        }

        /// <summary>
        /// Rebuilds the serialized list and the list box from the enabled slots only, packing them
        /// together, so an enabled slot 2 after a disabled slot 1 becomes entry 1 here.
        /// </summary>
        public void SettingsToForm(PDFSetting settings)
        {
            // Both lists are cleared first, so loading again replaces the entries rather than
            // appending to them.
            listBoxWatermarks.Items.Clear();
            watermarks.Clear();
            for (int i = 0; i < settings.WatermarkCount; i++)
            {
                if (settings.get_Watermark(i))
                {
                    FuncWriteStream stream = new FuncWriteStream();
                    stream.WriteString(settings.get_WatermarkText(i));
                    stream.WriteBool(settings.get_WatermarkFirstPageOnly(i));
                    stream.WriteInt((int)settings.get_WatermarkHPosition(i));
                    stream.WriteInt((int)settings.get_WatermarkVPosition(i));
                    stream.WriteInt((int)settings.get_WatermarkZOrder(i));
                    stream.WriteInt((int)settings.get_WatermarkTextAlignment(i));
                    stream.WriteDouble(settings.get_WatermarkHOffset(i));
                    // Unit code 1 is written for every loaded offset, the code for which
                    // SettingsFromForm applies no net scaling, so the offset comes back unchanged.
                    stream.WriteInt(1);
                    stream.WriteDouble(settings.get_WatermarkVOffset(i));
                    stream.WriteString(settings.get_WatermarkFontName(i));
                    stream.WriteInt(settings.get_WatermarkFontSize(i));
                    stream.WriteInt(settings.get_WatermarkAngle(i));
                    stream.WriteBool(settings.get_WatermarkOutlineOnly(i));
                    stream.WriteInt((int)settings.get_WatermarkColor(i));
                    stream.WriteInt(settings.get_WatermarkOpacity(i));
                    watermarks.Add(stream.ToString());
                    // The caption here is the watermark text itself, whereas entries added or
                    // edited through the dialog use its GetCaption result.
                    listBoxWatermarks.Items.Add(settings.get_WatermarkText(i));
                }
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The four-entry limit matches the four slots that SettingsFromForm and GenerateCode
            // fill or disable.
            if (listBoxWatermarks.Items.Count >= 4)
            {
                System.Windows.MessageBox.Show("Cannot have more than 4 watermarks at a time.", "Too Many Watermarks");
                return;
            }
            PrnWatermark pageWmarkDialog = new PrnWatermark();
            pageWmarkDialog.Owner = System.Windows.Application.Current.MainWindow;
            // ShowDialog returns a nullable bool, and only an explicit true stores the dialog's
            // fields, so cancelling or closing adds nothing.
            if (pageWmarkDialog.ShowDialog() == true)
            {
                FuncWriteStream stream = new FuncWriteStream();
                pageWmarkDialog.ReadFromForm(stream);
                watermarks.Add(stream.ToString());
                listBoxWatermarks.Items.Add(pageWmarkDialog.GetCaption());
            }
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxWatermarks.SelectedItems.Count > 0)
            {
                List<int> indexes = new List<int>();
                foreach (object item in listBoxWatermarks.SelectedItems)
                {
                    // Positions are collected before anything is removed, because each removal
                    // shifts the indexes of later items.
                    indexes.Add(listBoxWatermarks.Items.IndexOf(item));
                }
                // Walks from the end so that each RemoveAt shifts only items already checked. For
                // example, removing index 1 first would move the old index 3 to 2.
                for (int i = listBoxWatermarks.Items.Count - 1; i >= 0; i--)
                {
                    if (indexes.Contains(i))
                    {
                        watermarks.RemoveAt(i);
                        listBoxWatermarks.Items.RemoveAt(i);
                    }
                }
            }
        }

        private void listBoxWatermarks_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Edits only when exactly one item is selected, and uses its SelectedIndex for both
            // lists.
            if (listBoxWatermarks.SelectedItems.Count == 1)
            {
                int i = listBoxWatermarks.SelectedIndex;
                PrnWatermark pageWmarkDialog = new PrnWatermark();
                pageWmarkDialog.Owner = System.Windows.Application.Current.MainWindow;
                FuncReadStream stream = new FuncReadStream(watermarks[i]);
                // The dialog is filled from the stored record before it is shown; if the dialog is
                // cancelled, the record and caption stay as they were.
                pageWmarkDialog.WriteToForm(stream);
                if (pageWmarkDialog.ShowDialog() == true)
                {
                    FuncWriteStream outStream = new FuncWriteStream();
                    pageWmarkDialog.ReadFromForm(outStream);
                    watermarks[i] = outStream.ToString();
                    listBoxWatermarks.Items[i] = pageWmarkDialog.GetCaption();
                }
            }
        }

    }
}
