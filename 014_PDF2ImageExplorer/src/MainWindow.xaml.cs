/*
 * Drives a WPF window that gathers PDF-to-image conversion options, checks them, and turns them
 * into either a settings object for a run window or sample source code in C#, VB.NET, Java, PHP or
 * Python. The selection handlers cascade: the image format sets the color list, the color sets the
 * TIFF compression list, and a compression can fix the resolution. Each step refreshes visibility,
 * the file name preview and validation. ValidateControls guards every action. GetPDF2ImageSettings
 * and GenerateMainCode read the same controls with the same fallback values, so a change to one
 * usually needs the same change in the other. Generated code is shown in a code view refreshed by
 * a two-second timer, saved as a project folder, or compiled to an executable with the CodeDom C#
 * compiler.
 */
using System;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Reflection;
using System.CodeDom;
using System.CodeDom.Compiler;
using Microsoft.Win32;
using Microsoft.CSharp;
using TORMENEX.easyPDF.PDFConverter;

namespace PDF2ImageExplorer
{
   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow : Window
   {
      /// <summary>
      /// True when the install folder has no MachineID-Console.exe. In that mode the license key
      /// panel is shown, and both the settings object and the generated code carry the key typed
      /// there.
      /// </summary>
      private bool oem;

      // windows and dialogs
      private WindowRun windowRun = null;
      /// <summary>
      /// Created once in the constructor and reused. Each code refresh pushes new text into this
      /// same page, which the code frame navigates to.
      /// </summary>
      private PageCodeView pageCodeView = null;
      /// <summary>
      /// Ticks every two seconds once the code view has been opened, regenerating code for the
      /// current language so the view follows edits to the controls.
      /// </summary>
      private System.Windows.Threading.DispatcherTimer timer1 = null;
      /// <summary>
      /// Kept for the window's lifetime so the name chosen in one build is offered again in the
      /// next. BuildExe fills in defaults only while its FileName is empty.
      /// </summary>
      private SaveFileDialog saveExeFileDialog = null;

      // easypdf
      private string programPath;

      /// <summary>
      /// Background of the timeout text boxes before any validation has run. It is used to undo the
      /// pink error shading once the text parses again.
      /// </summary>
      private System.Windows.Media.Brush normalTextBoxBackground;

      /// <summary>
      /// The last X and Y resolutions the user typed, starting at 200. They are restored when the
      /// TIFF compression leaves a Class F mode that forced 204 by 98 or 204 by 196.
      /// </summary>
      private string lastXRes = "200";
      private string lastYRes = "200";
      /// <summary>
      /// False only while comboBoxCompression_SelectionChanged writes preset resolutions, so the
      /// TextChanged handlers don't store those presets in lastXRes and lastYRes.
      /// </summary>
      private bool userChanging = true;

      /// <summary>
      /// Finds the converter install folder, decides OEM mode, adds the optional language entries
      /// and creates the dialogs and timer that later handlers reuse.
      /// </summary>
      public MainWindow()
      {
         InitializeComponent();

         // Captured right after InitializeComponent, before validation can shade the box, so it
         // holds the normal brush.
         normalTextBoxBackground = textBoxPageTimeout.Background;

         // Registry.GetValue returns null when the key is missing and the given default when only
         // the value is missing. The ?? turns both cases into an empty string so the Length checks
         // work. The lookup order is the 64-bit path value, then the plain one, then a fixed
         // default folder.
         programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath64", String.Empty) ?? String.Empty;
         if (programPath.Length == 0)
            programPath = (string)Registry.GetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\TORMENEX Technologies\easyPDF 8", "ProgramPath", String.Empty) ?? String.Empty;
         if (programPath.Length == 0)
            programPath = @"c:\Program Files\Common Files\TORMENEX Technologies\easyPDF 8\";
         // OEM mode is decided only by whether this console tool is absent from the install
         // folder.
         oem = !File.Exists(Path.Combine(programPath, "MachineID-Console.exe"));

         // Setting the index raises comboBoxImageFormat_SelectionChanged, which fills the color
         // and compression lists for JPEG.
         comboBoxImageFormat.SelectedIndex = 1; // jpeg

         pageCodeView = new PageCodeView();

         // PHP and Python are offered only when their helper script exists in the install folder,
         // because saving such a project copies that script next to the generated code.
         if(File.Exists(Path.Combine(programPath, "easyPDFConverter.php")))
         {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = "PHP";
            comboBoxLangauge.Items.Add(item);
         }
         if(File.Exists(Path.Combine(programPath, "easyPDFConverter.py")))
         {
            ComboBoxItem item = new ComboBoxItem();
            item.Content = "Python";
            comboBoxLangauge.Items.Add(item);
         }

         // Selects the entry by its text. GenerateMainCode treats any language name it doesn't
         // list as C#.
         comboBoxLangauge.Text = "C#";

         // The run window is created once and shown modally on every Run click, so Window_Closed
         // has to end it explicitly.
         windowRun = new WindowRun();
         saveExeFileDialog = new SaveFileDialog();

         saveExeFileDialog.DefaultExt = "exe";
         saveExeFileDialog.Filter = "Executable Files|*.exe";

         // The timer is not started here. buttonViewCode_Click starts it once the code view is
         // shown.
         timer1 = new System.Windows.Threading.DispatcherTimer();
         timer1.Tick += new EventHandler(timer1_Tick);
         timer1.Interval = new System.TimeSpan(0, 0, 2);

         // Collapsed hides the license panel and also gives its space back to the layout.
         if (oem)
            panelLicenseKey.Visibility = Visibility.Visible;
         else
            panelLicenseKey.Visibility = Visibility.Collapsed;
      }

      private void Window_Loaded(object sender, RoutedEventArgs e)
      {
         // Sizing to content and then switching back to Manual fits the height to the initial
         // layout once, while still letting the user resize the window afterwards.
         SizeToContent = SizeToContent.Height;
         SizeToContent = SizeToContent.Manual;

         // Checking the box here raises checkBoxTiffMultiPage_Checked, so the file name preview is
         // rebuilt once the window is loaded.
         checkBoxTiffMultiPage.IsChecked = true;
      }

      /// <summary>
      /// Ends the run window created in the constructor, which the Run flow reuses rather than
      /// closes.
      /// </summary>
      private void Window_Closed(object sender, EventArgs e)
      {
         windowRun.Quit();
      }

      /// <summary>
      /// Checks that JPEG quality is 5 to 100, resolution is 8 to the color-dependent maximum, the
      /// Y resolution is in range for TIFF only, page number digits are 1 to 6, and both timeouts
      /// parse as numbers. MessageBox mode reports the first failure and returns at once. Highlight
      /// mode checks every field, showing or hiding each marker. None only returns the result.
      /// Example: in Highlight mode with quality 3 and digits 9, both markers appear and the result
      /// is false.
      /// </summary>
      private bool ValidateControls(ValidationMode validationMode)
      {
         // Text and selection events already fire while InitializeComponent builds the window,
         // before the markers exist. Reporting valid at that point avoids touching them.
         if (!IsLoaded)
            return true;

         int value;
         // One-bit black and white allows up to 2400 ppi; every other color depth allows up to
         // 1200. Example: a resolution of 1600 fails with Grayscale and passes with B&W.
         int max = GetImageColorEnum() == cnvImageColor.CNV_IMAGE_CLR_BW ? 2400 : 1200;
         double dvalue;
         bool rtn = true;

         // Int32.TryParse fails on empty or non-integer text such as 85.5, and that counts the
         // same as an out-of-range value.
         if (!Int32.TryParse(comboBoxImageQuality.Text, out value) || value < 5 || value > 100)
         {
            rtn = false;
            if (validationMode == ValidationMode.MessageBox)
            {
               MessageBox.Show("'JPEG Quality' must be an integer number between 5 - 100");
               return false;
            }
            else if (validationMode == ValidationMode.Highlight)
               validationImageQuality.Visibility = Visibility.Visible;
         }
         else if (validationMode == ValidationMode.Highlight)
            validationImageQuality.Visibility = Visibility.Hidden;

         // The message takes its caption from the resolution label, which UpdateTiff renames to X
         // Resolution for TIFF.
         if (!Int32.TryParse(comboBoxImageResolution.Text, out value) || value < 8 || value > max)
         {
            rtn = false;
            if (validationMode == ValidationMode.MessageBox)
            {
               MessageBox.Show(String.Format("'{0}' must be an integer number between 8 - {1}", (string)labelImageResolution.Content, max));
               return false;
            }
            else if (validationMode == ValidationMode.Highlight)
               validationImageResolution.Visibility = Visibility.Visible;
         }
         else if (validationMode == ValidationMode.Highlight)
            validationImageResolution.Visibility = Visibility.Hidden;

         // The Y resolution field is visible only for TIFF, so it is checked only then. Index 4
         // means TIFF in every format switch of this class.
         if (comboBoxImageFormat.SelectedIndex == 4) // TIFF
         {
            if (!Int32.TryParse(comboBoxYResolution.Text, out value) || value < 8 || value > max)
            {
               rtn = false;
               if (validationMode == ValidationMode.MessageBox)
               {
                  MessageBox.Show(String.Format("'{0}' must be an integer number between 8 - {1}", (string)labelTiffResolutionY.Content, max));
                  return false;
               }
               else if (validationMode == ValidationMode.Highlight)
                  validationYResolution.Visibility = Visibility.Visible;
            }
            else if (validationMode == ValidationMode.Highlight)
               validationYResolution.Visibility = Visibility.Hidden;
         }

         if (!Int32.TryParse(comboBoxDigits.Text, out value) || value < 1 || value > 6)
         {
            rtn = false;
            if (validationMode == ValidationMode.MessageBox)
            {
               MessageBox.Show("'Minimum page number digits' must be an integer number between 1 - 6");
               return false;
            }
            else if (validationMode == ValidationMode.Highlight)
               validationDigits.Visibility = Visibility.Visible;
         }
         else if (validationMode == ValidationMode.Highlight)
            validationDigits.Visibility = Visibility.Hidden;

         // Timeouts only have to parse; no range is enforced. They are read as minutes and
         // converted to milliseconds later. The text box itself is shaded pink instead of a marker
         // being shown.
         if (!Double.TryParse(textBoxPageTimeout.Text, out dvalue))
         {
            rtn = false;
            if (validationMode == ValidationMode.MessageBox)
            {
               MessageBox.Show("'Page conversion timeout' must be a number");
               return false;
            }
            else if (validationMode == ValidationMode.Highlight)
               textBoxPageTimeout.Background = System.Windows.Media.Brushes.Pink;
         }
         else if (validationMode == ValidationMode.Highlight)
            textBoxPageTimeout.Background = normalTextBoxBackground;

         if (!Double.TryParse(textBoxFileTimeout.Text, out dvalue))
         {
            rtn = false;
            if (validationMode == ValidationMode.MessageBox)
            {
               MessageBox.Show("'File conversion timeout' must be a number");
               return false;
            }
            else if (validationMode == ValidationMode.Highlight)
               textBoxFileTimeout.Background = System.Windows.Media.Brushes.Pink;
         }
         else if (validationMode == ValidationMode.Highlight)
            textBoxFileTimeout.Background = normalTextBoxBackground;

         // In Highlight and None modes this is false if any field failed. In MessageBox mode,
         // reaching this line means every check passed.
         return rtn;
      }

      private void UpdateJpegQuality()
      {
         // The quality controls apply to JPEG output, or to TIFF whose compression text contains
         // JPEG.
         bool isJpeg = comboBoxImageFormat.SelectedIndex == 1 || (comboBoxImageFormat.SelectedIndex == 4 && comboBoxCompression.Text.Contains("JPEG"));

         // Hidden, unlike Collapsed, keeps the controls' layout space, so the rest of the form
         // doesn't shift when the format changes.
         comboBoxImageQuality.Visibility = labelImageQualityRange.Visibility = labelImageQuality.Visibility = isJpeg ? Visibility.Visible : Visibility.Hidden;
      }

      private void UpdateTiff()
      {
         // Only TIFF has separate X and Y resolutions and a multi-page option, so these controls
         // show for index 4 alone.
         bool isTiff = comboBoxImageFormat.SelectedIndex == 4;

         labelPPIY.Visibility = checkBoxTiffMultiPage.Visibility = labelTiffResolutionY.Visibility = comboBoxYResolution.Visibility = isTiff ? Visibility.Visible : Visibility.Hidden;
         // For TIFF the first resolution label is renamed to X Resolution, and validation messages
         // reuse that caption.
         labelImageResolution.Content = isTiff ? "X Resolution" : "Resolution:";
      }

      /// <summary>
      /// Maps the format index to a file extension without a dot, falling back to jpg when nothing
      /// valid is selected. The order 0 BMP, 1 JPEG, 2 PNG, 3 GIF, 4 TIFF is shared by every index
      /// switch in this class, so adding a format means updating all of them.
      /// </summary>
      private string GetOutputExt()
      {
         string outputExt;

         switch(comboBoxImageFormat.SelectedIndex)
         {
            case 0:
               outputExt = "bmp";
               break;
            case 1:
               outputExt = "jpg";
               break;
            case 2:
               outputExt = "png";
               break;
            case 3:
               outputExt = "gif";
               break;
            case 4:
               outputExt = "tif";
               break;
            default:
               outputExt = "jpg";
               break;
         }

         return outputExt;
      }

      /// <summary>
      /// Returns a file dialog filter in description|patterns form for the chosen format, with JPEG
      /// as the fallback. It is passed to the run window and to the generated form designer.
      /// </summary>
      private string GetOutputFilter()
      {
         string filter;

         switch(comboBoxImageFormat.SelectedIndex)
         {
            case 0:
               filter = "BMP Files|*.bmp";
               break;
            case 1:
               filter = "JPEG Files|*.jpg;*.jpeg";
               break;
            case 2:
               filter = "PNG Files|*.png";
               break;
            case 3:
               filter = "GIF Files|*.gif";
               break;
            case 4:
               filter = "TIFF Files|*.tif;*.tiff";
               break;
            default:
               filter = "JPEG Files|*.jpg;*.jpeg";
               break;
         }

         return filter;
      }

      /// <summary>
      /// Unlike GetOutputExt, an unknown index throws here. buttonRun_Click shows the message of
      /// that exception, while the other handlers swallow it.
      /// </summary>
      private cnvImageFormat GetImageFormatEnum()
      {
         switch(comboBoxImageFormat.SelectedIndex)
         {
            case 0:
               return cnvImageFormat.CNV_IMAGE_FMT_BMP;
            case 1:
               return cnvImageFormat.CNV_IMAGE_FMT_JPEG;
            case 2:
               return cnvImageFormat.CNV_IMAGE_FMT_PNG;
            case 3:
               return cnvImageFormat.CNV_IMAGE_FMT_GIF;
            case 4:
               return cnvImageFormat.CNV_IMAGE_FMT_TIFF;
            default:
               throw new Exception("Invalid image format");
         }
      }

      /// <summary>
      /// Returns the enum member's name as text for GenerateMainCode, which emits it through
      /// ArgEnum. Its cases must stay in step with GetImageFormatEnum.
      /// </summary>
      private string GetImageFormatStr()
      {
         switch(comboBoxImageFormat.SelectedIndex)
         {
            case 0:
               return "CNV_IMAGE_FMT_BMP";
            case 1:
               return "CNV_IMAGE_FMT_JPEG";
            case 2:
               return "CNV_IMAGE_FMT_PNG";
            case 3:
               return "CNV_IMAGE_FMT_GIF";
            case 4:
               return "CNV_IMAGE_FMT_TIFF";
            default:
               throw new Exception("Invalid image format");
         }
      }

      /// <summary>
      /// Maps the selected color entry to the converter enum by its display text. The texts must
      /// match the strings added in comboBoxImageFormat_SelectionChanged exactly, or the method
      /// throws. With no selection the index is -1, and the item lookup itself throws.
      /// </summary>
      private cnvImageColor GetImageColorEnum()
      {
         switch((string)comboBoxImageColor.Items[comboBoxImageColor.SelectedIndex])
         {
            case "B&W (1-bit)":
               return cnvImageColor.CNV_IMAGE_CLR_BW;
            case "Grayscale (8-bit)":
               return cnvImageColor.CNV_IMAGE_CLR_GRAY;
            case "Paletted Color (8-bit)":
               return cnvImageColor.CNV_IMAGE_CLR_8BIT;
            case "RGB Color (24-bit)":
               return cnvImageColor.CNV_IMAGE_CLR_24BIT;
            default:
               throw new Exception("Invalid image color");
         }
      }

      /// <summary>
      /// Same mapping as GetImageColorEnum, but read from the combo box's Text and returned as an
      /// enum member name for code generation.
      /// </summary>
      private string GetImageColorStr()
      {
         switch(comboBoxImageColor.Text)
         {
            case "B&W (1-bit)":
               return "CNV_IMAGE_CLR_BW";
            case "Grayscale (8-bit)":
               return "CNV_IMAGE_CLR_GRAY";
            case "Paletted Color (8-bit)":
               return "CNV_IMAGE_CLR_8BIT";
            case "RGB Color (24-bit)":
               return "CNV_IMAGE_CLR_24BIT";
            default:
               throw new Exception("Invalid image color");
         }
      }

      /// <summary>
      /// Lists only the compressions that comboBoxImageColor_SelectionChanged puts in the TIFF
      /// list. The single fixed entries used for PNG and the other non-TIFF formats would throw, so
      /// callers use this only when the format is TIFF.
      /// </summary>
      private cnvTiffCompression GetTiffCompressionEnum()
      {
         switch(comboBoxCompression.Text)
         {
            case "Fax Group 3":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_CCITTFAX3;
            case "Fax Group 4":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_CCITTFAX4;
            case "Fax G3 Class F 204x98":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_CLASSF204X98_G3;
            case "Fax G3 Class F 204x196":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_CLASSF204X196_G3;
            case "Fax G4 Class F 204x98":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_CLASSF204X98_G4;
            case "Fax G4 Class F 204x196":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_CLASSF204X196_G4;
            case "LZW":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_LZW;
            case "Packbits":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_PACKBITS;
            case "Run Length (RLE)":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_CCITTRLE;
            case "JPEG":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_JPEG;
            case "Uncompressed":
               return cnvTiffCompression.CNV_TIFF_COMPRESSION_NONE;
            default:
               throw new Exception("Unknown compression");
         }
      }

      /// <summary>
      /// Name form of the same mapping for GenerateMainCode. Keep both switches in step with the
      /// lists built for TIFF.
      /// </summary>
      private string GetTiffCompressionStr()
      {
         switch(comboBoxCompression.Text)
         {
            case "Fax Group 3":
               return "CNV_TIFF_COMPRESSION_CCITTFAX3";
            case "Fax Group 4":
               return "CNV_TIFF_COMPRESSION_CCITTFAX4";
            case "Fax G3 Class F 204x98":
               return "CNV_TIFF_COMPRESSION_CLASSF204X98_G3";
            case "Fax G3 Class F 204x196":
               return "CNV_TIFF_COMPRESSION_CLASSF204X196_G3";
            case "Fax G4 Class F 204x98":
               return "CNV_TIFF_COMPRESSION_CLASSF204X98_G4";
            case "Fax G4 Class F 204x196":
               return "CNV_TIFF_COMPRESSION_CLASSF204X196_G4";
            case "LZW":
               return "CNV_TIFF_COMPRESSION_LZW";
            case "Packbits":
               return "CNV_TIFF_COMPRESSION_PACKBITS";
            case "Run Length (RLE)":
               return "CNV_TIFF_COMPRESSION_CCITTRLE";
            case "JPEG":
               return "CNV_TIFF_COMPRESSION_JPEG";
            case "Uncompressed":
               return "CNV_TIFF_COMPRESSION_NONE";
            default:
               throw new Exception("Unknown compression");
         }
      }

      /// <summary>
      /// Builds a sample name for the first output file: output, then the separator and a page
      /// number padded with zeros to the minimum digit count, then the extension. The number is
      /// left out only for multi-page TIFF without the single-file page number option. Example:
      /// separator _, 3 digits and JPEG give output_001.jpg, while multi-page TIFF gives
      /// output.tif.
      /// </summary>
      private void UpdateFilenamePreview()
      {
         StringBuilder sb = new StringBuilder();
         sb.Append("output");

         if(comboBoxImageFormat.SelectedIndex != 4 || checkBoxTiffMultiPage.IsChecked != true || checkBoxSingleFilePageNo.IsChecked == true)
         {
            int digits;
            // An unreadable digit count previews a single digit.
            if(!Int32.TryParse(comboBoxDigits.Text, out digits))
               digits = 1;
            sb.Append(comboBoxSeparator.Text);
            // Adds digits - 1 zeros before the 1. For a digit count of 0 or less the loop adds
            // nothing, and the number shows as 1.
            for(int i = 0; i < digits - 1; i++)
               sb.Append('0');
            sb.Append('1');
         }

         string ext = GetOutputExt();
         sb.Append('.');
         sb.Append(ext);

         textBoxFilenamePreview.Text = sb.ToString();
      }

      /// <summary>
      /// Silent mode validates without touching the markers, so background refreshes neither pop up
      /// messages nor change the highlighting.
      /// </summary>
      private bool ValidateProgram(bool showMessages)
      {
         return ValidateControls(showMessages ? ValidationMode.MessageBox : ValidationMode.None);
      }

      /// <summary>
      /// Copies the control values into a settings object for the run window. Each unreadable
      /// number falls back to a default: quality 85, resolution 200, Y resolution equal to X, digit
      /// count 3, page timeout 5 and file timeout 10. GenerateMainCode uses the same defaults, so a
      /// test run and the generated code convert with the same options.
      /// </summary>
      private PDF2ImageSettings GetPDF2ImageSettings()
      {
         PDF2ImageSettings settings = new PDF2ImageSettings();

         // The key is passed only in OEM mode; otherwise an empty string is set.
         settings.LicenseKey = oem ? textBoxLicenseKey.Text : String.Empty;
         settings.ImageFormat = GetImageFormatEnum();
         // Both enum lookups throw on an unknown format or color, and buttonRun_Click shows that
         // message.
         settings.ImageColor = GetImageColorEnum();

         int iValue;
         if (!Int32.TryParse(comboBoxImageQuality.Text, out iValue))
            iValue = 85;
         settings.ImageQuality = iValue;

         // Only TIFF takes its own compression, a separate Y resolution and the multi-page flag.
         // Other formats get no compression, one resolution for both axes and single-page output.
         if (comboBoxImageFormat.SelectedIndex == 4) // TIFF
         {
            settings.TiffCompression = GetTiffCompressionEnum();

            int resX, resY;
            if (!Int32.TryParse(comboBoxImageResolution.Text, out resX))
               resX = 200;
            settings.ResolutionX = resX;

            // An unreadable Y resolution reuses X, so an X of 300 with a blank Y gives 300 by 300.
            if (!Int32.TryParse(comboBoxYResolution.Text, out resY))
               resY = resX;
            settings.ResolutionY = resY;

            settings.MultiPage = checkBoxTiffMultiPage.IsChecked == true;
         }
         else
         {
            settings.TiffCompression = cnvTiffCompression.CNV_TIFF_COMPRESSION_NONE;

            int res;
            if (!Int32.TryParse(comboBoxImageResolution.Text, out res))
               res = 200;
            settings.ResolutionX = settings.ResolutionY = res;

            settings.MultiPage = false;
         }

         settings.AddPageNumberForSingleFileOutput = checkBoxSingleFilePageNo.IsChecked == true;

         int min;
         if (!Int32.TryParse(comboBoxDigits.Text, out min))
            min = 3;
         settings.MinimumPageNumberDigits = min;

         settings.PageNumberSeparator = comboBoxSeparator.Text;

         double dValue;
         if (!Double.TryParse(textBoxPageTimeout.Text, out dValue))
            dValue = 5;
         // The text boxes hold minutes and the settings hold milliseconds: 5 gives 300000 and 1.5
         // gives 90000. The int cast drops any fraction of a millisecond.
         settings.PageConversionTimeout = (int)(dValue * 60000.0);

         if (!Double.TryParse(textBoxFileTimeout.Text, out dValue))
            dValue = 10;
         settings.FileConversionTimeout = (int)(dValue * 60000.0);

         return settings;
      }

      /// <summary>
      /// Produces complete source for one language in three parts: a fixed begin text that reads
      /// the input and output file names, the statements emitted through the code generator, and a
      /// fixed end text. With gui true, C# and VB.NET get a RunProgram method that takes the
      /// converter, plus a Main that either converts two command-line arguments or opens FormRun.
      /// Java, PHP and Python have only one form. Any language name not listed falls to C#.
      /// </summary>
      private string GenerateMainCode(string language, bool gui)
      {
         ICodeGenerator gen;
         string begin;
         string end;

         switch(language)
         {
            case "VB.NET":
               gen = new VBNetGenerator();
               // The Tab calls made before any statement match the begin text's nesting: two
               // levels for VB.NET and Java, three for C# (namespace, class, method). PHP and
               // Python make none because their statements are top level.
               gen.Tab();
               gen.Tab();
               if(!gui)
                  begin = "Imports TORMENEX.easyPDF.PDFConverter\r\n\r\nModule TestPDF2Image\r\n   Sub Main(Args As String())\r\n      If Args.Length <> 2 Then\r\n         Return\r\n      End If\r\n\r\n      Dim inputFileName As String = Args(0)\r\n      Dim outputFileName As String = Args(1)\r\n";
               else
                  begin = "Imports System.Windows.Forms\r\nImports TORMENEX.easyPDF.PDFConverter\r\n\r\nModule TestPDF2Image\r\n   Public Sub RunProgram(converter As PDFConverter, inputFileName As String, outputFileName As String)\r\n";
               // In the gui form, Main creates and disposes the converter around RunProgram and
               // prints PDFConverterException messages. With no arguments it opens FormRun, first
               // calling SetProcessDPIAware when the OS major version is 6 or higher.
               end = gui ? "   End Sub\r\n\r\n   Sub Main(Args As String())\r\n      If Args.Length = 2 Then\r\n         Dim inputFileName As String = Args(0)\r\n         Dim outputFileName As String = Args(1)\r\n         Dim converter As New PDFConverter()\r\n         Try\r\n            RunProgram(converter, inputFileName, outputFileName)\r\n         Catch ex As PDFConverterException\r\n            System.Console.WriteLine(ex.Message)\r\n         Finally\r\n            converter.Dispose()\r\n         End Try\r\n      Else\r\n         If Environment.OSVersion.Version.Major >= 6 Then\r\n            SetProcessDPIAware()\r\n         End If\r\n         Application.EnableVisualStyles()\r\n         Application.SetCompatibleTextRenderingDefault(False)\r\n         Application.Run(New FormRun())\r\n      End If\r\n   End Sub\r\n\r\n   Declare Function SetProcessDPIAware Lib \"user32.dll\" () As Boolean\r\n\r\nEnd Module\r\n" : "   End Sub\r\nEnd Module\r\n";
               break;
            case "Java":
               gen = new JavaGenerator();
               gen.Tab();
               gen.Tab();
               // The Java main turns both arguments into canonical paths before converting.
               begin = "import com.tormenex.easypdf.converter.*;\r\nimport java.io.File;\r\n\r\npublic class TestPDF2Image\r\n{\r\n   public static void main(String[] args) throws Exception\r\n   {\r\n      if(args.length != 2)\r\n         return;\r\n\r\n      File inputFile = new File(args[0]);\r\n      String inputFileName = inputFile.getCanonicalPath();\r\n\r\n      File outputFile = new File(args[1]);\r\n      String outputFileName = outputFile.getCanonicalPath();\r\n\r\n";
               end = "   }\r\n}\r\n";
               break;
            case "PHP":
               gen = new PHPGenerator();
               // The PHP script needs two arguments. It resolves the input with realpath, then
               // rebuilds the output path from the resolved folder plus the file name, because the
               // output file may not exist yet.
               begin = "<?php\r\nrequire(\"easyPDFConverter.php\");\r\n\r\nif(count($argv) < 3)\r\n{\r\n   echo \"Please pass input file name and output file name.\\n\";\r\n   return;\r\n}\r\n$inputFileName = realpath($argv[1]);\r\nif(!file_exists(dirname($argv[2])))\r\n{\r\n   echo \"Invalid output file name.\\n\";\r\n\treturn;\r\n}\r\n$outputFileName = rtrim(realpath(dirname($argv[2])), DIRECTORY_SEPARATOR) . DIRECTORY_SEPARATOR . basename($argv[2]);\r\n\r\n";
               end = "?>\r\n";
               break;
            case "Python":
               gen = new PythonGenerator();
               // Python resolves both paths with os.path.realpath and needs no end text.
               begin = "import easyPDFConverter\r\nimport sys\r\nimport os.path\r\n\r\nif len(sys.argv) < 3:\r\n   print(\"Please pass input file name and output file name.\")\r\n   sys.exit()\r\ninputFileName = os.path.realpath(sys.argv[1])\r\noutputFileName = os.path.realpath(sys.argv[2])\r\n\r\n";
               end = "";
               break;
            default:
               gen = new CsharpGenerator();
               gen.Tab();
               gen.Tab();
               gen.Tab();
               if(!gui)
                  begin = "using TORMENEX.easyPDF.PDFConverter;\r\n\r\nnamespace TestPDF2Image\r\n{\r\n   class Program\r\n   {\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length != 2)\r\n            return;\r\n\r\n         string inputFileName = args[0];\r\n         string outputFileName = args[1];\r\n";
               else
                  begin = "using System;\r\nusing System.Windows.Forms;\r\nusing TORMENEX.easyPDF.PDFConverter;\r\n\r\nnamespace TestPDF2Image\r\n{\r\n   class Program\r\n   {\r\n      public static void RunProgram(PDFConverter converter, string inputFileName, string outputFileName)\r\n      {\r\n";
               end = gui ? "      }\r\n\r\n      [STAThread]\r\n      static void Main(string[] args)\r\n      {\r\n         if(args.Length == 2)\r\n         {\r\n            string inputFileName = args[0];\r\n            string outputFileName = args[1];\r\n            PDFConverter converter = new PDFConverter();\r\n            try\r\n            {\r\n               RunProgram(converter, inputFileName, outputFileName);\r\n            }\r\n            catch(PDFConverterException ex)\r\n            {\r\n               System.Console.WriteLine(ex.Message);\r\n            }\r\n            finally\r\n            {\r\n               converter.Dispose();\r\n            }\r\n         }\r\n         else\r\n         {\r\n            if(Environment.OSVersion.Version.Major >= 6)\r\n               SetProcessDPIAware();\r\n            Application.EnableVisualStyles();\r\n            Application.SetCompatibleTextRenderingDefault(false);\r\n            Application.Run(new FormRun());\r\n         }\r\n      }\r\n\r\n      [System.Runtime.InteropServices.DllImport(\"user32.dll\")]\r\n      private static extern bool SetProcessDPIAware();\r\n   }\r\n}\r\n" : "      }\r\n   }\r\n}\r\n";
               break;
         }

         // The gui templates for C# and VB.NET already create the converter, catch its exception
         // and dispose it in Main. The body therefore declares and guards its own converter only
         // in the other cases.
         if(!gui || language == "Java" || language == "PHP" || language == "Python")
         {
            gen.DeclareAndConstruct("PDFConverter", "converter");
            gen.End();
            gen.Try();
         }

         // The license key line is written only in OEM mode, and only when a key has been typed.
         if(oem)
         {
            string licenseKey = textBoxLicenseKey.Text;
            if(licenseKey.Length > 0)
            {
               gen.SetProperty("converter", "LicenseKey");
               gen.ArgString(licenseKey);
               gen.End();
            }
         }

         // Every statement below follows the same pattern: a generator call starts it, argument
         // calls fill it, and End closes it.
         gen.DeclareAndAssign("PDF2Image", "pdf2image");
         gen.MemberProperty("converter", "PDF2Image");
         gen.End();

         gen.SetProperty("pdf2image", "ImageFormat");
         gen.ArgEnum("cnvImageFormat", GetImageFormatStr());
         gen.End();

         gen.SetProperty("pdf2image", "ImageColor");
         gen.ArgEnum("cnvImageColor", GetImageColorStr());
         gen.End();

         int intValue;
         // Quality is emitted only for JPEG output or for TIFF with JPEG compression, while the
         // settings object always carries it.
         if(comboBoxImageFormat.SelectedIndex == 1 ||
            (comboBoxImageFormat.SelectedIndex == 4 && comboBoxCompression.Text == "JPEG"))
         {
            if (!Int32.TryParse(comboBoxImageQuality.Text, out intValue))
               intValue = 85;
            gen.SetProperty("pdf2image", "ImageQuality");
            gen.ArgInt(intValue);
            gen.End();
         }
         // TIFF sets separate TiffResolutionX and TiffResolutionY properties and the multi-page
         // flag; other formats set a single ImageResolution. This mirrors the split in
         // GetPDF2ImageSettings.
         if(comboBoxImageFormat.SelectedIndex == 4) // TIFF
         {
            gen.SetProperty("pdf2image", "TiffCompression");
            gen.ArgEnum("cnvTiffCompression", GetTiffCompressionStr());
            gen.End();

            int resX;
            if (!Int32.TryParse(comboBoxImageResolution.Text, out resX))
               resX = 200;
            gen.SetProperty("pdf2image", "TiffResolutionX");
            gen.ArgInt(resX);
            gen.End();

            int resY;
            // As in the settings object, an unreadable Y resolution falls back to the X value.
            if (!Int32.TryParse(comboBoxYResolution.Text, out resY))
               resY = resX;
            gen.SetProperty("pdf2image", "TiffResolutionY");
            gen.ArgInt(resY);
            gen.End();

            gen.SetProperty("pdf2image", "TiffMultiPage");
            gen.ArgBool(checkBoxTiffMultiPage.IsChecked == true);
            gen.End();
         }
         else
         {
            int res;
            if (!Int32.TryParse(comboBoxImageResolution.Text, out res))
               res = 200;
            gen.SetProperty("pdf2image", "ImageResolution");
            gen.ArgInt(res);
            gen.End();
         }

         gen.SetProperty("pdf2image", "AddPageNumberForSingleFileOutput");
         gen.ArgBool(checkBoxSingleFilePageNo.IsChecked == true);
         gen.End();

         // intValue is reused here; an unreadable digit count falls back to 3.
         if (!Int32.TryParse(comboBoxDigits.Text, out intValue))
            intValue = 3;
         gen.SetProperty("pdf2image", "MinimumPageNumberDigits");
         gen.ArgInt(intValue);
         gen.End();

         gen.SetProperty("pdf2image", "PageNumberSeparator");
         gen.ArgString(comboBoxSeparator.Text);
         gen.End();

         double dblValue;
         if (!Double.TryParse(textBoxPageTimeout.Text, out dblValue))
            dblValue = 5;
         gen.SetProperty("pdf2image", "PageConversionTimeout");
         // Minutes are converted to milliseconds as in GetPDF2ImageSettings, so a page timeout of
         // 2 is written as 120000.
         gen.ArgInt((int)(dblValue * 60000.0));
         gen.End();

         if (!Double.TryParse(textBoxFileTimeout.Text, out dblValue))
            dblValue = 10;
         gen.SetProperty("pdf2image", "FileConversionTimeout");
         gen.ArgInt((int)(dblValue * 60000.0));
         gen.End();

         // Convert receives the two file name variables declared by the begin text, followed by
         // fixed literal arguments.
         gen.Call("pdf2image", "Convert");
         gen.ArgVariable("inputFileName");
         gen.ArgVariable("outputFileName");
         gen.ArgString("");
         gen.ArgInt(1);
         gen.ArgInt(-1);
         gen.End();

         // Closes the try opened above with a catch that prints the exception message and a
         // finally that disposes the converter, the same shape as the gui Main templates.
         if(!gui || language == "Java" || language == "PHP" || language == "Python")
         {
            gen.Catch("PDFConverterException", "ex");
            gen.WriteExceptionToConsole("ex");
            gen.Finally();
            gen.CallDispose("converter");
            gen.End();
            gen.EndTry();
         }

         // String concatenation turns the generator into its text through ToString.
         return begin + gen + end;
      }

      /// <summary>
      /// Regenerates the console form of the code (gui false) and pushes it into the shared code
      /// page. It always returns true, and exceptions from GenerateMainCode reach the caller.
      /// </summary>
      private bool DoRefreshCode(string language)
      {
         string code = GenerateMainCode(language, false);
         pageCodeView.UpdateCode(code);

         return true;
      }

      /// <summary>
      /// Writes a project for the language into an existing folder. Each branch first checks every
      /// file it is about to create and stops with a warning at the first that already exists, so
      /// nothing is written unless all the names are free. Returns false on such a conflict or when
      /// copying a helper script fails. Other IO exceptions reach SaveProject, which shows them.
      /// </summary>
      private bool DoSaveProject(string language, string path)
      {
         bool success = false;
         // The gui form is saved, so C# and VB.NET projects get both the command-line entry point
         // and the FormRun one.
         string main = GenerateMainCode(language, true);

         if(language == "Java")
         {
            string mainJava = Path.Combine(path, "TestPDF2Image.java");
            string buildBat = Path.Combine(path, "build.bat");
            string runBat = Path.Combine(path, "TestPDF2Image.bat");

            if(File.Exists(mainJava))
            {
               ErrorFileExists(mainJava);
               return false;
            }
            if(File.Exists(buildBat))
            {
               ErrorFileExists(buildBat);
               return false;
            }
            if(File.Exists(runBat))
            {
               ErrorFileExists(runBat);
               return false;
            }

            // The build and run batch files come from ProjectGenerator; only the main class file
            // holds the generated code.
            ProjectGenerator projectGen = new ProjectGenerator();

            File.WriteAllText(mainJava, main);
            File.WriteAllText(buildBat, projectGen.GetJavaBuildBat());
            File.WriteAllText(runBat, projectGen.GetJavaRunBat());

            success = true;
         }
         else if(language == "VB.NET")
         {
            string assemblyInfoVb = Path.Combine(path, "AssemblyInfo.vb");
            string programVb = Path.Combine(path, "TestPDF2Image.vb");
            string mainSln = Path.Combine(path, "TestPDF2Image.sln");
            string mainVbProj = Path.Combine(path, "TestPDF2Image.vbproj");
            string formVb = Path.Combine(path, "FormRun.vb");
            string formDesignerVb = Path.Combine(path, "FormRun.Designer.vb");
            string formResX = Path.Combine(path, "FormRun.resx");

            if(File.Exists(assemblyInfoVb))
            {
               ErrorFileExists(assemblyInfoVb);
               return false;
            }
            if(File.Exists(programVb))
            {
               ErrorFileExists(programVb);
               return false;
            }
            if(File.Exists(formVb))
            {
               ErrorFileExists(formVb);
               return false;
            }
            if(File.Exists(formDesignerVb))
            {
               ErrorFileExists(formDesignerVb);
               return false;
            }
            if(File.Exists(formResX))
            {
               ErrorFileExists(formResX);
               return false;
            }
            if(File.Exists(mainSln))
            {
               ErrorFileExists(mainSln);
               return false;
            }
            if(File.Exists(mainVbProj))
            {
               ErrorFileExists(mainVbProj);
               return false;
            }

            ProjectGenerator projectGen = new ProjectGenerator();

            File.WriteAllText(programVb, main);

            // The designer text takes the output extension and filter, so the generated form's
            // file dialog matches the chosen format.
            File.WriteAllText(formVb, projectGen.GetVbForm());
            File.WriteAllText(formDesignerVb, projectGen.GetVbFormDesigner(GetOutputExt(), GetOutputFilter()));
            File.WriteAllText(formResX, projectGen.GetVisualStudioResx());

            File.WriteAllText(assemblyInfoVb, projectGen.GetVbAssembly());
            File.WriteAllText(mainSln, projectGen.GetVbSln());
            File.WriteAllText(mainVbProj, projectGen.GetVbProj());

            success = true;
         }
         else if(language == "PHP")
         {
            string mainPHP = Path.Combine(path, "TestPDF2Image.php");
            string runBat = Path.Combine(path, "TestPDF2Image.bat");
            string converterPHP = Path.Combine(path, "easyPDFConverter.php");

            if(File.Exists(mainPHP))
            {
               ErrorFileExists(mainPHP);
               return false;
            }
            if(File.Exists(runBat))
            {
               ErrorFileExists(runBat);
               return false;
            }
            if(File.Exists(converterPHP))
            {
               ErrorFileExists(converterPHP);
               return false;
            }

            // The helper script is copied from the install folder, where the constructor found it
            // before offering PHP. A failed copy returns false without a message.
            try
            {
               File.Copy(Path.Combine(programPath, "easyPDFConverter.php"), converterPHP, true);
            }
            catch
            {
               return false;
            }

            File.WriteAllText(mainPHP, main);
            // The batch file passes its first two arguments on as the input and output file names.
            File.WriteAllText(runBat, "@php TestPDF2Image.php %1 %2");

            success = true;
         }
         else if(language == "Python")
         {
            string mainPy = Path.Combine(path, "TestPDF2Image.py");
            string runBat = Path.Combine(path, "TestPDF2Image.bat");
            string converterPy = Path.Combine(path, "easyPDFConverter.py");

            if(File.Exists(mainPy))
            {
               ErrorFileExists(mainPy);
               return false;
            }
            if(File.Exists(runBat))
            {
               ErrorFileExists(runBat);
               return false;
            }
            if(File.Exists(converterPy))
            {
               ErrorFileExists(converterPy);
               return false;
            }

            try
            {
               // Same copy step as for PHP; the Python entry exists only when this script was
               // found at startup.
               File.Copy(Path.Combine(programPath, "easyPDFConverter.py"), converterPy, true);
            }
            catch
            {
               return false;
            }

            File.WriteAllText(mainPy, main);
            File.WriteAllText(runBat, "@python TestPDF2Image.py %1 %2");

            success = true;
         }
         else
         {
            // Same layout as the VB.NET branch: Program.cs holds the generated code, and every
            // other file comes from ProjectGenerator.
            string assemblyInfoCs = Path.Combine(path, "AssemblyInfo.cs");
            string programCs = Path.Combine(path, "Program.cs");
            string mainSln = Path.Combine(path, "TestPDF2Image.sln");
            string mainCsProj = Path.Combine(path, "TestPDF2Image.csproj");
            string formCs = Path.Combine(path, "FormRun.cs");
            string formDesignerCs = Path.Combine(path, "FormRun.Designer.cs");
            string formResX = Path.Combine(path, "FormRun.resx");

            if(File.Exists(assemblyInfoCs))
            {
               ErrorFileExists(assemblyInfoCs);
               return false;
            }
            if(File.Exists(programCs))
            {
               ErrorFileExists(programCs);
               return false;
            }
            if(File.Exists(formCs))
            {
               ErrorFileExists(formCs);
               return false;
            }
            if(File.Exists(formDesignerCs))
            {
               ErrorFileExists(formDesignerCs);
               return false;
            }
            if(File.Exists(formResX))
            {
               ErrorFileExists(formResX);
               return false;
            }
            if(File.Exists(mainSln))
            {
               ErrorFileExists(mainSln);
               return false;
            }
            if(File.Exists(mainCsProj))
            {
               ErrorFileExists(mainCsProj);
               return false;
            }

            ProjectGenerator projectGen = new ProjectGenerator();

            File.WriteAllText(programCs, main);

            File.WriteAllText(formCs, projectGen.GetCsForm());
            File.WriteAllText(formDesignerCs, projectGen.GetCsFormDesigner(GetOutputExt(), GetOutputFilter()));
            File.WriteAllText(formResX, projectGen.GetVisualStudioResx());

            File.WriteAllText(assemblyInfoCs, projectGen.GetCsAssembly());
            File.WriteAllText(mainSln, projectGen.GetCsSln());
            File.WriteAllText(mainCsProj, projectGen.GetCsProj());

            success = true;
         }

         return success;
      }

      /// <summary>
      /// Compiles an executable from four sources: the assembly info, FormRun, its designer built
      /// with the output extension and filter, and the gui form of the C# code. The converter
      /// assembly is referenced from ProjectGenerator's install folder, alongside the framework
      /// assemblies that Windows Forms needs.
      /// </summary>
      private bool DoBuildExe(string exeFilename)
      {
         ProjectGenerator projectGen = new ProjectGenerator();

         Microsoft.CSharp.CSharpCodeProvider provider = new CSharpCodeProvider();
         CompilerParameters csCompilerParameters = new CompilerParameters();
         csCompilerParameters.ReferencedAssemblies.Add(ProjectGenerator.GetInstallDir() + @"\TORMENEX.easyPDF.PDFConverter.dll");
         csCompilerParameters.ReferencedAssemblies.Add("System.dll");
         csCompilerParameters.ReferencedAssemblies.Add("System.Drawing.dll");
         csCompilerParameters.ReferencedAssemblies.Add("System.Windows.Forms.dll");
         csCompilerParameters.GenerateExecutable = true;
         // Builds an optimized 32-bit Windows application that opens no console window.
         csCompilerParameters.CompilerOptions = "/optimize /platform:x86 /target:winexe";
         csCompilerParameters.OutputAssembly = exeFilename;
         CompilerResults report = provider.CompileAssemblyFromSource(csCompilerParameters, projectGen.GetCsAssembly(), projectGen.GetCsForm(), projectGen.GetCsFormDesigner(GetOutputExt(), GetOutputFilter()), GenerateMainCode("C#", true));

         // Success means the compiler left nothing in Errors. The individual messages are not
         // shown to the user.
         return report.Errors.Count == 0;
      }

      /// <summary>
      /// Asks where to save the executable, copies the converter DLL beside it, then builds.
      /// Exceptions from either step are shown as a failed build.
      /// </summary>
      private void BuildExe()
      {
         // Defaults to the desktop and TestPDF2Image.exe only the first time; later builds reuse
         // the dialog's last choice.
         if (saveExeFileDialog.FileName.Length == 0)
         {
            string desktopPath = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            saveExeFileDialog.InitialDirectory = desktopPath;
            saveExeFileDialog.FileName = "TestPDF2Image.exe";
         }
         bool? result = saveExeFileDialog.ShowDialog();
         if (result == true)
         {
            try
            {
               // The DLL is copied before compiling, so a failed copy is reported like a failed build.
               File.Copy(Path.Combine(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location), "TORMENEX.easyPDF.PDFConverter.dll"), Path.Combine(Path.GetDirectoryName(saveExeFileDialog.FileName), "TORMENEX.easyPDF.PDFConverter.dll"), true);
               if (DoBuildExe(saveExeFileDialog.FileName))
                  MessageBox.Show("Your executable has been successfully created.", "Build Exe Done", MessageBoxButton.OK, MessageBoxImage.Asterisk);
               else
                  MessageBox.Show("Your executable could not be created!", "Build Exe Failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
            catch(Exception ex)
            {
               MessageBox.Show(ex.Message, "Build Exe Failed", MessageBoxButton.OK, MessageBoxImage.Error);
            }
         }
      }

      private void ErrorFileExists(string filename)
      {
         // Only the file name is shown. DoSaveProject returns false right after, before anything
         // has been written.
         MessageBox.Show(String.Format("Could not save project.\n'{0}' already exists.\n\nIn order to prevent accidental code overwrite, please try again and select an empty folder.", Path.GetFileName(filename)), "Overwrite Warning", MessageBoxButton.OK, MessageBoxImage.Error);
      }

      /// <summary>
      /// Lets the user pick a folder, creates it if it is missing, and writes the project for the
      /// current language. On success, and if the user asked for it, the folder is then opened in
      /// the shell.
      /// </summary>
      public void SaveProject()
      {
         WindowSaveProject dlg = new WindowSaveProject();
         dlg.Owner = this;

         bool? result = dlg.ShowDialog();
         if (result == true)
         {
            try
            {
               if (!Directory.Exists(dlg.SelectedPath))
                  Directory.CreateDirectory(dlg.SelectedPath);
               // The folder is opened only when DoSaveProject reports success, so a conflict
               // warning isn't followed by a shell window.
               if (DoSaveProject(comboBoxLangauge.Text, dlg.SelectedPath) && dlg.OpenAfterSave)
               {
                  try
                  {
                     // Opening the folder is optional, so a failure here is ignored rather than
                     // reported as a save error.
                     System.Diagnostics.Process.Start(dlg.SelectedPath);
                  }
                  catch
                  {
                  }
               }
            }
            catch(Exception ex)
            {
               MessageBox.Show(ex.Message, "Error Saving Project", MessageBoxButton.OK, MessageBoxImage.Error);
            }
         }
      }

      /// <summary>
      /// Rebuilds the color list for the new format, keeping the previous color when the format
      /// supports it or else the nearest one. Examples: Paletted Color moving from PNG to JPEG
      /// becomes RGB, B&amp;W moving to JPEG becomes Grayscale, and RGB moving to GIF becomes
      /// Paletted Color. It then fixes the compression for non-TIFF formats and refreshes
      /// visibility and the preview.
      /// </summary>
      private void comboBoxImageFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            // Read before the list is cleared, so the old choice is still known after the list is
            // rebuilt.
            string oldSelection = comboBoxImageColor.Text;
            comboBoxImageColor.Items.Clear();
    
            switch(comboBoxImageFormat.SelectedIndex)
            {
               case 0: // BMP
               case 2: // PNG
               case 4: // TIFF
                  comboBoxImageColor.Items.Add("B&W (1-bit)");
                  comboBoxImageColor.Items.Add("Grayscale (8-bit)");
                  comboBoxImageColor.Items.Add("Paletted Color (8-bit)");
                  comboBoxImageColor.Items.Add("RGB Color (24-bit)");
                  // Setting SelectedIndex on the rebuilt list raises
                  // comboBoxImageColor_SelectionChanged, which fills the compression list when the
                  // format is TIFF.
                  switch(oldSelection)
                  {
                     case "B&W (1-bit)":
                        comboBoxImageColor.SelectedIndex = 0;
                        break;
                     case "Grayscale (8-bit)":
                        comboBoxImageColor.SelectedIndex = 1;
                        break;
                     case "Paletted Color (8-bit)":
                        comboBoxImageColor.SelectedIndex = 2;
                        break;
                     case "RGB Color (24-bit)":
                        comboBoxImageColor.SelectedIndex = 3;
                        break;
                     default:
                        // With no usable previous color, the full-color entry is chosen.
                        comboBoxImageColor.SelectedIndex = 3;
                        break;
                  }
                  break;
               case 1: // JPEG
                  comboBoxImageColor.Items.Add("Grayscale (8-bit)");
                  comboBoxImageColor.Items.Add("RGB Color (24-bit)");
                  switch(oldSelection)
                  {
                     case "B&W (1-bit)":
                     case "Grayscale (8-bit)":
                        comboBoxImageColor.SelectedIndex = 0;
                        break;
                     case "Paletted Color (8-bit)":
                     case "RGB Color (24-bit)":
                        comboBoxImageColor.SelectedIndex = 1;
                        break;
                     default:
                        comboBoxImageColor.SelectedIndex = 1;
                        break;
                  }
                  break;
               case 3: // GIF
                  comboBoxImageColor.Items.Add("B&W (1-bit)");
                  comboBoxImageColor.Items.Add("Grayscale (8-bit)");
                  comboBoxImageColor.Items.Add("Paletted Color (8-bit)");
                  switch(oldSelection)
                  {
                     case "B&W (1-bit)":
                        comboBoxImageColor.SelectedIndex = 0;
                        break;
                     case "Grayscale (8-bit)":
                        comboBoxImageColor.SelectedIndex = 1;
                        break;
                     case "Paletted Color (8-bit)":
                     case "RGB Color (24-bit)":
                        comboBoxImageColor.SelectedIndex = 2;
                        break;
                     default:
                        comboBoxImageColor.SelectedIndex = 2;
                        break;
                  }
                  break;
            }

            // Non-TIFF formats get one fixed compression, shown disabled. TIFF only enables the
            // box and leaves its contents to the color handler.
            switch(comboBoxImageFormat.SelectedIndex)
            {
               case 0:
                  comboBoxCompression.Items.Clear();
                  comboBoxCompression.Items.Add("Uncompressed");
                  comboBoxCompression.SelectedIndex = 0;
                  labelCompression.IsEnabled = comboBoxCompression.IsEnabled = false;
                  break;
               case 1:
                  comboBoxCompression.Items.Clear();
                  comboBoxCompression.Items.Add("JPEG");
                  comboBoxCompression.SelectedIndex = 0;
                  labelCompression.IsEnabled = comboBoxCompression.IsEnabled = false;
                  break;
               case 2:
                  comboBoxCompression.Items.Clear();
                  comboBoxCompression.Items.Add("Flate");
                  comboBoxCompression.SelectedIndex = 0;
                  labelCompression.IsEnabled = comboBoxCompression.IsEnabled = false;
                  break;
               case 3:
                  comboBoxCompression.Items.Clear();
                  comboBoxCompression.Items.Add("LZW");
                  comboBoxCompression.SelectedIndex = 0;
                  labelCompression.IsEnabled = comboBoxCompression.IsEnabled = false;
                  break;
               case 4:
                  labelCompression.IsEnabled = comboBoxCompression.IsEnabled = true;
                  break;
            }

            // Run last, after both lists are settled, because UpdateJpegQuality reads the
            // compression text.
            UpdateJpegQuality();
            UpdateTiff();
            UpdateFilenamePreview();
         }
         catch
         {
            // An exception while the lists are half rebuilt ends the update without a message.
            return;
         }
      }

