/*
 * Opens a PDF chosen in a file dialog, reads its form fields through FormCode.ReadEntries and
 * builds one labelled input per field. It then turns what the inputs hold into code with
 * FormCode.Generate, for the language picked in the combo box. The lists entries and inputs are
 * kept in parallel, so inputs[i] always edits entries[i]. Values depends on that pairing and on
 * the exact control shapes that CreateInput builds. Code is regenerated when a file opens and
 * again on each View Code click.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Microsoft.Win32;
using TORMENEX.easyPDF.PDFDocument;

namespace FormsExplorer
{
    /// <summary>
    /// Opens a PDF, shows an input for each of its form fields, and the code the chosen generator
    /// writes to fill the fields as they are set here.
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Fields of the last PDF that opened; an open that fails leaves the previous list and its
        /// inputs on screen.
        /// </summary>
        List<FormEntry> entries = new List<FormEntry>();
        /// <summary>
        /// Same order and count as entries; Values reads inputs[i] as the value of entries[i].
        /// </summary>
        List<Control> inputs = new List<Control>();

        public MainWindow()
        {
            InitializeComponent();
        }

        private void buttonOpen_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            dialog.Filter = "PDF Files|*.pdf";
            // ShowDialog returns a nullable bool, so a cancel (false) and a null result are both
            // turned away by comparing with true.
            if (dialog.ShowDialog(this) != true)
                return;

            try
            {
                // The using block disposes the document even if Open or ReadEntries throws into
                // the catch below.
                using (PDFDocument doc = new PDFDocument())
                {
                    doc.Open(dialog.FileName);
                    entries = FormCode.ReadEntries(doc);
                    doc.Close(false);
                }
            }
            catch (Exception ex)
            {
                // On failure the message is shown and the method returns before the panel is
                // cleared, so the old fields stay usable.
                MessageBox.Show(ex.Message, "easyPDF Error");
                return;
            }

            // Both the panel and inputs are cleared together so that the rebuild keeps them in
            // step with the new entries.
            panelFields.Children.Clear();
            inputs.Clear();
            foreach (FormEntry entry in entries)
            {
                Control input = CreateInput(entry);
                panelFields.Children.Add(new Label { Content = entry.name });
                panelFields.Children.Add(input);
                inputs.Add(input);
            }
            // Code is written at once with the fresh, still empty inputs.
            textBoxCode.Text = FormCode.Generate(SelectedLanguage(), entries, Values());
        }

        private void buttonViewCode_Click(object sender, RoutedEventArgs e)
        {
            // Re-reads every input so the code matches what is set right now.
            textBoxCode.Text = FormCode.Generate(SelectedLanguage(), entries, Values());
        }

        string SelectedLanguage()
        {
            // Expects the combo's items to be ComboBoxItem with string content and one of them to
            // be selected; that text is passed unchanged to Generate.
            return (string)((ComboBoxItem)comboBoxLanguage.SelectedItem).Content;
        }

        static Control CreateInput(FormEntry entry)
        {
            // The casts below rely on type matching the entry's real subclass, e.g. Text only for
            // TextEntry.
            switch (entry.type)
            {
                case FormEntryType.Text:
                    TextEntry text = (TextEntry)entry;
                    if (text.password)
                        return new PasswordBox { MaxLength = text.maxLen };
                    // AcceptsReturn follows multiline, so single-line fields take no newline.
                    return new TextBox { MaxLength = text.maxLen, AcceptsReturn = text.multiline };
                case FormEntryType.Check:
                case FormEntryType.Radio:
                    // Buttons are added in itemCaptions order, so Values can match button i to
                    // itemValues[i].
                    StackPanel buttons = new StackPanel();
                    foreach (string caption in ((ChoiceEntry)entry).itemCaptions)
                    {
                        // Radio buttons share the field name as GroupName, so only one per field
                        // can be checked; check boxes stay independent.
                        if (entry.type == FormEntryType.Radio)
                            buttons.Children.Add(new RadioButton { Content = caption, GroupName = entry.name });
                        else
                            buttons.Children.Add(new CheckBox { Content = caption });
                    }
                    // Values finds the buttons through ContentControl.Content as a StackPanel, so
                    // this wrapping must not change.
                    return new ContentControl { Content = buttons };
                case FormEntryType.List:
                    ListBox list = new ListBox { SelectionMode = ((ListEntry)entry).multiSelect ? SelectionMode.Multiple : SelectionMode.Single };
                    foreach (string caption in ((ChoiceEntry)entry).itemCaptions)
                        list.Items.Add(new ListBoxItem { Content = caption });
                    return list;
                case FormEntryType.Combo:
                    // The combo shows captions, but Values maps SelectedIndex to itemValues;
                    // IsEditable lets typed text through when no item is chosen.
                    return new ComboBox { ItemsSource = ((ChoiceEntry)entry).itemCaptions, IsEditable = ((ComboEntry)entry).customValueEnabled };
                default:
                    // A field of unknown kind gets a Label, which Values passes over, so its value
                    // is an empty array.
                    return new Label { Content = "(not a field to fill)" };
            }
        }

        /// <summary>What each input holds, as FormCode.Generate takes it.</summary>
        List<string[]> Values()
        {
            // One array per entry, in entry order; an empty array means nothing is set, and check
            // boxes or multi-select lists can give several values.
            List<string[]> values = new List<string[]>();
            for (int i = 0; i < entries.Count; ++i)
            {
                Control input = inputs[i];
                ChoiceEntry choice = entries[i] as ChoiceEntry;
                List<string> selected = new List<string>();
                // Empty text counts as no value, so it yields an empty array and not an empty
                // string.
                if (input is TextBox && ((TextBox)input).Text.Length > 0)
                    selected.Add(((TextBox)input).Text);
                else if (input is PasswordBox && ((PasswordBox)input).Password.Length > 0)
                    selected.Add(((PasswordBox)input).Password);
                else if (input is ComboBox)
                {
                    ComboBox combo = (ComboBox)input;
                    // A chosen item sends its export value, not its caption; typed text is used
                    // only when nothing is chosen.
                    if (combo.SelectedIndex >= 0)
                        selected.Add(choice.itemValues[combo.SelectedIndex]);
                    else if (combo.Text.Length > 0)
                        selected.Add(combo.Text);
                }
                else if (input is ListBox)
                {
                    // Counts by itemValues, relying on one ListBoxItem per value in the same
                    // order.
                    for (int item = 0; item < choice.itemValues.Length; ++item)
                        if (((ListBoxItem)((ListBox)input).Items[item]).IsSelected)
                            selected.Add(choice.itemValues[item]);
                }
                else if (choice != null)
                {
                    UIElementCollection buttons = ((StackPanel)((ContentControl)input).Content).Children;
                    for (int item = 0; item < choice.itemValues.Length; ++item)
                        if (((ToggleButton)buttons[item]).IsChecked == true)
                            selected.Add(choice.itemValues[item]);
                }
                values.Add(selected.ToArray());
            }
            return values;
        }
    }
}
