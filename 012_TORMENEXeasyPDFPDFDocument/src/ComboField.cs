namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Derived field type ComboField.
    /// </summary>
    public sealed class ComboField : ChoiceField
    {
        internal ComboField(IPC a_c, int a_fieldId) : base(a_c, a_fieldId)
        {
        }

        /// <summary>
        /// Gets type of current field.  Always COMBO.
        /// </summary>
        public override docFormFieldType Type
        {
            get { return docFormFieldType.DOC_FRMTYPE_COMBO; }
        }

        /// <summary>
        /// Gets if custom value is allowed in a combo box field
        /// </summary>
        public bool CustomValueEnabled {
            get
            {
                // Interface 7 is combo-only; CustomValue uses member 101 for both get and set.
                c.GetProperty(7, 100);
                c.Send(fieldId);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets or sets current custom value of the combo field
        /// </summary>
        public string CustomValue
        {
            get
            {
                c.GetProperty(7, 101);
                c.Send(fieldId);
                c.ExecuteRemote();

                string result;
                c.Receive(out result);
                return result;
            }
            set
            {
                c.SetProperty(7, 101);
                c.Send(fieldId);
                // The value is sent as a length-prefixed UTF-16 string; a null value fails in
                // IPC.Send before anything is written.
                c.Send(value);
                c.ExecuteRemote();
            }
        }
    }

}
