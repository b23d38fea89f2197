using System;
using TORMENEX.easyPDF.PDFConverter;

namespace PDF2ImageExplorer
{
   /// <summary>
   /// The conversion settings MainWindow reads from its controls and hands to WindowRun, which
   /// passes them to PDF2Image. ResolutionX/ResolutionY and MultiPage go to the TIFF properties
   /// for TIFF output; for the other formats ResolutionX is the image resolution.
   /// </summary>
   public class PDF2ImageSettings
   {
      public string LicenseKey;
      public cnvImageFormat ImageFormat;
      public cnvImageColor ImageColor;
      public int ImageQuality;
      public cnvTiffCompression TiffCompression;
      public int ResolutionX;
      public int ResolutionY;
      public bool MultiPage;
      public bool AddPageNumberForSingleFileOutput;
      public int MinimumPageNumberDigits;
      public string PageNumberSeparator;
      public int PageConversionTimeout;
      public int FileConversionTimeout;
   }
}
