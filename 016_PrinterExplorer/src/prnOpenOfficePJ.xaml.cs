/*
 * Builds the settings for an OpenOffice print job from a page of checkboxes only. GenerateCode
 * writes them as code statements through an ICodeGenerator. SettingsFromForm sets them directly on
 * an OpenOfficePrintJob. Most options are written only when ticked, and then always as true.
 * ProcessPooling is written only when unticked. The PDF/A option goes to the PDF settings rather
 * than the print job itself.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using TORMENEX.easyPDF.Printer;

namespace PrinterExplorer
{
    public partial class PrnOpenOfficePJ : Page
    {
        public PrnOpenOfficePJ()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page has no free-text input to parse, so validation always succeeds whatever the
        /// mode.
        /// </summary>
        public bool ValidateControls(ValidationMode validationMode, OnCloseCodeView closeCodeView)
        {
            return true;
        }

        public void GenerateCode(ICodeGenerator code, string formSubtype, bool oem)
        {
            // Each option follows the SetProperty, argument, End sequence on the "printjob" object
            // and is emitted only when its box is ticked.
            if ((bool)checkBoxBookmarks.IsChecked)
            {
                code.SetProperty("printjob", "ConvertBookmarks");
                code.ArgBool((bool)checkBoxBookmarks.IsChecked);
                code.End();
            }

            if ((bool)checkBoxFields.IsChecked)
            {
                code.SetProperty("printjob", "ConvertFormFields");
                code.ArgBool((bool)checkBoxFields.IsChecked);
                code.End();
            }

            if ((bool)checkBoxNotes.IsChecked)
            {
                code.SetProperty("printjob", "ConvertNotes");
                code.ArgBool((bool)checkBoxNotes.IsChecked);
                code.End();
            }

            if ((bool)checkBoxDocStructure.IsChecked)
            {
                code.SetProperty("printjob", "ProduceDocStructureTags");
                code.ArgBool((bool)checkBoxDocStructure.IsChecked);
                code.End();
            }

            if ((bool)checkBoxSkipEmpty.IsChecked)
            {
                code.SetProperty("printjob", "SkipEmptyPages");
                code.ArgBool((bool)checkBoxSkipEmpty.IsChecked);
                code.End();
            }

            // ProcessPooling is emitted only when its box is unticked, so its argument is false.
            if (checkBoxPooling.IsChecked == false)
            {
                code.SetProperty("printjob", "ProcessPooling");
                code.ArgBool((bool)checkBoxPooling.IsChecked);
                code.End();
            }

            // This statement targets the "pdfSettings" object. Inside this branch the ticked box
            // always selects the 1B_TC1 conformance name.
            if ((bool)checkBoxPdfA.IsChecked)
            {
                code.SetProperty("pdfSettings", "StandardPdfAConformance");
                code.ArgEnum("prnPdfAConformance", ((bool)checkBoxPdfA.IsChecked) ? "PRN_PDFA_CONFORM_1B_TC1" : "PRN_PDFA_CONFORM_NONE");
                code.End();
            }
        }

        /// <summary>
        /// Mirrors GenerateCode property by property, assigning values on printjob and its
        /// PDFSetting instead of emitting statements.
        /// </summary>
        public void SettingsFromForm(OpenOfficePrintJob printjob, string formSubtype, bool oem)
        {
            if ((bool)checkBoxBookmarks.IsChecked)
                printjob.ConvertBookmarks = (bool)checkBoxBookmarks.IsChecked;

            if ((bool)checkBoxFields.IsChecked)
                printjob.ConvertFormFields = (bool)checkBoxFields.IsChecked;

            if ((bool)checkBoxNotes.IsChecked)
                printjob.ConvertNotes = (bool)checkBoxNotes.IsChecked;

            if ((bool)checkBoxDocStructure.IsChecked)
                printjob.ProduceDocStructureTags = (bool)checkBoxDocStructure.IsChecked;

            if ((bool)checkBoxSkipEmpty.IsChecked)
                printjob.SkipEmptyPages = (bool)checkBoxSkipEmpty.IsChecked;

            if (checkBoxPooling.IsChecked == false)
                printjob.ProcessPooling = (bool)checkBoxPooling.IsChecked;

            // Reached only when the box is ticked, so conformance is set to 1B_TC1.
            if ((bool)checkBoxPdfA.IsChecked)
                printjob.PDFSetting.StandardPdfAConformance = ((bool)checkBoxPdfA.IsChecked) ? prnPdfAConformance.PRN_PDFA_CONFORM_1B_TC1 : prnPdfAConformance.PRN_PDFA_CONFORM_NONE;
        }
    }
}
