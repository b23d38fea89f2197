namespace TORMENEX.easyPDF.Printer
{
    /// <summary>
    /// Defines the location on how the selected orientation should be applied to the page layout.
    /// </summary>
    public enum prnViewerPageLayout
    {
        /// <summary>
        /// Values are explicit integers, so keep each number fixed when reordering or adding
        /// members; stored or passed settings rely on the number, not the name.
        /// </summary>
        PRN_VIEWER_PAGE_LAYOUT_DEFAULT = 0,
        PRN_VIEWER_PAGE_LAYOUT_SINGLE = 1,
        PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS = 2,
        PRN_VIEWER_PAGE_LAYOUT_FACING = 3,
        PRN_VIEWER_PAGE_LAYOUT_CONTINUOUS_FACING = 4
    }

    /// <summary>
    /// Defines the location on how the selected thumbnails panel should be applied to the page layout.
    /// </summary>
    public enum prnViewerPanel
    {
        PRN_VIEWER_PANEL_NONE = 0,
        PRN_VIEWER_PANEL_BOOKMARK = 1,
        PRN_VIEWER_PANEL_PAGES = 2,
        PRN_VIEWER_PANEL_LAYERS = 3,
        PRN_VIEWER_PANEL_ATTACHMENTS = 4
    }

    /// <summary>
    /// Defines the location on how the selected print scaling should be applied to the page layout.
    /// </summary>
    public enum prnViewerPrintScaling
    {
        /// <summary>
        /// Only two choices exist; DEFAULT is 0, so an unset field of this type means default
        /// scaling, not none.
        /// </summary>
        PRN_VIEWER_PRINT_SCALING_DEFAULT = 0,
        PRN_VIEWER_PRINT_SCALING_NONE = 1
    }

    /// <summary>
    /// Defines the type/size of paper to use when printing.
    /// </summary>
    public enum prnVisPaperSize
    {
        /// <summary>
        /// LETTER, not A4, is 0, so a paper size left unassigned falls to Letter.
        /// </summary>
        PRN_VIS_PAPER_LETTER = 0,
        PRN_VIS_PAPER_LEGAL = 1,
        PRN_VIS_PAPER_A3 = 2,
        PRN_VIS_PAPER_A4 = 3,
        PRN_VIS_PAPER_A5 = 4,
        PRN_VIS_PAPER_B4 = 5,
        PRN_VIS_PAPER_B5 = 6,
        PRN_VIS_PAPER_FOLIO = 7,
        PRN_VIS_PAPER_NOTE = 8,
        PRN_VIS_PAPER_C = 9,
        PRN_VIS_PAPER_D = 10,
        PRN_VIS_PAPER_E = 11
    }

    /// <summary>
    /// Defines which method to use for detecting Word hyperlinks.
    /// </summary>
    public enum prnWdHyperlinksMethod
    {
        /// <summary>
        /// Numbering starts at 1, so 0 is not a member here and a default(prnWdHyperlinksMethod)
        /// field holds no named value.
        /// </summary>
        PRN_WD_HYPERLINKS_BY_TEXT = 1,
        PRN_WD_HYPERLINKS_BY_MARKERS = 2
    }

    /// <summary>
    /// Defines which web browser preference to use when printing.
    /// </summary>
    public enum prnWebBrowserPreference
    {
        /// <summary>
        /// DIRECT_PRINT is 0 and so applies whenever no preference is set.
        /// </summary>
        PRN_IE_DIRECT_PRINT = 0,
        PRN_IE_EXTENDED_PRINT = 1,
        PRN_HTML_PRINT = 2
    }

    /// <summary>
    /// Defines the way how text- or picture-type of watermark texts should be aligned horizontally.
    /// </summary>
    public enum prnWmarkAlignment
    {
        /// <summary>
        /// This sets alignment within the watermark, separate from prnWmarkHPosition, which places
        /// it on the page; both share the same 0 to 2 numbering.
        /// </summary>
        PRN_WMARK_ALIGN_LEFT = 0,
        PRN_WMARK_ALIGN_CENTER = 1,
        PRN_WMARK_ALIGN_RIGHT = 2
    }

    /// <summary>
    /// Defines the way how text- or picture-type watermark texts should be aligned horizontally.
    /// </summary>
    public enum prnWmarkHPosition
    {
        PRN_WMARK_HPOS_LEFT = 0,
        PRN_WMARK_HPOS_CENTER = 1,
        PRN_WMARK_HPOS_RIGHT = 2
    }

    /// <summary>
    /// Defines the way how text- or picture-type watermark texts should be aligned vertically.
    /// </summary>
    public enum prnWmarkVPosition
    {
        PRN_WMARK_VPOS_TOP = 0,
        PRN_WMARK_VPOS_CENTER = 1,
        PRN_WMARK_VPOS_BOTTOM = 2
    }

    /// <summary>
    /// Defines how watermark-type text/pic watermarks should be z-positioned with respect to page to watermark
    /// PRN_WMARK_ZORDER_TOP : The watermark text/pic will be displayed on top of the page 
    /// PRN_WMARK_ZORDER_BOTTOM : The watermark text/pic will be drawn at the background of the page
    /// </summary>
    public enum prnWmarkZOrder
    {
        /// <summary>
        /// TOP is 0, so a watermark whose layer is never set is drawn over the page content rather
        /// than behind it.
        /// </summary>
        PRN_WMARK_ZORDER_TOP = 0,
        PRN_WMARK_ZORDER_BOTTOM = 1
    }


}
