namespace TORMENEX.easyPDF.PDFDocument
{
    /// <summary>
    /// Derived field type ChoiceField.
    /// </summary>
    public class ChoiceField : FormField
    {
        internal ChoiceField(IPC a_c, int a_fieldId) : base(a_c, a_fieldId)
        {
        }

        /// <summary>
        /// Find an item in the choice field with given item value and
        /// return its index; -1 if not found
        /// </summary>
        /// <param name="ItemValue">Item value</param>
        public int GetItemIndex(string ItemValue)
        {
            // Interface 4 is shared by check, radio, combo and list fields; here the helper
            // returns -1 when no item matches.
            c.CallMethod(4, 50);
            c.Send(fieldId);
            c.Send(ItemValue);
            c.ExecuteRemote();

            int result;
            c.Receive(out result);
            return result;
        }

        /// <summary>
        /// Gets a readable display name of an item in the choice field at the given index
        /// </summary>
        /// <param name="Index">Item index</param>
        public string get_ItemDisplayName(int Index)
        {
            c.GetProperty(4, 51);
            c.Send(fieldId);
            // The index is forwarded unchecked, so any range checking is left to the helper.
            c.Send(Index);
            c.ExecuteRemote();

            string result;
            c.Receive(out result);
            return result;
        }

        /// <summary>
        /// Gets a item value of an item in the choice field at the given index
        /// </summary>
        /// <param name="Index">Item index</param>
        public string get_ItemValue(int Index)
        {
            c.GetProperty(4, 52);
            c.Send(fieldId);
            c.Send(Index);
            c.ExecuteRemote();

            string result;
            c.Receive(out result);
            return result;
        }

        /// <summary>
        /// Gets if an item in the choice field at the given index is selected
        /// </summary>
        /// <param name="Index">Item index</param>
        public bool get_ItemSelected(int Index)
        {
            c.GetProperty(4, 53);
            c.Send(fieldId);
            c.Send(Index);
            c.ExecuteRemote();

            bool result;
            c.Receive(out result);
            return result;
        }

        /// <summary>
        /// Sets if an item in the choice field to be item selected.
        /// </summary>
        /// <param name="Index">Item index</param>
        public void set_ItemSelected(int Index, bool value)
        {
            // Uses the same member 53 as get_ItemSelected; the header function code decides
            // whether it reads or writes.
            c.SetProperty(4, 53);
            c.Send(fieldId);
            c.Send(Index);
            // Argument order is field id, index, then a one-byte bool.
            c.Send(value);
            c.ExecuteRemote();
        }

        /// <summary>
        /// Gets index of selected item. Undefined if more than 1 items are selected.
        /// </summary>
        public int SelectedItem
        {
            get
            {
                // Returns one index only; the value is undefined when SelectedItemCount is greater
                // than 1.
                c.GetProperty(4, 54);
                c.Send(fieldId);
                c.ExecuteRemote();

                int result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets item value of selected item. Undefined if more than 1 items are selected.
        /// </summary>
        public string SelectedItemValue
        {
            get
            {
                c.GetProperty(4, 55);
                c.Send(fieldId);
                c.ExecuteRemote();

                string result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets how many items are currently selected among all.
        /// </summary>
        public int SelectedItemCount
        {
            get
            {
                c.GetProperty(4, 56);
                c.Send(fieldId);
                c.ExecuteRemote();

                int result;
                c.Receive(out result);
                return result;
            }
        }

        /// <summary>
        /// Gets total count of item in current choice field.
        /// </summary>
        public int ItemCount
        {
            get
            {
                c.GetProperty(4, 57);
                c.Send(fieldId);
                c.ExecuteRemote();

                int result;
                c.Receive(out result);
                return result;
            }
        }
    }

}
