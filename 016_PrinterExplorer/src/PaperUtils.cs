// PaperUtils.cs

using System;
using System.Drawing;
using System.Windows.Controls;

namespace PrinterExplorer {
    /// <summary>
    /// Keeps the paper-size combo, the orientation combo and the width/height boxes with their unit
    /// combos consistent with each other. Each update method writes to the other controls, which
    /// raises their change events. The paperChanging flag makes those nested calls return at once.
    /// </summary>
    public class PaperUtils {
        Page      form;
        string[]  paperNames;
        /// <summary>
        /// Re-entrancy guard. It is true while PaperComboChanged, OrientationComboChanged or
        /// WidthHeightChanged is writing to controls.
        /// </summary>
        bool      paperChanging;
        ComboBox  comboBoxPaper;
        ComboBox  comboBoxOrientation;
        TextBox   textBoxWidth;
        TextBox   textBoxHeight;
        ComboBox  comboBoxWidthUnit;
        ComboBox  comboBoxHeightUnit;

        /// <summary>
        /// Controls are found by name on the page, so the page must define elements with these
        /// names and types.
        /// </summary>
        public PaperUtils(Page a_form) {
            form = a_form;

            comboBoxPaper = (ComboBox)form.FindName("comboBoxPaper");
            comboBoxOrientation = (ComboBox)form.FindName("comboBoxOrientation");

            // This is set before any handler is attached, so it does not trigger
            // OrientationComboChanged.
            comboBoxOrientation.SelectedIndex = 0;

            comboBoxPaper.SelectionChanged += comboBoxPaper_SelectionChanged;
            comboBoxOrientation.SelectionChanged += comboBoxOrientation_SelectionChanged;

            // With a leading "Custom Size" item, paperNames skips it, so paperNames[k] matches
            // combo index k+1. Only this branch looks up and wires the width, height and unit
            // controls.
            if ((string)((ComboBoxItem)comboBoxPaper.Items[0]).Content == "Custom Size") {
                paperNames = new string[comboBoxPaper.Items.Count - 1];

                for (int i = 1; i < comboBoxPaper.Items.Count; i++) {
                    paperNames[i - 1] = (string)((ComboBoxItem)comboBoxPaper.Items[i]).Content;
                }

                textBoxWidth = (TextBox)form.FindName("textBoxWidth");
                textBoxHeight = (TextBox)form.FindName("textBoxHeight");
                comboBoxWidthUnit = (ComboBox)form.FindName("comboBoxWidthUnit");
                comboBoxHeightUnit = (ComboBox)form.FindName("comboBoxHeightUnit");

                textBoxWidth.LostFocus += textBoxWidth_LostFocus;
                // Both text boxes share one handler, and both unit combos share another. Any edit
                // goes through WidthHeightChanged.
                textBoxHeight.LostFocus += textBoxWidth_LostFocus;
                comboBoxWidthUnit.SelectionChanged += comboBoxWidthUnit_SelectionChanged;
                comboBoxHeightUnit.SelectionChanged += comboBoxWidthUnit_SelectionChanged;
            }
            else {
                paperNames = new string[comboBoxPaper.Items.Count];

                for (int i = 0; i < comboBoxPaper.Items.Count; i++) {
                    paperNames[i] = (string)((ComboBoxItem)comboBoxPaper.Items[i]).Content;
                }
            }

            // The handlers are already attached, so selecting "Letter" runs PaperComboChanged and
            // fills in the sizes. If there are duplicate entries, the last one wins.
            for (int i = 0; i < comboBoxPaper.Items.Count; i++) {
                if ((string)((ComboBoxItem)comboBoxPaper.Items[i]).Content == "Letter")
                    comboBoxPaper.SelectedIndex = i;
            }
        }

        /// <summary>
        /// Unit 1 multiplies by 72 (points per inch). Unit 2 multiplies by 72/25.4 (points per
        /// millimetre). Any other index is taken as points already. Example: 8.5 with unit 1 gives
        /// 612, and 210 with unit 2 gives about 595.28.
        /// </summary>
        public static double ConvertToPt(double val, int fromUnit) {
            if (fromUnit == 1)
                return val * 72;
            else if (fromUnit == 2)
                return val * 2.834645669291339;
            else
                return val;
        }

        private void comboBoxPaper_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            PaperComboChanged();
        }