      /// <summary>
      /// For TIFF, lists the compressions allowed for the chosen color depth and picks a default:
      /// Fax Group 4 for B&amp;W, JPEG for Grayscale and RGB, LZW for Paletted Color. For every
      /// format it then updates the ppi range labels and revalidates, because the resolution limit
      /// depends on the color.
      /// </summary>
      private void comboBoxImageColor_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            if(comboBoxImageFormat.SelectedIndex == 4) // TIFF
            {
               comboBoxCompression.Items.Clear();
               switch(comboBoxImageColor.SelectedIndex)
               {
                  case 0: // B&W
                     comboBoxCompression.Items.Add("Fax Group 3");
                     comboBoxCompression.Items.Add("Fax Group 4");
                     comboBoxCompression.Items.Add("Fax G3 Class F 204x98");
                     comboBoxCompression.Items.Add("Fax G3 Class F 204x196");
                     comboBoxCompression.Items.Add("Fax G4 Class F 204x98");
                     comboBoxCompression.Items.Add("Fax G4 Class F 204x196");
                     comboBoxCompression.Items.Add("LZW");
                     comboBoxCompression.Items.Add("Packbits");
                     comboBoxCompression.Items.Add("Run Length (RLE)");
                     comboBoxCompression.Items.Add("Uncompressed");
                     comboBoxCompression.SelectedIndex = 1; // Fax Group 4
                     break;
                  case 1: // Grayscale (8-bit)
                  case 3: // RGB
                     comboBoxCompression.Items.Add("JPEG");
                     comboBoxCompression.Items.Add("LZW");
                     comboBoxCompression.Items.Add("Packbits");
                     comboBoxCompression.Items.Add("Uncompressed");
                     comboBoxCompression.SelectedIndex = 0;
                     break;
                  case 2: // Paletted Color (8-bit)
                     comboBoxCompression.Items.Add("LZW");
                     comboBoxCompression.Items.Add("Packbits");
                     comboBoxCompression.Items.Add("Uncompressed");
                     comboBoxCompression.SelectedIndex = 0;
                     break;
                  default:
                     comboBoxCompression.Items.Add("Uncompressed");
                     comboBoxCompression.SelectedIndex = 0;
                     break;
               }
               // A new default compression can switch JPEG on or off, so quality visibility is
               // refreshed here too.
               UpdateJpegQuality();
            }
            int max = GetImageColorEnum() == cnvImageColor.CNV_IMAGE_CLR_BW ? 2400 : 1200;
            // Example: B&W shows ppi (8 - 2400); any other depth shows ppi (8 - 1200).
            labelPPIX.Content = labelPPIY.Content = String.Format("ppi (8 - {0})", max);
            ValidateControls(ValidationMode.Highlight);
         }
         catch
         {
            return;
         }
      }

      /// <summary>
      /// Acts on the newly selected compression. Class F fax modes force a fixed 204 by 98 or 204
      /// by 196 resolution and lock the fields; any other choice restores the user's last
      /// resolutions and unlocks them.
      /// </summary>
      private void comboBoxCompression_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            // AddedItems is empty when the list is cleared, so this throws, and the outer catch
            // ignores that case.
            string comp = (string)e.AddedItems[0];

            if(comp.Contains("Class F 204x98"))
            {
               try
               {
                  // userChanging is cleared around the preset writes so the TextChanged handlers
                  // keep lastXRes and lastYRes, and the finally resets it even if a write throws.
                  // Example: the user sets 300 by 300, picks a Class F mode, then picks LZW, and
                  // 300 by 300 comes back.
                  userChanging = false;
                  comboBoxImageResolution.Text = "204";
                  comboBoxYResolution.Text = "98";
                  comboBoxImageResolution.IsEnabled = labelImageResolution.IsEnabled = comboBoxYResolution.IsEnabled = labelTiffResolutionY.IsEnabled = labelPPIX.IsEnabled = labelPPIY.IsEnabled = false;
               }
               finally
               {
                  userChanging = true;
               }
            }
            else if(comp.Contains("Class F 204x196"))
            {
               try
               {
                  userChanging = false;
                  comboBoxImageResolution.Text = "204";
                  comboBoxYResolution.Text = "196";
                  comboBoxImageResolution.IsEnabled = labelImageResolution.IsEnabled = comboBoxYResolution.IsEnabled = labelTiffResolutionY.IsEnabled = labelPPIX.IsEnabled = labelPPIY.IsEnabled = false;
               }
               finally
               {
                  userChanging = true;
               }
            }
            else
            {
               try
               {
                  userChanging = false;
                  // Restores the values typed before a Class F mode, or 200 by 200 if none were
                  // typed.
                  comboBoxImageResolution.Text = lastXRes;
                  comboBoxYResolution.Text = lastYRes;
                  comboBoxImageResolution.IsEnabled = labelImageResolution.IsEnabled = comboBoxYResolution.IsEnabled = labelTiffResolutionY.IsEnabled = labelPPIX.IsEnabled = labelPPIY.IsEnabled = true;
               }
               finally
               {
                  userChanging = true;
               }
            }
         }
         catch
         {
         }
      }

      /// <summary>
      /// Revalidates on every edit. When the user typed the text, it is also remembered for
      /// restoring after a Class F mode.
      /// </summary>
      private void comboBoxImageResolution_TextChanged(object sender, TextChangedEventArgs e)
      {
         ValidateControls(ValidationMode.Highlight);

         if (userChanging)
            lastXRes = comboBoxImageResolution.Text;
      }

      /// <summary>
      /// Y counterpart of comboBoxImageResolution_TextChanged, feeding lastYRes.
      /// </summary>
      private void comboBoxYResolution_TextChanged(object sender, TextChangedEventArgs e)
      {
         ValidateControls(ValidationMode.Highlight);

         if (userChanging)
            lastYRes = comboBoxYResolution.Text;
      }

      /// <summary>
      /// Both check boxes decide whether the preview file name carries a page number, so each
      /// refreshes the preview.
      /// </summary>
      private void checkBoxTiffMultiPage_Checked(object sender, RoutedEventArgs e)
      {
         UpdateFilenamePreview();
         ValidateControls(ValidationMode.Highlight);
      }

      private void checkBoxSingleFilePageNo_Checked(object sender, RoutedEventArgs e)
      {
         UpdateFilenamePreview();
         ValidateControls(ValidationMode.Highlight);
      }

      /// <summary>
      /// The digit count changes the zero padding shown in the preview.
      /// </summary>
      private void comboBoxDigits_TextChanged(object sender, TextChangedEventArgs e)
      {
         UpdateFilenamePreview();
         ValidateControls(ValidationMode.Highlight);
      }

      /// <summary>
      /// Shared TextChanged handler for fields that only need revalidating.
      /// </summary>
      private void textBoxValidate_TextChanged(object sender, TextChangedEventArgs e)
      {
         ValidateControls(ValidationMode.Highlight);
      }

      /// <summary>
      /// Validates with message boxes, sets up the shared run window and shows it modally. Failures
      /// before the dialog end the click silently. Errors while building the settings, such as an
      /// unknown format or color, are shown with their message.
      /// </summary>
      private void buttonRun_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            if(!ValidateProgram(true))
               return;

            windowRun.Owner = this;
            windowRun.SetOutputFileType(GetOutputExt(), GetOutputFilter());
         }
         catch
         {
            return;
         }

         try
         {
            windowRun.SetPDF2ImageSettings(GetPDF2ImageSettings());
            windowRun.ShowDialog();
         }
         catch(Exception ex)
         {
            MessageBox.Show(ex.Message, "Error With Your Settings", MessageBoxButton.OK, MessageBoxImage.Error);
         }
      }

      /// <summary>
      /// Validates with message boxes, then builds. BuildExe reports its own errors, and anything
      /// else is swallowed.
      /// </summary>
      private void buttonBuild_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            if(!ValidateProgram(true))
               return;

            BuildExe();
         }
         catch
         {
         }
      }

      private void comboBoxLangauge_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         try
         {
            // Reads the Content of the newly selected ComboBoxItem directly, then refreshes the
            // code for it. RefreshCode does nothing while the code view is hidden.
            string item = (string)((ComboBoxItem)comboBoxLangauge.Items[comboBoxLangauge.SelectedIndex]).Content;
            RefreshCode(item);
         }
         catch
         {
         }
      }

      /// <summary>
      /// Saves only when every field passes the message-box validation.
      /// </summary>
      private void buttonSaveProject_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            if (!ValidateProgram(true))
               return;

            SaveProject();
         }
         catch
         {
         }
      }

      /// <summary>
      /// Generates code for the current language, shows it in the frame, enlarges the window to
      /// make room for the code area, and starts the refresh timer.
      /// </summary>
      private void buttonViewCode_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            if (!ValidateProgram(true))
               return;
            try
            {
               if (!DoRefreshCode(comboBoxLangauge.Text))
                  return;
            }
            catch(Exception ex)
            {
               MessageBox.Show(ex.Message, "Error Generating Code", MessageBoxButton.OK, MessageBoxImage.Error);
               return;
            }

            frameCodeView.Navigate(pageCodeView);
            frameCodeView.Visibility = Visibility.Visible;
            // The new height is the toolbar plus the main panel plus 270 units for the code frame.
            Height = toolBar.ActualHeight + mainPanel.ActualHeight + 270;

            // The timer is not stopped anywhere in this class. Each tick relies on RefreshCode's
            // visibility check.
            timer1.Start();

         }
         catch
         {
         }
      }

      /// <summary>
      /// Background refresh: it skips work while the code view is hidden and validates silently.
      /// Invalid input therefore leaves the last generated code on screen without any message.
      /// </summary>
      private void RefreshCode(string langauge)
      {
         try
         {
            if (frameCodeView.Visibility != Visibility.Visible)
               return;

            if (!ValidateProgram(false))
               return;

            DoRefreshCode(langauge);
         }
         catch
         {
         }
      }

      /// <summary>
      /// Every two seconds, regenerates code for the language whose text the combo box currently
      /// shows.
      /// </summary>
      private void timer1_Tick(object sender, EventArgs e)
      {
         try
         {
            RefreshCode(comboBoxLangauge.Text);
         }
         catch
         {
         }
      }
   }
}
