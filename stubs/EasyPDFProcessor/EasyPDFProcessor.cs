// Stand-in for the engine's COM server API TORMENEX.easyPDF8.Interop.EasyPDFProcessor (the
// interface PDFProcessor, its coclass PDFProcessorClass and prcPageRotation), which can't be had
// here: only the members 015 PDFProcessorTest calls, done on the real PDFs with PDFsharp. Failures
// are COMExceptions carrying the product's HRESULTs, as a COM call reports them.
using System;
using System.IO;
using System.Runtime.InteropServices;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace TORMENEX.easyPDF8.Interop.EasyPDFProcessor
{
    public enum prcPageRotation
    {
        prcPageRotationRotate90 = 1
    }

    public interface PDFProcessor
    {
        void Merge(string inputFileName1, string inputFileName2, string outputFileName);
        void RotatePages(string inputFileName, string outputFileName, int pageFrom, int pageTo, prcPageRotation rotation);
        void GetDocumentInfo(string inputFileName, string password, ref object title, ref object author,
            ref object subject, ref object keywords, ref object creator, ref object producer);
    }

    public class PDFProcessorClass : PDFProcessor
    {
        const int PRC_E_INVALID_PARAM = unchecked((int)0x80050001);
        const int PRC_E_INVALID_PDF = unchecked((int)0x80050002);
        const int PRC_E_INFILE_OPEN_FAILED = unchecked((int)0x80050004);
        const int PRC_E_OUTFILE_OPEN_FAILED = unchecked((int)0x80050005);
        const int PRC_E_INVALID_PASSWORD = unchecked((int)0x80050007);

        public void Merge(string inputFileName1, string inputFileName2, string outputFileName)
        {
            PdfDocument first = Open(inputFileName1, "", PdfDocumentOpenMode.Import);
            PdfDocument second = Open(inputFileName2, "", PdfDocumentOpenMode.Import);
            PdfDocument merged = new PdfDocument();
            foreach (PdfPage page in first.Pages) merged.AddPage(page);
            foreach (PdfPage page in second.Pages) merged.AddPage(page);
            Save(merged, outputFileName);
        }

        public void RotatePages(string inputFileName, string outputFileName, int pageFrom, int pageTo, prcPageRotation rotation)
        {
            PdfDocument doc = Open(inputFileName, "", PdfDocumentOpenMode.Modify);
            if (pageFrom < 0 || pageTo < pageFrom || pageTo >= doc.PageCount)
                throw new COMException("Invalid parameter(s)", PRC_E_INVALID_PARAM);
            for (int i = pageFrom; i <= pageTo; i++)
                doc.Pages[i].Rotate = (doc.Pages[i].Rotate + 90 * (int)rotation) % 360;
            Save(doc, outputFileName);
        }

        public void GetDocumentInfo(string inputFileName, string password, ref object title, ref object author,
            ref object subject, ref object keywords, ref object creator, ref object producer)
        {
            PdfDocumentInformation info = Open(inputFileName, password, PdfDocumentOpenMode.Import).Info;
            title = info.Title;
            author = info.Author;
            subject = info.Subject;
            keywords = info.Keywords;
            creator = info.Creator;
            producer = info.Producer;
        }

        static PdfDocument Open(string fileName, string password, PdfDocumentOpenMode mode)
        {
            if (!File.Exists(fileName))
                throw new COMException("Unable to open input file", PRC_E_INFILE_OPEN_FAILED);
            try { return PdfReader.Open(fileName, password, mode); }
            catch (PdfReaderException e) when (e.Message.Contains("password"))
            {
                throw new COMException("Invalid password", PRC_E_INVALID_PASSWORD);
            }
            catch (Exception)
            {
                throw new COMException("Invalid PDF file format", PRC_E_INVALID_PDF);
            }
        }

        static void Save(PdfDocument doc, string fileName)
        {
            try { doc.Save(fileName); }
            catch (Exception)
            {
                throw new COMException("Unable to open output file", PRC_E_OUTFILE_OPEN_FAILED);
            }
        }
    }
}
