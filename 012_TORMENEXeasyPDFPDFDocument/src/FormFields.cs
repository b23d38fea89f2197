namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Base class FormFields, that manages collection of form fields in FormFields object of PDFDocument.
    /// </summary>
    public sealed class FormFields
    {
        /// <summary>
        /// Shared with the owning PDFDocument; every field object built here reuses the same pipe
        /// connection.
        /// </summary>
        IPC c;

        internal FormFields(IPC a_c)
        {
            c = a_c;
        }

        /// <summary>
        /// Gets a FormField object of defined sub type of FormField given name or index from user
        /// </summary>
        public FormField this[NameOrIndex IndexOrName] {
            get
            {
                // Interface 1 is the field collection; member 0 looks up one field and replies
                // with a field id followed by a type code.
                c.GetProperty(1, 0);
                c.Send(IndexOrName);
                c.ExecuteRemote();

                int fieldId;
                // Reply order is fixed: the id first, then the type; swapping these reads would
                // mix them up.
                c.Receive(out fieldId);
                int fieldType;
                c.Receive(out fieldType);

                // The type code picks the wrapper class, so callers can cast to TextField,
                // ChoiceField and the like without another round trip.
                switch ((docFormFieldType)fieldType)
                {
                    case docFormFieldType.DOC_FRMTYPE_UNKNOWN:
                        return new FormField(c, fieldId);
                    case docFormFieldType.DOC_FRMTYPE_TEXT:
                        return new TextField(c, fieldId);
                    case docFormFieldType.DOC_FRMTYPE_CHECK:
                        return new CheckField(c, fieldId);
                    case docFormFieldType.DOC_FRMTYPE_RADIO:
                        return new RadioField(c, fieldId);
                    case docFormFieldType.DOC_FRMTYPE_COMBO:
                        return new ComboField(c, fieldId);
                    case docFormFieldType.DOC_FRMTYPE_LIST:
                        return new ListField(c, fieldId);
                    default:
                        // A type code outside the enum means client and helper disagree on the
                        // protocol.
                        throw new PDFDocumentException("Unknown field type", docResult.DOC_R_INTERNAL);
                }
            }
        }

        /// <summary>
        /// Gets count of total fields
        /// </summary>
        public int Count
        {
            get
            {
                c.GetProperty(1, 1);
                c.ExecuteRemote();

                int result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets if any field is modified
        /// </summary>
        public bool Modified
        {
            get
            {
                c.GetProperty(1, 2);
                c.ExecuteRemote();

                bool result;
                c.Receive(out result);
                return result;
            }
        }
    }

}
