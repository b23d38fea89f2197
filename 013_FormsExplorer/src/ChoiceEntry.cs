/*
 * Describes form entries whose value is picked from a fixed set of items. ChoiceEntry keeps the
 * item captions and item values it is given. CheckEntry, RadioEntry, ListEntry and ComboEntry pass
 * these to it unchanged, override type with their own FormEntryType and add only public flags for
 * their kind.
 */
using System.Collections.Generic;

namespace FormsExplorer
{
    class ChoiceEntry : FormEntry
    {
        /// <summary>
        /// Both arrays are stored as given, with no copy and no check for null or equal length.
        /// </summary>
        public string[] itemCaptions;
        public string[] itemValues;

        public ChoiceEntry(string a_name, string[] a_itemCaptions, string[] a_itemValues)
            : base(a_name)
        {
            itemCaptions = a_itemCaptions;
            itemValues = a_itemValues;
        }
    }

    class CheckEntry : ChoiceEntry
    {
        public override FormEntryType type { get { return FormEntryType.Check; } }

        public CheckEntry(string a_name, string[] a_itemCaptions, string[] a_itemValues)
            : base(a_name, a_itemCaptions, a_itemValues)
        {
        }
    }

    class RadioEntry : ChoiceEntry
    {
        public override FormEntryType type { get { return FormEntryType.Radio; } }
        /// <summary>
        /// This is the only flag in these classes that starts true; the others default to false.
        /// </summary>
        public bool noToggleToOff = true;
        public bool radiosInUnison;

        public RadioEntry(string a_name, string[] a_itemCaptions, string[] a_itemValues)
            : base(a_name, a_itemCaptions, a_itemValues)
        {
        }
    }

    class ListEntry : ChoiceEntry
    {
        public override FormEntryType type { get { return FormEntryType.List; } }
        public bool multiSelect;

        public ListEntry(string a_name, string[] a_itemCaptions, string[] a_itemValues)
            : base(a_name, a_itemCaptions, a_itemValues)
        {
        }
    }

    class ComboEntry : ChoiceEntry
    {
        public override FormEntryType type { get { return FormEntryType.Combo; } }
        public bool customValueEnabled;

        public ComboEntry(string a_name, string[] a_itemCaptions, string[] a_itemValues)
            : base(a_name, a_itemCaptions, a_itemValues)
        {
        }
    }
}
