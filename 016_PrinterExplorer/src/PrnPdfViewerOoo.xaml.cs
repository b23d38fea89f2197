/*
 * Binds a page of three combo boxes and three check boxes to the PDF viewer options of the easyPDF
 * printer settings. SettingsToForm loads a PDFSetting into the controls. SettingsFromForm writes
 * the controls back into a print job's PDFSetting. GenerateCode emits the equivalent
 * property-setting calls through an ICodeGenerator instead of applying them. All three share one
 * position mapping: a combo box index picks the enum value at that position in a local array, and
 * SettingsToForm maps each enum value back to that position, so the arrays and the switch
 * statements must keep the same order.
 */
using System.Windows;
using System.Windows.Controls;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    /// <summary>
    /// Interaction logic for PrnPdfViewerOoo.xaml
    /// </summary>
    public partial class PrnPdfViewerOoo : System.Windows.Controls.Page
    {
        public PrnPdfViewerOoo()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Has nothing to check, so it reports success for every validation mode and ignores the
        /// close callback.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // Enum member names listed in the same order as the arrays in SettingsFromForm, so a
            // selected index yields the same value whether code is generated or settings are
            // applied. Each combo box needs a selection, since an index of -1 falls outside these
            // arrays.
            string[] panel =
            {
                "PRN_VIEWER_PANEL_NONE",
                "PRN_VIEWER_PANEL_BOOKMARK",
                "PRN_VIEWER_PANEL_PAGES",

            };
            string[] pageLayout =
            {
                "PRN_VIEWER_PAGE_LAYOUT_DEFAULT",
                "PRN_VIEWER_PAGE_LAYOUT_SINGLE",
                "PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS",
                "PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING",
            };
            string[] magnification =
            {
                "PRN_VIEWER_MAGNIFICATION_DEFAULT",
                "PRN_VIEWER_MAGNIFICATION_FITPAGE",
                "PRN_VIEWER_MAGNIFICATION_FITWIDTH",
                "PRN_VIEWER_MAGNIFICATION_FITVISIBLE",
            };
            // Each property is written the same way: a SetProperty call, its single argument, then
            // End.
            code.SetProperty("pdfSettings", "ViewerPanel");
            code.ArgEnum("prnViewerPanel", panel[comboBoxPanel.SelectedIndex]);
            code.End();
            code.SetProperty("pdfSettings", "ViewerPageLayout");
            code.ArgEnum("prnViewerPageLayout", pageLayout[comboBoxPageLayout.SelectedIndex]);
            code.End();
            code.SetProperty("pdfSettings", "ViewerMagnification");
            code.ArgEnum("prnViewerMagnification", magnification[comboBoxMagnification.SelectedIndex]);
            code.End();
            code.SetProperty("pdfSettings", "ViewerHideMenuBar");
            // IsChecked is a nullable bool, and comparing it with true turns the indeterminate
            // state (null) into false.
            code.ArgBool(checkBoxHideMenu.IsChecked == true ? true : false);
            code.End();
            code.SetProperty("pdfSettings", "ViewerHideToolBar");
            code.ArgBool(checkBoxHideToolbar.IsChecked == true ? true : false);
            code.End();
            code.SetProperty("pdfSettings", "ViewerHideWinControls");
            code.ArgBool(checkBoxHideWinControls.IsChecked == true ? true : false);
            code.End();
        }

        public void SettingsFromForm(PrintJob printjob, string formSubtype, bool oem)
        {
            prnViewerPanel[] panel =
            {
                prnViewerPanel.PRN_VIEWER_PANEL_NONE,
                prnViewerPanel.PRN_VIEWER_PANEL_BOOKMARK,
                prnViewerPanel.PRN_VIEWER_PANEL_PAGES,
            };
            prnViewerPageLayout[] pageLayout =
            {
                prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_DEFAULT,
                prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_SINGLE,
                prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS,
                prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING,
            };
            prnViewerMagnification[] magnification =
            {
                prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_DEFAULT,
                prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITPAGE,
                prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITWIDTH,
                prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITVISIBLE,
            };
            // Only the PDFSetting of the given print job changes; formSubtype and oem are not used
            // here.
            PDFSetting settings = printjob.PDFSetting;
            settings.ViewerPanel = panel[comboBoxPanel.SelectedIndex];
            settings.ViewerPageLayout = pageLayout[comboBoxPageLayout.SelectedIndex];
            settings.ViewerMagnification = magnification[comboBoxMagnification.SelectedIndex];
            settings.ViewerHideMenuBar = checkBoxHideMenu.IsChecked == true ? true : false;
            settings.ViewerHideToolBar = checkBoxHideToolbar.IsChecked == true ? true : false;
            settings.ViewerHideWinControls = checkBoxHideWinControls.IsChecked == true ? true : false;
        }

        public void SettingsToForm(PDFSetting settings)
        {
            int panel;
            // The default label shares the None case, so any panel value without its own case
            // selects index 0.
            switch (settings.ViewerPanel)
            {
                default:
                case prnViewerPanel.PRN_VIEWER_PANEL_NONE: panel = 0; break;
                case prnViewerPanel.PRN_VIEWER_PANEL_BOOKMARK: panel = 1; break;
                case prnViewerPanel.PRN_VIEWER_PANEL_PAGES: panel = 2; break;
                // Layers has no combo box entry and shows as None; saving the page afterwards
                // writes None.
                case prnViewerPanel.PRN_VIEWER_PANEL_LAYERS: panel = 0; break;
            }
            int pageLayout;
            switch (settings.ViewerPageLayout)
            {
                // As with the panel, a layout value with no case of its own maps to index 0; the
                // magnification switch below does the same.
                default:
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_DEFAULT: pageLayout = 0; break;
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_SINGLE: pageLayout = 1; break;
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS: pageLayout = 2; break;
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING: pageLayout = 3; break;
            }
            int magnification;
            switch (settings.ViewerMagnification)
            {
                default:
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_DEFAULT: magnification = 0; break;
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITPAGE: magnification = 1; break;
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITWIDTH: magnification = 2; break;
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITVISIBLE: magnification = 3; break;
            }
            // Assumes each combo box holds enough items for the highest index the switches can
            // produce: 2 for the panel, 3 for layout and 3 for magnification.
            comboBoxPanel.SelectedIndex = panel;
            comboBoxPageLayout.SelectedIndex = pageLayout;
            comboBoxMagnification.SelectedIndex = magnification;
            checkBoxHideMenu.IsChecked = settings.ViewerHideMenuBar;
            checkBoxHideToolbar.IsChecked = settings.ViewerHideToolBar;
            checkBoxHideWinControls.IsChecked = settings.ViewerHideWinControls;
        }
    }
}
