namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Derived field type RadioField.
    /// </summary>
    public sealed class RadioField : ChoiceField
    {
        internal RadioField(IPC a_c, int a_fieldId) : base(a_c, a_fieldId)
        {
        }

        /// <summary>
        /// Gets type of current field.  Always RADIO.
        /// </summary>
        public override docFormFieldType Type
        {
            get { return docFormFieldType.DOC_FRMTYPE_RADIO; }
        }

        /// <summary>
        /// Gets if toggling an item in the radio box to be unselected
        /// </summary>
        public bool NoToggleToOff
        {
            get
            {
                // Interface 6 holds radio-only flags and is read-only from the client side.
                c.GetProperty(6, 100);
                c.Send(fieldId);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets if selecting an item in the radio box will force other radios to be unselected
        /// </summary>
        public bool RadiosInUnison
        {
            get
            {
                c.GetProperty(6, 101);
                c.Send(fieldId);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }
    }

}
