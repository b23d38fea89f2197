/*
 * Keeps a list of up to four PDF stamps and moves it between printer settings, the PrnStamp dialog
 * and generated code. Each stamp is stored as one serialized string, with its fields always read
 * back in a fixed order: file name, first-page flag, horizontal position, vertical position,
 * z-order, horizontal offset, measure, vertical offset, transparent-colour flag, colour and zoom.
 * SettingsToForm fills the list from a PDFSetting. The add, delete and double-click handlers edit
 * the list through the dialog. SettingsFromForm and GenerateCode then write each record into an
 * indexed stamp slot and switch the remaining slots off. The record list and the list box rows
 * stay parallel, so index i in one names the same stamp in the other.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    public partial class PrnPdfStamps : Page
    {
        /// <summary>
        /// Serialized stamp records, one per list box row and in the same order. Each is produced
        /// by FuncWriteStream and decoded field by field with FuncReadStream.
        /// </summary>
        List<string> stamps = new List<string>();

        public PrnPdfStamps()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns true as soon as any record's file name differs from approved.jpg in the entry
        /// assembly's folder. It returns false for an empty list or when every record uses exactly
        /// that path. Only the first field of each record is read.
        /// </summary>
        public bool HardcodedFilenamesPresent
        {
            get
            {
                foreach (string s in stamps)
                {
                    FuncReadStream rstream = new FuncReadStream(s);
                    string filename = rstream.ReadString();
                    if (filename != Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "approved.jpg"))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;           
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // index is declared outside the loop so the second loop carries on from the first slot
            // that no stamp used.
            int index = 0;
            for (; index < stamps.Count; ++index)
            {
                code.SetIndexedProperty("pdfSettings", "Stamp");
                code.ArgInt(index);
                code.ArgBool(true);
                code.End();

                // Fields must be read in the order SettingsToForm writes them; reading one out of
                // place shifts every value after it.
                FuncReadStream rstream = new FuncReadStream(stamps[index]);
                string filename = rstream.ReadString();
                bool firstPageOnly = rstream.ReadBool();
                int hPosition = rstream.ReadInt();
                int vPosition = rstream.ReadInt();
                int zOrder = rstream.ReadInt();
                double hOffset = rstream.ReadDouble();
                int measure = rstream.ReadInt();
                double vOffset = rstream.ReadDouble();
                bool useTransColor = rstream.ReadBool();
                // The colour is kept as an int in the record and cast back here, so the same bit
                // pattern returns as a uint.
                uint transColor = (uint)rstream.ReadInt();
                int zoom = rstream.ReadInt();

                // The stored position and z-order integers index these name lists directly, so
                // they must lie in 0–2, 0–2 and 0–1 respectively.
                string[] prnStampHPosition = new string[] { "PRN_STAMP_HPOS_LEFT", "PRN_STAMP_HPOS_CENTER", "PRN_STAMP_HPOS_RIGHT" };
                string[] prnStampVPosition = new string[] { "PRN_STAMP_VPOS_TOP", "PRN_STAMP_VPOS_CENTER", "PRN_STAMP_VPOS_BOTTOM" };
                string[] prnStampZOrder = new string[] { "PRN_STAMP_ZORDER_TOP", "PRN_STAMP_ZORDER_BOTTOM" };

                code.SetIndexedProperty("pdfSettings", "StampFileName");
                code.ArgInt(index);
                code.ArgString(filename);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampFirstPageOnly");
                code.ArgInt(index);
                code.ArgBool(firstPageOnly);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampHPosition");
                code.ArgInt(index);
                code.ArgEnum("prnStampHPosition", prnStampHPosition[hPosition]);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampVPosition");
                code.ArgInt(index);
                code.ArgEnum("prnStampVPosition", prnStampVPosition[vPosition]);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampZOrder");
                code.ArgInt(index);
                code.ArgEnum("prnStampZOrder", prnStampZOrder[zOrder]);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampHOffset");
                code.ArgInt(index);
                // Offsets are divided by 72 and passed together with the stored measure code.
                // There is no per-measure rescaling here as in SettingsFromForm.
                code.ArgDimension(hOffset / 72.0, measure);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampVOffset");
                code.ArgInt(index);
                code.ArgDimension(vOffset / 72.0, measure);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampTransparentColor");
                code.ArgInt(index);
                // 0xFFFFFFFF stands for no transparent colour; when the flag is off the stored
                // colour is ignored.
                code.ArgColor(useTransColor ? transColor : 0xFFFFFFFF);
                code.End();

                code.SetIndexedProperty("pdfSettings", "StampZoom");
                code.ArgInt(index);
                code.ArgInt(zoom);
                code.End();
            }

            // Slots from stamps.Count up to 3 are switched off, so a stamp left from earlier
            // settings does not survive; with two stamps, slots 2 and 3 are set to false.
            for (; index < 4; ++index)
            {
                code.SetIndexedProperty("pdfSettings", "Stamp");
                code.ArgInt(index);
                code.ArgBool(false);
                code.End();
            }
        }        
                
        public void SettingsFromForm(PDFSetting settings, string formSubtype, bool oem)
        {
            int index = 0;
            for (; index < stamps.Count; ++index)
            {
                settings.set_Stamp(index, true);

                FuncReadStream rstream = new FuncReadStream(stamps[index]);
                string filename = rstream.ReadString();
                bool firstPageOnly = rstream.ReadBool();
                int hPosition = rstream.ReadInt();
                int vPosition = rstream.ReadInt();
                int zOrder = rstream.ReadInt();
                double hOffset = rstream.ReadDouble();
                int measure = rstream.ReadInt();
                double vOffset = rstream.ReadDouble();
                bool useTransColor = rstream.ReadBool();
                uint transColor = (uint)rstream.ReadInt();
                int zoom = rstream.ReadInt();

                // Measure 1 scales by 72 and measure 2 by 72/25.4 before the shared division by 72
                // below. So 2.0 with measure 1 reaches the setter as 2.0, and 25.4 with measure 2
                // arrives as 1.0. Any other measure is only divided, so 144 arrives as 2.0.
                if (measure == 1)
                {
                    hOffset *= 72.0;
                    vOffset *= 72.0;
                }
                else if (measure == 2)
                {
                    hOffset *= 72.0 / 25.4;
                    vOffset *= 72.0 / 25.4;
                }

                prnStampHPosition[] hPositions = new prnStampHPosition[] { prnStampHPosition.PRN_STAMP_HPOS_LEFT, prnStampHPosition.PRN_STAMP_HPOS_CENTER, prnStampHPosition.PRN_STAMP_HPOS_RIGHT };
                prnStampVPosition[] vPositions = new prnStampVPosition[] { prnStampVPosition.PRN_STAMP_VPOS_TOP, prnStampVPosition.PRN_STAMP_VPOS_CENTER, prnStampVPosition.PRN_STAMP_VPOS_BOTTOM };
                prnStampZOrder[] zOrders = new prnStampZOrder[] { prnStampZOrder.PRN_STAMP_ZORDER_TOP, prnStampZOrder.PRN_STAMP_ZORDER_BOTTOM };

                settings.set_StampFileName(index, filename);
                settings.set_StampFirstPageOnly(index, firstPageOnly);
                settings.set_StampHPosition(index, hPositions[hPosition]);
                settings.set_StampVPosition(index, vPositions[vPosition]);
                settings.set_StampZOrder(index, zOrders[zOrder]);
                settings.set_StampHOffset(index, hOffset / 72.0);
                settings.set_StampVOffset(index, vOffset / 72.0);
                settings.set_StampTransparentColor(index, useTransColor ? transColor : 0xFFFFFFFF);
                settings.set_StampZoom(index, zoom);
            }

            for (; index < 4; ++index)
            {
                settings.set_Stamp(index, false);
            }
        }

        public void SettingsToForm(PDFSetting settings)
        {
            // The rows and the records are cleared together to keep the two lists parallel.
            listBoxStamps.Items.Clear();
            stamps.Clear();

            for (int index = 0; index < settings.StampCount; ++index)
            {
                // Disabled slots are skipped, so list positions need not match slot numbers.
                // SettingsFromForm renumbers the records from 0 when it writes them back.
                if (settings.get_Stamp(index))
                {
                    FuncWriteStream wstream = new FuncWriteStream();
                    wstream.WriteString(settings.get_StampFileName(index));
                    wstream.WriteBool(settings.get_StampFirstPageOnly(index));
                    wstream.WriteInt((int)settings.get_StampHPosition(index));
                    wstream.WriteInt((int)settings.get_StampVPosition(index));
                    wstream.WriteInt((int)settings.get_StampZOrder(index));
                    wstream.WriteDouble(settings.get_StampHOffset(index));
                    // Offsets taken from settings are stored with measure 1. SettingsFromForm
                    // multiplies these by 72 and then divides by 72, so the value comes back
                    // unchanged.
                    wstream.WriteInt(1);
                    wstream.WriteDouble(settings.get_StampVOffset(index));
                    // A colour of 0xFFFFFFFF is read as no transparent colour. Otherwise the flag
                    // is set and the real colour stored. When the flag is off, 0xFFFFFF is stored
                    // as a filler that the readers never use.
                    bool useTransColor = settings.get_StampTransparentColor(index) != 0xFFFFFFFF;
                    wstream.WriteBool(useTransColor);
                    wstream.WriteInt((int)(useTransColor ? settings.get_StampTransparentColor(index) : 0xFFFFFF));
                    wstream.WriteInt(settings.get_StampZoom(index));
                    stamps.Add(wstream.ToString());
                    listBoxStamps.Items.Add(settings.get_StampFileName(index));
                }
            }
        }

        private void buttonAdd_Click(object sender, RoutedEventArgs e)
        {
            // The limit of four matches the four slots that SettingsFromForm and GenerateCode fill
            // or clear.
            if (listBoxStamps.Items.Count >= 4)
            {
                MessageBox.Show("Cannot have more than 4 stamps at a time.", "Too Many Stamps");
                return;
            }

            PrnStamp stampForm = new PrnStamp();
            stampForm.Owner = Application.Current.MainWindow;
            // ShowDialog returns a nullable bool, so only an explicit true adds the stamp; a
            // cancelled or closed dialog leaves both lists unchanged.
            if (stampForm.ShowDialog() == true)
            {
                FuncWriteStream wstream = new FuncWriteStream();
                // The dialog writes its fields into the stream, and its order has to match the
                // read order used by GenerateCode and SettingsFromForm.
                stampForm.ReadFromForm(wstream);
                stamps.Add(wstream.ToString());
                listBoxStamps.Items.Add(stampForm.GetCaption());
            }
        }

        private void buttonDelete_Click(object sender, RoutedEventArgs e)
        {
            if (listBoxStamps.SelectedItems.Count > 0)
            {
                // Indices are gathered first because removing rows while looping over
                // SelectedItems would change that collection mid-loop.
                List<int> seletedIndices = new List<int>();
                foreach (object obj in listBoxStamps.SelectedItems)
                {
                    seletedIndices.Add(listBoxStamps.Items.IndexOf(obj));
                }

                // Removing from the highest index down keeps the lower indices valid. Each removal
                // drops the record and its row together, so the lists stay parallel.
                for (int i = listBoxStamps.Items.Count - 1; i >= 0; --i)
                {
                    if (seletedIndices.Contains(i))
                    {
                        stamps.RemoveAt(i);
                        listBoxStamps.Items.RemoveAt(i);
                    }
                }
            }
        }

        private void listBoxStamps_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Editing needs exactly one selected row; with none or several selected, a
            // double-click does nothing.
            if (listBoxStamps.SelectedItems.Count == 1)
            {
                int index = listBoxStamps.SelectedIndex;

                PrnStamp stampForm = new PrnStamp();
                stampForm.Owner = Application.Current.MainWindow;
                // The current record is loaded into the dialog so it opens with the stamp's
                // existing values. On OK, the record and caption at the same index are replaced.
                // On cancel, both are left as they were.
                FuncReadStream rstream = new FuncReadStream(stamps[index]);
                stampForm.WriteToForm(rstream);
                if (stampForm.ShowDialog() == true)
                {
                    FuncWriteStream wstream = new FuncWriteStream();
                    stampForm.ReadFromForm(wstream);
                    stamps[index] = wstream.ToString();
                    listBoxStamps.Items[index] = stampForm.GetCaption();
                }
            }
        }
    }
}
