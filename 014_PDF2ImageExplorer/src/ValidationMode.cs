namespace PDF2ImageExplorer
{
   /// <summary>
   /// Chooses how ValidateControls reports a bad field: not at all, in a message box, or by
   /// highlighting it.
   /// </summary>
   public enum ValidationMode
   {
      None,
      MessageBox,
      Highlight
   }
}
