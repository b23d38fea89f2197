/*
 * Holds shared static values: two file-dialog filter strings and a set of named integer paper-size
 * codes. Each filter string alternates a description and a semicolon-separated list of wildcard
 * patterns, all joined by '|', which is the format Windows Forms file dialogs expect in their
 * Filter property. The fields are static but not readonly, so any code can reassign them at
 * runtime.
 */
using System;

namespace easyPDF_Batch
{
    //****************************************************************************
    // Constants class
    //****************************************************************************
    public static class Constants
    {
        /// <summary>
        /// Entries are read in pairs, so 'Word files (DOC, RTF, TXT)' goes with
        /// '*.doc;*.docx;*.rtf;*.txt'. The first pair lists every extension from the specific
        /// groups, and the last pair matches any file.
        /// </summary>
        public static string PrinterInputFilter = "Common Documents (DOC, XLS, HTML, ...)|*.htm;*.html;*.mht;*.xhtml;*.chm;*.xml;*.doc;*.docx;*.rtf;*.txt;*.xls;*.xlsx;*.csv;*.ppt;*.pptx;*.pps;*.bmp;*.ico;*.gif;*.jpg;*.jpe;*.jpeg;*.png;*.tif;*.tiff;*.wmf;*.emf;*.exif;*.msg;*.eml;*.pub;*.pubx;*.vsd;*.vsdx;*.xps;*.odt;*.sxw;*.wpd;*.ods;*.sxc;*.odp;*.sxi;*.odg;*.sxd|HTML files (HTML, XML, CHM)|*.htm;*.html;*.mht;*.xhtml;*.chm;*.xml|Word files (DOC, RTF, TXT)|*.doc;*.docx;*.rtf;*.txt|Spreadsheets (XLS, CSV)|*.xls;*.xlsx;*.csv|Presentations (PPT)|*.ppt;*.pptx;*.pps|Images (JPEG, PNG, TIFF, GIF, BMP)|*.bmp;*.ico;*.gif;*.jpg;*.jpe;*.jpeg;*.png;*.tif;*.tiff;*.wmf;*.emf;*.exif|Outlook (MSG, EML)|*.msg;*.eml|Publisher (PUB)|*.pub;*.pubx|Visio (VSD)|*.vsd;*.vsdx|XPS|*.xps|OpenOffice|*.odt;*.sxw;*.wpd;*.ods;*.sxc;*.odp;*.sxi;*.odg;*.sxd|All files|*.*";
        public static string PDFFilter = "PDF files|*.pdf";

        /// <summary>
        /// The paper-size codes are not contiguous (10 and 17 to 23 are absent, for example), so
        /// they cannot be walked as a numeric range.
        /// </summary>
        public static System.Int32 PaperLetter = 1;
        public static System.Int32 PaperTabloid = 3;
        public static System.Int32 PaperLedger = 4;
        public static System.Int32 PaperLegal = 5;
        public static System.Int32 PaperStatement = 6;
        public static System.Int32 PaperExecutive = 7;
        public static System.Int32 PaperA3 = 8;
        public static System.Int32 PaperA4 = 9;
        public static System.Int32 PaperA5 = 11;
        public static System.Int32 PaperB4 = 12;
        public static System.Int32 PaperB5 = 13;
        public static System.Int32 PaperFolio = 14;
        public static System.Int32 PaperQuarto = 15;
        public static System.Int32 Paper10x14 = 16;
        public static System.Int32 PaperCSheet = 24;
        public static System.Int32 PaperDSheet = 25;
        public static System.Int32 PaperESheet = 26;
        public static System.Int32 PaperLetterExtra = 50;
        public static System.Int32 PaperLegalExtra = 51;
    }
}
