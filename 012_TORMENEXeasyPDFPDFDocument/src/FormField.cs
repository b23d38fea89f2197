namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Base class FormField, that manages form field in FormFields collection.
    /// </summary>
    public class FormField
    {
        /// <summary>
        /// Handle that the helper assigned; it stays meaningful only while that helper connection
        /// and document are live.
        /// </summary>
        int m_fieldId;
        IPC m_c;

        internal FormField(IPC a_c, int a_fieldId)
        {
            m_c = a_c;
            m_fieldId = a_fieldId;
        }

        /// <summary>
        /// Gets name of current field
        /// </summary>
        public string Name
        {
            get
            {
                // Interface 2 holds members shared by all field kinds; every call sends the field
                // id after the header.
                c.GetProperty(2, 1);
                c.Send(fieldId);
                c.ExecuteRemote();

                string result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets type of current field. Overridden by derived field types.
        /// </summary>
        public virtual docFormFieldType Type {
            // Derived classes override this locally, so reading Type never makes a remote call.
            get { return docFormFieldType.DOC_FRMTYPE_UNKNOWN; }
        }

        /// <summary>
        /// Gets if current field is modified
        /// </summary>
        public bool Modified
        {
            get
            {
                c.GetProperty(2, 3);
                c.Send(fieldId);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// FieldId of current objects for internal use
        /// </summary>
        protected int fieldId
        {
            get { return m_fieldId; }
        }

        /// <summary>
        /// IPC object of current field for internal use
        /// </summary>
        internal IPC c
        {
            get { return m_c; }
        }
    }

}
