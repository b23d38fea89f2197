/*
 * Edits the page, margin and loading options of an HTML print job. It turns them into either
 * generated source text (GenerateCode) or property values on a live HTMLPrintJob
 * (SettingsFromForm). Both methods work out the page size the same way: custom width and height,
 * falling back to US Letter, replaced by a named paper when one is chosen, then swapped to match
 * the orientation. Optional settings are emitted or set only when they differ from the default
 * value the code compares against. ValidateControls checks the numeric boxes and tints bad ones on
 * every edit, while the unit combo boxes are linked so margins share one unit and width and height
 * share another.
 */
using TORMENEX.easyPDF.Printer;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace PrinterExplorer
{
  /// <summary>
  /// Interaction logic for PrnHtmlPJ.xaml
  /// </summary>
  public partial class PrnHtmlPJ : Page
  {
    /// <summary>
    /// Points for an 8.5 x 11 inch sheet at 72 points per inch (612 / 72 = 8.5, 792 / 72 = 11).
    /// </summary>
    private const double US_LETTER_WIDTH = 612.0;
    private const double US_LETTER_HEIGHT = 792.0;

    /// <summary>
    /// Guards Page_Loaded so the defaults are applied only the first time, since a WPF page can
    /// raise Loaded more than once.
    /// </summary>
    private bool loaded = false;
    private PaperUtils paperUtils;
    /// <summary>
    /// Brush the text boxes had before any highlight. It is taken from textBoxZoom on the first
    /// validation and reused to restore every validated box.
    /// </summary>
    private Brush normalTextBoxBackground;

    #region Creation, deletion and initialization.
    // --------------------------------------------------------------------------------------------
    public PrnHtmlPJ()
    {
      InitializeComponent();
    }

    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
      if (!loaded)
      {
        loaded = true;
        // All four margin units start at index 1. The render combo starts at index 0, which
        // GenerateCode treats as the default and omits.
        comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
          comboBoxBottomUnit.SelectedIndex = 1;
        comboBoxRender.SelectedIndex = 0;
        paperUtils = new PaperUtils(this);
      }
    }
    #endregion

    #region Miscellaneous methods
    // --------------------------------------------------------------------------------------------
    public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
    {
      // Controls aren't ready before loading, so validation passes without looking at them.
      if (!IsLoaded)
      {
        return true;
      }

      if (normalTextBoxBackground == null)
      {
        normalTextBoxBackground = textBoxZoom.Background;
      }

      // ok turns false on any failure, and the values parsed into val and ival are discarded.
      bool ok = true;

      double val;
      int ival;

      // Validate zoom percentage as a number.
      if (!int.TryParse(textBoxZoom.Text, out ival))
      {
        ok = false;
        // In MessageBox mode the first bad field closes the code view if a callback is given,
        // shows its message and returns at once, so later fields go unchecked. In Highlight mode
        // every field is checked, and each one is tinted or restored on its own.
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Zoom' must be an integer number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxZoom.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxZoom.Background = normalTextBoxBackground;
      }

      // Validate Left as a number.
      if (!double.TryParse(textBoxLeft.Text, out val))
      {
        ok = false;
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Left margin' must be a number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxLeft.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxLeft.Background = normalTextBoxBackground;
      }

      // Validate Right as a number.
      if (!double.TryParse(textBoxRight.Text, out val))
      {
        ok = false;
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Right margin' must be a number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxRight.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxRight.Background = normalTextBoxBackground;
      }

      // Validate Top as a number.
      if (!double.TryParse(textBoxTop.Text, out val))
      {
        ok = false;
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Top margin' must be a number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxTop.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxTop.Background = normalTextBoxBackground;
      }

      // Validate Bottom as a number.
      if (!double.TryParse(textBoxBottom.Text, out val))
      {
        ok = false;
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Bottom margin' must be a number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxBottom.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxBottom.Background = normalTextBoxBackground;
      }

      // Validate Width as a number.
      if (!double.TryParse(textBoxWidth.Text, out val))
      {
        ok = false;
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Width' must be a number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxWidth.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxWidth.Background = normalTextBoxBackground;
      }

      // Validate Heigth as a number.
      if (!double.TryParse(textBoxHeight.Text, out val))
      {
        ok = false;
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Height' must be a number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxHeight.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxHeight.Background = normalTextBoxBackground;
      }

      // Validate Wait as a number.
      if (!double.TryParse(textBoxWait.Text, out val))
      {
        ok = false;
        if (validationMode == ValidationMode.MessageBox)
        {
          if (closeCodeView != null)
          {
            closeCodeView();
          }
          MessageBox.Show("'Wait' must be a number");
          return false;
        }
        else if (validationMode == ValidationMode.Highlight)
        {
          textBoxWait.Background = Brushes.Pink;
        }
      }
      else if (validationMode == ValidationMode.Highlight)
      {
        textBoxWait.Background = normalTextBoxBackground;
      }

      // In Highlight mode, and in any other mode that doesn't return early, the result covers all
      // eight fields at once.
      return ok;
    }

    public void GenerateCode(ICodeGenerator code, String formSubtype, bool oem)
    {

      // Width and height share the unit chosen for width, and the selection handlers keep
      // comboBoxHeightUnit equal to it.
      int WidthUnit = comboBoxWidthUnit.SelectedIndex;
      double width;

      // Get page width
      if (!double.TryParse(textBoxWidth.Text, out width))
      {
        width = 0.0;
      }

      // Get page heigth
      double height;
      if (!double.TryParse(textBoxHeight.Text, out height))
      {
        height = 0.0;
      }
      // If either dimension fails to parse or is zero or negative, both are replaced with US
      // Letter and the unit is forced to index 0, which the comment below calls points. For
      // example, width 8.5 with an empty height becomes 612 x 792 at index 0.
      if (width <= 0.0 || height <= 0.0)
      {
        // Invalid width/height defaults to US Letter in points.
        width = US_LETTER_WIDTH;
        height = US_LETTER_HEIGHT;
        WidthUnit = 0;
      }

      // A named paper overrides the custom size; index 0 is "Custom Size".
      PaperSize ps =
        comboBoxPaper.SelectedIndex > 0 ?
        MainWindow.GetPaperSize(comboBoxPaper.Text) :
        new PaperSize(width, height, WidthUnit);

      // Orientation index 0 forces width <= height, and any other index forces width >= height, by
      // swapping the two. For example, 792 x 612 with index 0 becomes 612 x 792, while 612 x 792
      // is kept as it is. Square sizes are never swapped.
      if (comboBoxOrientation.SelectedIndex == 0)
      {
        if (ps.width > ps.height)
        {
          ps = new PaperSize(ps.height, ps.width, ps.unit);
        }
      }
      else
      {
        if (ps.height > ps.width)
        {
          ps = new PaperSize(ps.height, ps.width, ps.unit);
        }
      }

      code.SetProperty("printjob", "PageWidth");
      // Each dimension is divided by 72 and passed to ArgDimension along with its unit index. The
      // margins below follow the same pattern with their own unit combos.
      code.ArgDimension(ps.width / 72, ps.unit);
      code.End();;

      code.SetProperty("printjob", "PageHeight");
      code.ArgDimension(ps.height / 72, ps.unit);
      code.End();;

      // Generate margin code only for valid numbers.
      double MarginLeft;
      // A margin whose text doesn't parse is left out, so no assignment is generated for it.
      if (double.TryParse(textBoxLeft.Text, out MarginLeft))
      {
        code.SetProperty("printjob", "MarginLeft");
        code.ArgDimension(MarginLeft / 72, comboBoxLeftUnit.SelectedIndex);
        code.End();;
      }
      double MarginRight;
      if (double.TryParse(textBoxRight.Text, out MarginRight))
      {
        code.SetProperty("printjob", "MarginRight");
        code.ArgDimension(MarginRight / 72, comboBoxRightUnit.SelectedIndex);
        code.End();;
      }
      double MarginTop;
      if (double.TryParse(textBoxTop.Text, out MarginTop))
      {
        code.SetProperty("printjob", "MarginTop");
        code.ArgDimension(MarginTop / 72, comboBoxTopUnit.SelectedIndex);
        code.End();;
      }
      double MarginBottom;
      if (double.TryParse(textBoxBottom.Text, out MarginBottom))
      {
        code.SetProperty("printjob", "MarginBottom");
        code.ArgDimension(MarginBottom / 72, comboBoxBottomUnit.SelectedIndex);
        code.End();;
      }

      // Generate code only different from defaults.
      double wait;
      // Wait is multiplied by 1000 and rounded to an int, so 0.5 gives 500 and 0.25 gives 250. A
      // value within 0.000001 of 0.2 counts as the default and is skipped.
      if (double.TryParse(textBoxWait.Text, out wait) && Math.Abs(wait - 0.2) > 0.000001)
      {
        code.SetProperty("printjob", "WaitTimeAfterPageIsLoaded");
        code.ArgInt((int)Math.Round(wait * 1000));
        code.End();;
      }

      // Generate code only different from defaults.
      if (checkBoxBGColor.IsChecked == false)
      {
        code.SetProperty("printjob", "PrintBGColor");
        code.ArgBool(checkBoxBGColor.IsChecked == true);
        code.End();;
      }

      // Generate code only different from defaults.
      if (comboBoxRender.SelectedIndex > 0)
      {
        code.SetProperty("printjob", "PrintView");
        code.ArgBool(comboBoxRender.SelectedIndex > 0);
        code.End();;
      }

      // Generate code only different from defaults.
      if (textBoxUsername.Text.Length > 0)
      {
        code.SetProperty("printjob", "HTTPUsername");
        code.ArgString(textBoxUsername.Text);
        code.End();;
      }

      // Generate code only different from defaults.
      if (textBoxPassword.Password.Length > 0)
      {
        code.SetProperty("printjob", "HTTPPassword");
        code.ArgString(textBoxPassword.Password);
        code.End();;
      }

      // Generate code only different from defaults.
      if (textBoxProxy.Text.Length > 0)
      {
        code.SetProperty("printjob", "Proxy");
        code.ArgString(textBoxProxy.Text);
        code.End();;
      }

      // Generate code only different from defaults.
      if (checkBoxSmartShrink.IsChecked == true)
      {
        code.SetProperty("printjob", "SmartShrinking");
        code.ArgBool(checkBoxSmartShrink.IsChecked == true);
        code.End();;
      }

      // Generate code only different from defaults.
      double zoom;
      // Zoom is divided by 100, so 150 gives 1.5. Any value within 0.000001 of 100 is skipped as
      // the default.
      if (double.TryParse(textBoxZoom.Text, out zoom) && Math.Abs(zoom - 100.0) > 0.000001)
      {
        code.SetProperty("printjob", "Zoom");
        code.ArgDouble(zoom / 100);
        code.End();;
      }
    }

    /// <summary>
    /// Applies the same size rules and defaults as GenerateCode to a live print job. Here each
    /// dimension and margin goes through PaperUtils.ConvertToPt with its unit index before being
    /// divided by 72.
    /// </summary>
    public void SettingsFromForm(HTMLPrintJob printjob, String formSubtype, bool oem)
    {
      int WidthUnit = comboBoxWidthUnit.SelectedIndex;
      double width;

      // Get page width
      if (!double.TryParse(textBoxWidth.Text, out width))
      {
        width = 0.0;
      }

      // Get page heigth
      double height;
      if (!double.TryParse(textBoxHeight.Text, out height))
      {
        height = 0.0;
      }
      if (width <= 0.0 || height <= 0.0)
      {
        // Invalid width/height defaults to US Letter in points.
        width = US_LETTER_WIDTH;
        height = US_LETTER_HEIGHT;
        WidthUnit = 0;
      }

      PaperSize ps =
        comboBoxPaper.SelectedIndex > 0 ?
        MainWindow.GetPaperSize(comboBoxPaper.Text) :
        new PaperSize(width, height, WidthUnit);

      if (comboBoxOrientation.SelectedIndex == 0)
      {
        if (ps.width > ps.height)
        {
          ps = new PaperSize(ps.height, ps.width, ps.unit);
        }
      }
      else
      {
        if (ps.height > ps.width)
        {
          ps = new PaperSize(ps.height, ps.width, ps.unit);
        }
      }

      printjob.PageWidth = PaperUtils.ConvertToPt(ps.width, ps.unit) / 72;
      printjob.PageHeight = PaperUtils.ConvertToPt(ps.height, ps.unit) / 72;

      // Set margins only for valid numbers.
      double MarginLeft;
      // A margin that fails to parse leaves the job's current value untouched, which matches the
      // assignment GenerateCode leaves out.
      if (double.TryParse(textBoxLeft.Text, out MarginLeft))
      {
        printjob.MarginLeft = PaperUtils.ConvertToPt(MarginLeft, comboBoxLeftUnit.SelectedIndex) / 72;
      }
      double MarginRight;
      if (double.TryParse(textBoxRight.Text, out MarginRight))
      {
        printjob.MarginRight = PaperUtils.ConvertToPt(MarginRight, comboBoxRightUnit.SelectedIndex) / 72;
      }
      double MarginTop;
      if (double.TryParse(textBoxTop.Text, out MarginTop))
      {
        printjob.MarginTop = PaperUtils.ConvertToPt(MarginTop, comboBoxTopUnit.SelectedIndex) / 72;
      }
      double MarginBottom;
      if (double.TryParse(textBoxBottom.Text, out MarginBottom))
      {
        printjob.MarginBottom = PaperUtils.ConvertToPt(MarginBottom, comboBoxBottomUnit.SelectedIndex) / 72;
      }

      double wait;
      // Same default checks as GenerateCode: wait near 0.2, a checked background box, render index
      // 0, empty strings, an unchecked shrink box and zoom near 100 leave the job unchanged.
      if (double.TryParse(textBoxWait.Text, out wait) && Math.Abs(wait - 0.2) > 0.000001)
      {
        printjob.WaitTimeAfterPageIsLoaded = (int)Math.Round(wait * 1000);
      }

      if (checkBoxBGColor.IsChecked == false)
      {
        printjob.PrintBGColor = checkBoxBGColor.IsChecked == true;
      }

      if (comboBoxRender.SelectedIndex > 0)
      {
        printjob.PrintView = comboBoxRender.SelectedIndex > 0;
      }

      if (textBoxUsername.Text.Length > 0)
      {
        printjob.HTTPUsername = textBoxUsername.Text;
      }

      if (textBoxPassword.Password.Length > 0)
      {
        printjob.HTTPPassword = textBoxPassword.Password;
      }

      if (textBoxProxy.Text.Length > 0)
      {
        printjob.Proxy = textBoxProxy.Text;
      }

      if (checkBoxSmartShrink.IsChecked == true)
      {
        printjob.SmartShrinking = checkBoxSmartShrink.IsChecked == true;;
      }

      double zoom;
      if (double.TryParse(textBoxZoom.Text, out zoom) && Math.Abs(zoom - 100.0) > 0.000001)
      {
        printjob.Zoom = zoom / 100;
      }
    }
    #endregion

    #region Event handlers
    /// <summary>
    /// Shared by the numeric text boxes. It revalidates every field in Highlight mode on each edit.
    /// </summary>
    private void textBoxNumeric_TextChanged(object sender, TextChangedEventArgs e)
    {
      ValidateControls(ValidationMode.Highlight, null);
    }

    /// <summary>
    /// Each margin unit handler copies its index to the other three, so a change to any one unit
    /// applies to all four margins.
    /// </summary>
    private void comboBoxLeftUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      comboBoxRightUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
        comboBoxBottomUnit.SelectedIndex = comboBoxLeftUnit.SelectedIndex;
    }

    private void comboBoxRightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      comboBoxLeftUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex =
        comboBoxBottomUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex;
    }

    private void comboBoxTopUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex =
        comboBoxBottomUnit.SelectedIndex = comboBoxTopUnit.SelectedIndex;
    }

    private void comboBoxBottomUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      comboBoxLeftUnit.SelectedIndex = comboBoxRightUnit.SelectedIndex =
        comboBoxTopUnit.SelectedIndex = comboBoxBottomUnit.SelectedIndex;
    }

    /// <summary>
    /// The width and height units mirror each other in the same way.
    /// </summary>
    private void comboBoxWidthUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      comboBoxHeightUnit.SelectedIndex = comboBoxWidthUnit.SelectedIndex;
    }

    private void comboBoxHeightUnit_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      comboBoxWidthUnit.SelectedIndex = comboBoxHeightUnit.SelectedIndex;
    }
    #endregion
  }
}
