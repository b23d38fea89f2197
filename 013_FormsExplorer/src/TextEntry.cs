/*
 * A text form entry that reports FormEntryType.Text and has public maxLen, multiline and password
 * fields.
 */
namespace FormsExplorer
{
    class TextEntry : FormEntry
    {
        public override FormEntryType type { get { return FormEntryType.Text; } }
        public int maxLen;
        public bool multiline;
        public bool password;

        public TextEntry(string name) : base(name) { }
    }
}
