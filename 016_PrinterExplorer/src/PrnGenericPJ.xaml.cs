/*
 * Edits the host application path and its arguments for a generic print job. It turns them into
 * either generated source text or property values on a live GenericPrintJob. GenerateCode and
 * SettingsFromForm read the same two text boxes, so both outputs carry the same values.
 * ValidateControls checks the path before either is used, and it also tints the box as the user
 * types.
 */
using TORMENEX.easyPDF.Printer;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer
{
  /// <summary>
  /// Interaction logic for PrnGenericPJ.xaml
  /// </summary>
  public partial class PrnGenericPJ : Page
  {
    private Brush normalTextBoxBackground;

    #region Creation, deletion and initialization.
    // --------------------------------------------------------------------------------------------
    public PrnGenericPJ()
    {
      InitializeComponent();
    }
    #endregion

    #region Miscellaneous methods
    // --------------------------------------------------------------------------------------------
    public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
    {
      // Before the page is loaded the controls aren't ready, so validation passes without checking
      // anything.
      if (!IsLoaded)
      {
        return true;
      }

      // Caches the box's original brush on the first call after loading, so that a pink highlight
      // can later be undone.
      if (normalTextBoxBackground == null)
      {
        normalTextBoxBackground = textBoxHostApplication.Background;
      }

      bool ok = true;

      // An empty path is allowed. Only a non-empty path naming a file that doesn't exist fails.
      if (textBoxHostApplication.Text.Length > 0 && !System.IO.File.Exists(textBoxHostApplication.Text))
      {
        ok = false;
        // MessageBox mode closes the code view when a callback is given, shows the error and
        // returns at once. Highlight mode only tints the box.
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Host application exe file' must be an existing executable file");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxHostApplication.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxHostApplication.Background = normalTextBoxBackground;
      }

      return ok;
    }

    /// <summary>
    /// Emits an assignment for each of the two properties every time, even when its text is empty.
    /// </summary>
    public void GenerateCode(ICodeGenerator code, String formSubtype, bool oem)
    {
      code.SetProperty("printjob", "HostApplication");
      code.ArgString(textBoxHostApplication.Text);
      code.End();;

      code.SetProperty("printjob", "HostArguments");
      code.ArgString(textBoxHostArguments.Text);
      code.End();;
    }

    public void SettingsFromForm(GenericPrintJob printjob, String formSubtype, bool oem)
    {
      printjob.HostApplication = textBoxHostApplication.Text;
      printjob.HostArguments = textBoxHostArguments.Text;
    }

    #endregion

    #region Event handlers
    /// <summary>
    /// Revalidates on every edit, in Highlight mode and with no code view to close.
    /// </summary>
    private void textBoxHostApplication_TextChanged(object sender, TextChangedEventArgs e)
    {
      ValidateControls(ValidationMode.Highlight, null);
    }
    #endregion
  }
}
