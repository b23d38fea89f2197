/*
 * Edits two extended IE print settings. It either emits source that fetches the print job's
 * IEExtendedSetting into a local and sets both flags, or applies them to a live IEExtendedSetting
 * object. The Save button round-trips through a temporary Printer: form to settings, Save, then
 * settings back to the form.
 */
using TORMENEX.easyPDF.Printer;
using System;
using System.Windows;
using System.Windows.Controls;

namespace PrinterExplorer
{
  /// <summary>
  /// Interaction logic for PrnIEExGlobal.xaml
  /// </summary>
  public partial class PrnIEExGlobal : Page
  {
    #region Creation, deletion and initialization.
    // --------------------------------------------------------------------------------------------
    public PrnIEExGlobal()
    {
      InitializeComponent();
    }
    #endregion

    #region Miscellaneous methods
    // --------------------------------------------------------------------------------------------
    public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
    {
      // No control on this page can hold an invalid value, so validation always passes.
      return true;
    }

    public void GenerateCode(ICodeGenerator code, String formSubtype, bool oem)
    {
      // The ieSettings local must be declared before the two SetProperty calls that target it.
      code.DeclareAndAssign("IEExtendedSetting", "ieSettings");
      code.MemberProperty("printjob", "IEExtendedSetting");
      code.End();;

      code.SetProperty("ieSettings", "DisableScriptDebugger");
      code.ArgBool(checkBoxNoDebug.IsChecked == true);
      code.End();;

      code.SetProperty("ieSettings", "DisplayErrorDialogOnEveryError");
      code.ArgBool(checkBoxErrors.IsChecked == true);
      code.End();;
    }

    public void SettingsFromForm(IEExtendedSetting ieSettings, String formSubtype, bool oem)
    {
      ieSettings.DisableScriptDebugger = checkBoxNoDebug.IsChecked == true;
      ieSettings.DisplayErrorDialogOnEveryError = checkBoxErrors.IsChecked == true;
    }

    public void SettingsToForm(IEExtendedSetting ieSettings)
    {
      checkBoxNoDebug.IsChecked = ieSettings.DisableScriptDebugger;
      checkBoxErrors.IsChecked = ieSettings.DisplayErrorDialogOnEveryError;
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// The Printer is disposed when the block ends. After Save, SettingsToForm reloads the check
    /// boxes from the settings object.
    /// </summary>
    private void buttonSave_Click(object sender, RoutedEventArgs e)
    {
      using (Printer printer = new Printer())
      {
        IEExtendedSetting ieSettings = printer.IEExtendedPrintJob.IEExtendedSetting;
        SettingsFromForm(ieSettings, "", false);
        ieSettings.Save();
        SettingsToForm(ieSettings);
      }
    }
    #endregion
  }
}
