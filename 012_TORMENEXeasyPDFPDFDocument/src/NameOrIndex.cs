namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Class to store name or index.
    /// </summary>
    public class NameOrIndex
    {
        private string name;
        private int index;

        /// <summary>
        /// Constructor for NameOrIndex.
        /// </summary>
        /// <param name="a_name">Name to store</param>
        public NameOrIndex(string a_name)
        {
            name = a_name;
            // -1 marks "no index", which HasIndex tests with index >= 0; storing a name clears any
            // earlier index.
            index = -1;
        }

        /// <summary>
        /// Constructor for NameOrIndex.
        /// </summary>
        /// <param name="a_index">Index to store</param>
        public NameOrIndex(int a_index)
        {
            // Clearing the name matters because IPC.Send checks HasName first, so a leftover name
            // would win over the index.
            name = null;
            index = a_index;
        }

        /// <summary>
        /// Gets if NameOrIndex has name stored or not
        /// </summary>
        public bool HasName {
            get { return name != null; }
        }
        /// <summary>
        /// Gets if NameOrIndex has index stored or not
        /// </summary>
        public bool HasIndex {
            // A negative index passed in reads as "no index", yet IPC.Send still sends it, since
            // it only checks HasName.
            get { return index >= 0; }
        }
        /// <summary>
        /// Get or set name stored in NameOrIndex
        /// </summary>
        public string Name {
            get { return name; }
            set
            {
                name = value;
                // Setters keep the two forms mutually exclusive, so the object always holds
                // exactly one of them.
                index = -1;
            }
        }
        /// <summary>
        /// Get or set index stored in NameOrIndex
        /// </summary>
        public int Index {
            get { return index; }
            set
            {
                name = null;
                index = value;
            }
        }
    }

}
