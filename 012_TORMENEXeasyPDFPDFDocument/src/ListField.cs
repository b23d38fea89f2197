namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Derived field type ListField.
    /// </summary>
    public sealed class ListField : ChoiceField
    {
        internal ListField(IPC a_c, int a_fieldId) : base(a_c, a_fieldId)
        {
        }

        /// <summary>
        /// Gets type of current field.  Always LIST.
        /// </summary>
        public override docFormFieldType Type
        {
            get { return docFormFieldType.DOC_FRMTYPE_LIST; }
        }

        /// <summary>
        /// Gets if multi selectioin is allowed in a list box field
        /// </summary>
        public bool MultiSelect
        {
            get
            {
                // Interface 8 is list-only; when this is false, SelectedItem gives an unambiguous
                // result.
                c.GetProperty(8, 100);
                c.Send(fieldId);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }
    }

}
