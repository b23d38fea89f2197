/*
 * Declares a callback type that takes no arguments and returns nothing.
 */
namespace PrinterExplorer
{
  public delegate void OnCloseCodeView();
}
