/*
 * Moves PDF viewer preferences between the page's controls and printer settings. These cover the
 * opening panel, page layout, magnification, print scaling, and whether the menu bar, toolbar and
 * window controls are hidden. GenerateCode emits the assignments as code, SettingsFromForm writes
 * the same values onto a print job's PDFSetting, and SettingsToForm reads a PDFSetting back into
 * the controls. Each combo box selection is kept three times: as enum names, as enum values and as
 * switch cases. All three must follow the order of the combo box items, or a choice would save as
 * a different setting than it loads from.
 */
using System.Windows.Controls;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    public partial class PrnPdfViewer : Page
    {
        public PrnPdfViewer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Accepts the page without checking anything. The lists below are indexed by
        /// SelectedIndex, so each combo box needs a selection of 0 or more before code is generated
        /// or settings are applied.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;            
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // Enum names in combo box order; index 0 of each list is the default or none entry,
            // which SettingsToForm also falls back to.
            string[] prnViewerPanel = new string[] { "PRN_VIEWER_PANEL_NONE", "PRN_VIEWER_PANEL_BOOKMARK", "PRN_VIEWER_PANEL_PAGES", "PRN_VIEWER_PANEL_LAYERS", "PRN_VIEWER_PANEL_ATTACHMENTS" };
            string[] prnViewerPageLayout = new string[] { "PRN_VIEWER_PAGE_LAYOUT_DEFAULT", "PRN_VIEWER_PAGE_LAYOUT_SINGLE", "PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS", "PRN_VIEWER_PAGE_LAYOUT_FACING", "PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING" };
            string[] prnViewerMagnification = new string[] { "PRN_VIEWER_MAGNIFICATION_DEFAULT", "PRN_VIEWER_MAGNIFICATION_FITPAGE", "PRN_VIEWER_MAGNIFICATION_FITWIDTH", "PRN_VIEWER_MAGNIFICATION_FITVISIBLE" };
            string[] prnViewerPrintScaling = new string[] { "PRN_VIEWER_PRINT_SCALING_DEFAULT", "PRN_VIEWER_PRINT_SCALING_NONE" };
            
            // Each setting is emitted as a SetProperty call, one argument and End; omitting End
            // would leave that statement open for the next one.
            code.SetProperty("pdfSettings", "ViewerPanel");
            code.ArgEnum("prnViewerPanel", prnViewerPanel[comboBoxPanel.SelectedIndex]);
            code.End();

            code.SetProperty("pdfSettings", "ViewerPageLayout");
            code.ArgEnum("prnViewerPageLayout", prnViewerPageLayout[comboBoxPageLayout.SelectedIndex]);
            code.End();

            code.SetProperty("pdfSettings", "ViewerMagnification");
            code.ArgEnum("prnViewerMagnification", prnViewerMagnification[comboBoxMagnification.SelectedIndex]);
            code.End();

            code.SetProperty("pdfSettings", "ViewerPrintScaling");
            code.ArgEnum("prnViewerPrintScaling", prnViewerPrintScaling[comboBoxPrintScaling.SelectedIndex]);
            code.End();

            code.SetProperty("pdfSettings", "ViewerHideMenuBar");
            // IsChecked is a nullable bool; comparing it with true turns an indeterminate state
            // into false.
            code.ArgBool(checkBoxHideMenu.IsChecked == true);
            code.End();

            code.SetProperty("pdfSettings", "ViewerHideToolBar");
            code.ArgBool(checkBoxHideToolbar.IsChecked == true);
            code.End();

            code.SetProperty("pdfSettings", "ViewerHideWinControls");
            code.ArgBool(checkBoxHideWinControls.IsChecked == true);
            code.End();
        }

        public void SettingsFromForm(PrintJob printjob, string formSubtype, bool oem)
        {
            // These arrays follow the same order as the name lists in GenerateCode, so a given
            // combo index yields the same setting whether it is applied directly or emitted as
            // code.
            prnViewerPanel[] panels = new prnViewerPanel[] { prnViewerPanel.PRN_VIEWER_PANEL_NONE, prnViewerPanel.PRN_VIEWER_PANEL_BOOKMARK, prnViewerPanel.PRN_VIEWER_PANEL_PAGES, prnViewerPanel.PRN_VIEWER_PANEL_LAYERS, prnViewerPanel.PRN_VIEWER_PANEL_ATTACHMENTS };
            prnViewerPageLayout[] pageLayouts = new prnViewerPageLayout[] { prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_DEFAULT, prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_SINGLE, prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS, prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_FACING, prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING };
            prnViewerMagnification[] magnifications = new prnViewerMagnification[] { prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_DEFAULT, prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITPAGE, prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITWIDTH, prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITVISIBLE }; 
            prnViewerPrintScaling[] printScalings = new prnViewerPrintScaling[] { prnViewerPrintScaling.PRN_VIEWER_PRINT_SCALING_DEFAULT, prnViewerPrintScaling.PRN_VIEWER_PRINT_SCALING_NONE };

            PDFSetting pdfSettings = printjob.PDFSetting;

            pdfSettings.ViewerPanel = panels[comboBoxPanel.SelectedIndex];
            pdfSettings.ViewerPageLayout = pageLayouts[comboBoxPageLayout.SelectedIndex];
            pdfSettings.ViewerMagnification = magnifications[comboBoxMagnification.SelectedIndex];
            pdfSettings.ViewerPrintScaling = printScalings[comboBoxPrintScaling.SelectedIndex];

            // As in GenerateCode, an indeterminate checkbox is written as false.
            pdfSettings.ViewerHideMenuBar = checkBoxHideMenu.IsChecked == true;
            pdfSettings.ViewerHideToolBar = checkBoxHideToolbar.IsChecked == true;
            pdfSettings.ViewerHideWinControls = checkBoxHideWinControls.IsChecked == true;
        }

        public void SettingsToForm(PDFSetting settings)
        {
            int indexPanel = 0;
            // Each switch inverts one of the arrays above; a value with no case keeps index 0. For
            // example, PRN_VIEWER_PANEL_LAYERS gives index 3, the position of that value in the
            // panels array.
            switch (settings.ViewerPanel)
            {
                case prnViewerPanel.PRN_VIEWER_PANEL_NONE:     indexPanel = 0;     break;
                case prnViewerPanel.PRN_VIEWER_PANEL_BOOKMARK: indexPanel = 1;     break;
                case prnViewerPanel.PRN_VIEWER_PANEL_PAGES:    indexPanel = 2;     break;
                case prnViewerPanel.PRN_VIEWER_PANEL_LAYERS:   indexPanel = 3;     break;
                case prnViewerPanel.PRN_VIEWER_PANEL_ATTACHMENTS: indexPanel = 4;     break;
            }

            int indexPageLayout = 0;
            switch (settings.ViewerPageLayout)
            {
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_DEFAULT:            indexPageLayout = 0;    break;
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_SINGLE:             indexPageLayout = 1;    break;
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS:         indexPageLayout = 2;    break;
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_FACING:             indexPageLayout = 3;    break;
                case prnViewerPageLayout.PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING:   indexPageLayout = 4;    break;
            }

            int indexMagnification = 0;
            switch (settings.ViewerMagnification)
            {
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_DEFAULT:      indexMagnification = 0;     break;
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITPAGE:      indexMagnification = 1;     break;
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITWIDTH:     indexMagnification = 2;     break;
                case prnViewerMagnification.PRN_VIEWER_MAGNIFICATION_FITVISIBLE:   indexMagnification = 3;     break;
            }

            int indexPrintScaling = 0;
            // Print scaling has two rows: the default maps to 0 and none maps to 1.
            switch (settings.ViewerPrintScaling)
            {
                case prnViewerPrintScaling.PRN_VIEWER_PRINT_SCALING_DEFAULT:        indexPrintScaling = 0;     break;
                case prnViewerPrintScaling.PRN_VIEWER_PRINT_SCALING_NONE:           indexPrintScaling = 1;     break;
            }
            
            // All four indices are worked out before any control is set. The checkboxes take the
            // bool settings directly, so a loaded form shows the unchecked state for false.
            comboBoxPanel.SelectedIndex = indexPanel;
            comboBoxPageLayout.SelectedIndex = indexPageLayout;
            comboBoxMagnification.SelectedIndex = indexMagnification;
            comboBoxPrintScaling.SelectedIndex = indexPrintScaling;
            checkBoxHideMenu.IsChecked = settings.ViewerHideMenuBar;
            checkBoxHideToolbar.IsChecked = settings.ViewerHideToolBar;
            checkBoxHideWinControls.IsChecked = settings.ViewerHideWinControls;
        }
    }
}
