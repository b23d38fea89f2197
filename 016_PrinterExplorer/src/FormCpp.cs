/*
 * Two small data types for the PrinterExplorer forms: a paper size given as a width, a height and
 * an integer unit code, and a checkbox list entry.
 */
namespace PrinterExplorer
{
    public struct PaperSize
    {
        public double width;
        public double height;
        public int unit;

        public PaperSize(double a_width, double a_height, int a_unit)
        {
            this.width = a_width;
            this.height = a_height;
            this.unit = a_unit;
        }
    }

    public class CheckBoxListItem
    {
        public bool Enabled { get; set; }
        public bool Checked { get; set; }
        public string Text { get; set; }

        public CheckBoxListItem(bool a_Checked, string a_Text)
        {
            // The item is disabled only when its text is exactly "LicenseKey". The comparison is
            // ordinal and case-sensitive.
            this.Enabled = a_Text != "LicenseKey";
            this.Checked = a_Checked;
            this.Text = a_Text;
        }
    }
}