        private void comboBoxOrientation_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            OrientationComboChanged();
        }

        private void textBoxWidth_LostFocus(object sender, System.Windows.RoutedEventArgs e) {
            WidthHeightChanged();
        }

        private void comboBoxWidthUnit_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            WidthHeightChanged();
        }

        /// <summary>
        /// For a named paper, the boxes are filled with the short side as width in portrait (index
        /// 0) and the long side in landscape. The unit combos are also set, and the events this
        /// raises hit the guard and return.
        /// </summary>
        public void PaperComboChanged() {
            if (paperChanging)
                return;
            try {
                paperChanging = true;
                if (comboBoxPaper.SelectedIndex > 0) {
                    // Subtract 1 to skip the "Custom Size" item at index 0.
                    var info = MainWindow.GetPaperSize(paperNames[comboBoxPaper.SelectedIndex - 1]);

                    if (comboBoxOrientation.SelectedIndex == 0) {
                        textBoxWidth.Text = Math.Min(info.width, info.height).ToString();
                        textBoxHeight.Text = Math.Max(info.width, info.height).ToString();
                    }
                    else {
                        textBoxWidth.Text = Math.Max(info.width, info.height).ToString();
                        textBoxHeight.Text = Math.Min(info.width, info.height).ToString();
                    }

                    // Both unit combos take the paper's unit index, which ConvertToPt interprets.
                    comboBoxWidthUnit.SelectedIndex = comboBoxHeightUnit.SelectedIndex = info.unit;
                }
                else {
                    // For Custom Size, the guard is released early so WidthHeightChanged can run.
                    // If the current sizes equal a named paper, that paper is selected again.
                    paperChanging = false;
                    WidthHeightChanged();
                }
            }
            finally {
                paperChanging = false;
            }
        }

        /// <summary>
        /// The text strings are swapped as they are, so width ≤ height in portrait and width ≥
        /// height in landscape. Equal sides, or text that does not parse, leave the boxes
        /// unchanged.
        /// </summary>
        public void OrientationComboChanged() {
            if (paperChanging)
                return;
            try {
                paperChanging = true;
                double width, height;
                if (double.TryParse(textBoxWidth.Text, out width) && double.TryParse(textBoxHeight.Text, out height)) {
                    if (comboBoxOrientation.SelectedIndex == 0) {
                        if (width > height) {
                            var tmp = textBoxWidth.Text;
                            textBoxWidth.Text = textBoxHeight.Text;
                            textBoxHeight.Text = tmp;
                        }
                    }
                    else {
                        if (height > width) {
                            var tmp = textBoxWidth.Text;
                            textBoxWidth.Text = textBoxHeight.Text;
                            textBoxHeight.Text = tmp;
                        }
                    }
                }
            }
            finally {
                paperChanging = false;
            }
        }

        /// <summary>
        /// Orientation is derived from the sides: equal sides select portrait. Both sides are
        /// converted with the width unit's index, and each paper is compared in points within
        /// 0.0001. A match selects index n+1, and the last match wins. With no match, index 0
        /// (Custom Size) is selected. Example: 210×297 in unit 2 gives 595.28×841.89 pt, which
        /// matches any listed paper with those point sizes.
        /// </summary>
        public void WidthHeightChanged() {
            if (paperChanging)
                return;
            try {
                paperChanging = true;
                double width, height;
                if (double.TryParse(textBoxWidth.Text, out width) && double.TryParse(textBoxHeight.Text, out height)) {
                    comboBoxOrientation.SelectedIndex = (width > height) ? 1 : 0;

                    int unit = comboBoxWidthUnit.SelectedIndex;
                    double shortSide = ConvertToPt(Math.Min(width, height), unit);
                    double longSide = ConvertToPt(Math.Max(width, height), unit);

                    int n = 0;
                    bool found = false;
                    foreach (string name in paperNames) {
                        var info = MainWindow.GetPaperSize(name);
                        double paperShortSide = ConvertToPt(Math.Min(info.width, info.height), info.unit);
                        double paperLongSide = ConvertToPt(Math.Max(info.width, info.height), info.unit);
                        if (Math.Abs(shortSide - paperShortSide) < 0.0001 && Math.Abs(longSide - paperLongSide) < 0.0001) {
                            comboBoxPaper.SelectedIndex = n + 1;
                            found = true;
                        }
                        n++;
                    }
                    if (!found) {
                        comboBoxPaper.SelectedIndex = 0;
                    }
                }
            }
            finally {
                paperChanging = false;
            }
        }
    }
}
