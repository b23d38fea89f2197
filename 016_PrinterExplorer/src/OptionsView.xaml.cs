/*
 * Defines three choices, Silent, MessageBox and Highlight, as a validation setting.
 */
namespace PrinterExplorer
{
  public enum ValidationMode
  {
    Silent, MessageBox, Highlight
  }
}
