namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Derived field type TextField.
    /// </summary>
    public sealed class TextField : FormField
    {
        internal TextField(IPC a_c, int a_fieldId) : base(a_c, a_fieldId)
        {
        }

        /// <summary>
        /// Gets type of current field.  Always TEXT.
        /// </summary>
        public override docFormFieldType Type
        {
            get { return docFormFieldType.DOC_FRMTYPE_TEXT; }
        }

        /// <summary>
        /// Gets or sets current value of the text field
        /// </summary>
        public string Value
        {
            get
            {
                // Interface 3 is text fields; get and set share member 50, told apart by the
                // header function code.
                c.GetProperty(3, 50);
                c.Send(fieldId);
                c.ExecuteRemote();

                string result;
                c.Receive(out result);
                return result;
            }
            set
            {
                c.SetProperty(3, 50);
                c.Send(fieldId);
                // The field id must come before the value because the helper reads arguments in
                // order.
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Gets maximum lenght that could be set for the text field
        /// </summary>
        public int MaxLen
        {
            get
            {
                // The value comes straight from the helper; the client does not enforce it when
                // Value is set.
                c.GetProperty(3, 51);
                c.Send(fieldId);
                c.ExecuteRemote();

                int result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets if text field allows multiple lines
        /// </summary>
        public bool Multiline
        {
            get
            {
                c.GetProperty(3, 52);
                c.Send(fieldId);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }


        /// <summary>
        /// Gets if text field is a password field
        /// </summary>
        public bool Password
        {
            get
            {
                c.GetProperty(3, 53);
                c.Send(fieldId);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }
    }

}
