namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Derived field type CheckField.
    /// </summary>
    public sealed class CheckField : ChoiceField
    {
        internal CheckField(IPC a_c, int a_fieldId) : base(a_c, a_fieldId)
        {
        }

        /// <summary>
        /// Gets type of current field.  Always CHECK.
        /// </summary>
        public override docFormFieldType Type
        {
            // Gets all of its item access from ChoiceField; the type is fixed locally.
            get { return docFormFieldType.DOC_FRMTYPE_CHECK; }
        }
    }

}
