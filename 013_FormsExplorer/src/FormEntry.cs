namespace FormsExplorer
{
    /// <summary>
    /// One form field of the opened PDF, known by its name; the derived entries override type and
    /// add what their kind of field needs. A field of no known kind stays a plain FormEntry.
    /// </summary>
    internal class FormEntry
    {
        public string name;

        public virtual FormEntryType type { get { return FormEntryType.Unknown; } }

        public FormEntry(string a_name)
        {
            name = a_name;
        }
    }
}
