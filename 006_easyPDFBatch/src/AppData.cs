/*
 * Holds the batch program's settings and moves them to and from an XML file with XmlSerializer.
 * AppData is the root: it carries the current page name, the list of watched folder sets and one
 * PrinterData of conversion settings, while the paper size table is built in code and kept out of
 * the file. Load reads a whole AppData and copies its saved members into this instance, so
 * references to this instance stay valid. Save writes this instance over the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace easyPDF_Batch
{
    //****************************************************************************
    // DirectoryEntry class: the four folders of one watched input folder
    //****************************************************************************
    public class DirectoryEntry
    {
        public string WatchDirectory = "";
        public string OutputDirectory = "";
        public string ArchiveDirectory = "";
        public string ErrorDirectory = "";
    }

    //****************************************************************************
    // PrinterData class: the conversion settings page's values
    //****************************************************************************
    public class PrinterData
    {
        // Page Setup
        public bool MetricPaper = false;
        /// <summary>
        /// The paper is stored as a Constants code. AllPaperSizes pairs each code with its display
        /// name.
        /// </summary>
        public int PaperSizeCode = Constants.PaperLetter;
        public bool PaperPortrait = true;

        // Attributes
        public string Title = "";
        public string Author = "";
        public string Subject = "";
        public string Keywords = "";

        // General Options
        public int ImageQuality = 100;
        public int ImageResolution = 600;
        public bool WordMarkups = false;
        public bool ExcelAllSheets = false;
        public int ExcelZoom = 100;
        public bool ExcelFit = false;
        public int ExcelFitPagesWide = 1;
        public bool HtmlBackground = false;
        public bool HtmlFit = false;

        // Security
        public string OpenPassword = "";
        public string OwnerPassword = "";
        public int PermPrint = 0;
        public int PermExtract = 0;
        public int PermModify = 0;

        // Standards
        public int PdfA = 0;
        public int PdfX = 0;
        public bool IsCMYK = false;
        public int Profile = 0;

        // Error Handling (milliseconds)
        public int FileTimeout = 5 * 60 * 1000;
        /// <summary>
        /// FileTimeout and PageTimeout both default to five minutes: 5 × 60 × 1000 = 300000 ms.
        /// </summary>
        public int PageTimeout = 5 * 60 * 1000;
    }

    //****************************************************************************
    // AppData class: the settings kept in the XML configuration file
    //****************************************************************************
    public class AppData
    {
        public string CurrentPage = "";
        public List<DirectoryEntry> Directories = new List<DirectoryEntry>();
        public PrinterData Printer = new PrinterData();

        /// <summary>
        /// XmlIgnore keeps the table out of the file, and each instance builds it in this
        /// initializer, including the one Deserialize creates.
        /// </summary>
        [XmlIgnore]
        public List<PaperSize> AllPaperSizes = new List<PaperSize>
        {
            new PaperSize(false, "Letter", Constants.PaperLetter),
            new PaperSize(false, "Tabloid", Constants.PaperTabloid),
            new PaperSize(false, "Ledger", Constants.PaperLedger),
            new PaperSize(false, "Legal", Constants.PaperLegal),
            new PaperSize(false, "Statement", Constants.PaperStatement),
            new PaperSize(false, "Executive", Constants.PaperExecutive),
            new PaperSize(true, "A3", Constants.PaperA3),
            new PaperSize(true, "A4", Constants.PaperA4),
            new PaperSize(true, "A5", Constants.PaperA5),
            new PaperSize(true, "B4", Constants.PaperB4),
            new PaperSize(true, "B5", Constants.PaperB5),
            new PaperSize(false, "Folio", Constants.PaperFolio),
            new PaperSize(true, "Quarto", Constants.PaperQuarto),
            new PaperSize(false, "10x14", Constants.Paper10x14),
            new PaperSize(false, "C Sheet", Constants.PaperCSheet),
            new PaperSize(false, "D Sheet", Constants.PaperDSheet),
            new PaperSize(false, "E Sheet", Constants.PaperESheet),
            new PaperSize(false, "Letter Extra", Constants.PaperLetterExtra),
            new PaperSize(false, "Legal Extra", Constants.PaperLegalExtra),
        };

        public void Load(string fileName)
        {
            // Deserialize builds a separate AppData through the public parameterless constructor,
            // and only its saved members are copied below.
            XmlSerializer serializer = new XmlSerializer(typeof(AppData));
            AppData loaded;
            // A missing file or malformed XML throws before any assignment, so this instance keeps
            // its old settings when loading fails.
            using (FileStream stream = File.OpenRead(fileName))
                loaded = (AppData)serializer.Deserialize(stream);
            CurrentPage = loaded.CurrentPage;
            // The loaded list and PrinterData are taken over as whole objects, not copied member
            // by member.
            Directories = loaded.Directories;
            Printer = loaded.Printer;
        }

        public void Save(string fileName)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(AppData));
            // File.Create empties an existing file first, so the previous settings are replaced
            // rather than appended to.
            using (FileStream stream = File.Create(fileName))
                serializer.Serialize(stream, this);
        }
    }
}
