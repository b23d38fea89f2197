using System;
using System.Linq;

namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// With this object you can control various aspects of PostScript to PDF conversion.
	/// </summary>
	public class PDFSetting
	{
      /*
      *   Constructor and private fields
      */
      //* c contains all logic for communication with the library
      internal IPC c;
      //*   id is used for addressing the correct object by the library
      internal int id;
      
      /// <summary>
      /// The id comes from the owning PrintJob, which packs the job id above the slot number. Every
      /// slot used below is relative to this id.
      /// </summary>
      internal PDFSetting(IPC a_c, int a_id)
      {
         // Calls made here share the channel with the owning job, so their steps must not
         // interleave with the job's calls.
         c = a_c;
         // The methods and properties below use slots 1 to 82. Each number must match the remote
         // side exactly.
         id = a_id;
      }
      /// <summary>
      /// Resets all PDF conversion settings to their defaults.
      /// </summary>
      public void Reset()
      {
         //* calling the method
         c.CallMethod(id, 1);
         //* remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Applies changes in the PDF conversion settings to the global easyPDF settings.
      /// </summary>
      public void Update()
      {
         //* calling the method
         c.CallMethod(id, 2);
         //* remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Saves the convertor settings as global easyPDF settings
      /// </summary>
      public void Save()
      {
         //* calling the method
         c.CallMethod(id, 3);
         //* remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Opens the Convertors Settings dialog.
      /// </summary>
      public void ShowPropertiesDialog(uint HwndParent)
      {
         //* calling the method
         c.CallMethod(id, 4);
         //* sending all necessary values
         c.Send(HwndParent);		//  unsigned integer
         //* remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Specifies which fonts to embed: standard fonts only (non TrueType fonts), non embedded fonts only, or all fonts.
      /// </summary>
      public prnFontEmbedding FontEmbedding
      {
         // Slot 5 is used for both reading and writing the font embedding choice, which travels as
         // an int.
         get
         {
            //* calling property get
            c.GetProperty(id, 5);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnFontEmbedding)v;	// property value
         }
         // The enum's underlying int is sent as it is.
         set
         {
            //* calling property set
            c.SetProperty(id, 5);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Font substitution choice: none, only standard fonts, or all the fonts.
      /// </summary>
      public prnFontSubstitution FontSubstitution
      {
         // Slot 6 is used for both reading and writing the font substitution choice.
         get
         {
            //* calling property get
            c.GetProperty(id, 6);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnFontSubstitution)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 6);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines if the images below a certain resolution are kept or not.
      /// </summary>
      public bool ImageDownsizing
      {
         // Slot 7 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 7);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 7);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Maximum resolution for all the images in the output PDF
      /// </summary>
      public int ImageDownsizeResolution
      {
         // Slot 8 is used for both reading and writing the resolution. No range check is made
         // here.
         get
         {
            //* calling property get
            c.GetProperty(id, 8);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 8);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Compression format for images
      /// </summary>
      public prnImageCompression ImageCompression
      {
         // Slot 9 carries the compression enum as an int.
         get
         {
            //* calling property get
            c.GetProperty(id, 9);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnImageCompression)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 9);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// JPEG Compression Quality for downsized images
      /// </summary>
      public int ImageJPEGQuality
      {
         // Slot 10 is used for the quality value, which is sent without a range check.
         get
         {
            //* calling property get
            c.GetProperty(id, 10);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 10);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Indicates whether to use security for output .pdf. 
      /// </summary>
      public bool Security
      {
         // Slot 11 turns security on or off. The encryption, password and permission slots (12 to
         // 18) go with it.
         get
         {
            //* calling property get
            c.GetProperty(id, 11);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 11);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specifies output encryption format (40-bit RC4, 128-bit RC4, 128-bit AES)
      /// </summary>
      public prnSecEncryption SecurityEncryption
      {
         // Slot 12 carries the encryption enum as an int.
         get
         {
            //* calling property get
            c.GetProperty(id, 12);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnSecEncryption)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 12);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// User password to be applied to the output PDF file. String value.
      /// </summary>
      public string SecurityUserPassword
      {
         // The password is read back from the remote side in plain text, as a string.
         get
         {
            //* calling property get
            c.GetProperty(id, 13);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         // The password is sent as given, and no null or empty check is made here.
         set
         {
            //* calling property set
            c.SetProperty(id, 13);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Owner password to be applied to the output PDF file. String value.
      /// </summary>
      public string SecurityOwnerPassword
      {
         // The owner password is read back in plain text, just like the user password.
         get
         {
            //* calling property get
            c.GetProperty(id, 14);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         // The owner password is sent as given, and no null or empty check is made here.
         set
         {
            //* calling property set
            c.SetProperty(id, 14);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines if to allow adding annotations and modifying interactive form fields in the output PDF
      /// </summary>
      public prnSecAnnotationPerm SecurityAnnotation
      {
         // Slots 15 to 18 hold the permission enums, each sent as an int.
         get
         {
            //* calling property get
            c.GetProperty(id, 15);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnSecAnnotationPerm)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 15);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines if to allow extracting text and graphics in the output PDF
      /// </summary>
      public prnSecExtractionPerm SecurityExtraction
      {
         // Slot 16 holds the text and graphics extraction permission.
         get
         {
            //* calling property get
            c.GetProperty(id, 16);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnSecExtractionPerm)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 16);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines if to allow editing the PDF document
      /// </summary>
      public prnSecModificationPerm SecurityModification
      {
         // Slot 17 holds the document editing permission.
         get
         {
            //* calling property get
            c.GetProperty(id, 17);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnSecModificationPerm)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 17);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines if to allow printing of the output PDF
      /// </summary>
      public prnSecPrintingPerm SecurityPrinting
      {
         // Slot 18 holds the printing permission.
         get
         {
            //* calling property get
            c.GetProperty(id, 18);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnSecPrintingPerm)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 18);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// The number of watermarks
      /// </summary>
      public int WatermarkCount
      {
         // This count is read only. The valid Index values for the watermark members below are
         // decided by the remote side, and nothing here checks them against this count.
         get
         {
            //* calling property get
            c.GetProperty(id, 19);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
      }

      /// <summary>
      /// Determines whether to use watermark or not
      /// </summary>
      public bool get_Watermark(int Index)
      {
         //* calling property get
         c.GetProperty(id, 20);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         bool v;	//  needed variable
         // The Index must be sent after GetProperty and before ExecuteRemote. If that order is
         // broken, the remote side reads the arguments wrong.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines whether to use watermark or not
      /// </summary>
      public void set_Watermark(int Index, bool value)
      {
         //* calling property set
         c.SetProperty(id, 20);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  boolean
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Watermark text
      /// </summary>
      public string get_WatermarkText(int Index)
      {
         //* calling property get
         c.GetProperty(id, 21);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         string v;	//  needed variable
         // Indexed getters all take the same steps: select the slot, send the index, execute, then
         // receive.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Watermark text
      /// </summary>
      public void set_WatermarkText(int Index, string value)
      {
         //* calling property set
         c.SetProperty(id, 21);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  string
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Watermark font name
      /// </summary>
      public string get_WatermarkFontName(int Index)
      {
         //* calling property get
         c.GetProperty(id, 22);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         string v;	//  needed variable
         // Slot 22 is indexed by watermark.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Watermark font name
      /// </summary>
      public void set_WatermarkFontName(int Index, string value)
      {
         //* calling property set
         c.SetProperty(id, 22);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  string
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Watermark font size
      /// </summary>
      public int get_WatermarkFontSize(int Index)
      {
         //* calling property get
         c.GetProperty(id, 23);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // Slot 23 holds the font size and is indexed by watermark.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Watermark font size
      /// </summary>
      public void set_WatermarkFontSize(int Index, int value)
      {
         //* calling property set
         c.SetProperty(id, 23);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  AVInteger
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Watermark color
      /// </summary>
      public uint get_WatermarkColor(int Index)
      {
         //* calling property get
         c.GetProperty(id, 24);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         uint v;	//  needed variable
         // The color travels as a uint, and its layout is decided by the remote side.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Watermark color
      /// </summary>
      public void set_WatermarkColor(int Index, uint value)
      {
         //* calling property set
         c.SetProperty(id, 24);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  unsigned integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Watermark angle, in degrees
      /// </summary>
      public int get_WatermarkAngle(int Index)
      {
         //* calling property get
         c.GetProperty(id, 25);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // Slot 25 holds the angle in degrees, and no range check is made here.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Watermark angle, in degrees
      /// </summary>
      public void set_WatermarkAngle(int Index, int value)
      {
         //* calling property set
         c.SetProperty(id, 25);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  AVInteger
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines whether to apply watermark to the first page of the document only or not
      /// </summary>
      public bool get_WatermarkFirstPageOnly(int Index)
      {
         //* calling property get
         c.GetProperty(id, 26);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         bool v;	//  needed variable
         // Slot 26 is indexed by watermark.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines whether to apply watermark to the first page of the document only or not
      /// </summary>
      public void set_WatermarkFirstPageOnly(int Index, bool value)
      {
         //* calling property set
         c.SetProperty(id, 26);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  boolean
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines whether to place the watermark below or over the document content
      /// </summary>
      public prnWmarkZOrder get_WatermarkZOrder(int Index)
      {
         //* calling property get
         c.GetProperty(id, 27);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // The int is cast to the enum without a check.
         c.Receive(out v);
         return (prnWmarkZOrder)v;	// property value
      }

      /// <summary>
      /// Determines whether to place the watermark below or over the document content
      /// </summary>
      public void set_WatermarkZOrder(int Index, prnWmarkZOrder value)
      {
         //* calling property set
         c.SetProperty(id, 27);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send((int)value);	//  enumerated integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines whether to display watermark text transparent or as solid
      /// </summary>
      public bool get_WatermarkOutlineOnly(int Index)
      {
         //* calling property get
         c.GetProperty(id, 28);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         bool v;	//  needed variable
         // Slot 28 is indexed by watermark.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines whether to display watermark text transparent or as solid
      /// </summary>
      public void set_WatermarkOutlineOnly(int Index, bool value)
      {
         //* calling property set
         c.SetProperty(id, 28);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  boolean
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the horizontal placement of a watermark
      /// </summary>
      public prnWmarkHPosition get_WatermarkHPosition(int Index)
      {
         //* calling property get
         c.GetProperty(id, 29);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // The int is cast to the enum without a check.
         c.Receive(out v);
         return (prnWmarkHPosition)v;	// property value
      }

      /// <summary>
      /// Determines the horizontal placement of a watermark
      /// </summary>
      public void set_WatermarkHPosition(int Index, prnWmarkHPosition value)
      {
         //* calling property set
         c.SetProperty(id, 29);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send((int)value);	//  enumerated integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the vertical placement of a watermark
      /// </summary>
      public prnWmarkVPosition get_WatermarkVPosition(int Index)
      {
         //* calling property get
         c.GetProperty(id, 30);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // The int is cast to the enum without a check.
         c.Receive(out v);
         return (prnWmarkVPosition)v;	// property value
      }

      /// <summary>
      /// Determines the vertical placement of a watermark
      /// </summary>
      public void set_WatermarkVPosition(int Index, prnWmarkVPosition value)
      {
         //* calling property set
         c.SetProperty(id, 30);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send((int)value);	//  enumerated integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the alignment of watermark text lines
      /// </summary>
      public prnWmarkAlignment get_WatermarkTextAlignment(int Index)
      {
         //* calling property get
         c.GetProperty(id, 31);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // The int is cast to the enum without a check.
         c.Receive(out v);
         return (prnWmarkAlignment)v;	// property value
      }

      /// <summary>
      /// Determines the alignment of watermark text lines
      /// </summary>
      public void set_WatermarkTextAlignment(int Index, prnWmarkAlignment value)
      {
         //* calling property set
         c.SetProperty(id, 31);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send((int)value);	//  enumerated integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the horizontal offset of a watermark
      /// </summary>
      public double get_WatermarkHOffset(int Index)
      {
         //* calling property get
         c.GetProperty(id, 32);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         double v;	//  needed variable
         // Offsets travel as double, and their units are decided by the remote side.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines the horizontal offset of a watermark
      /// </summary>
      public void set_WatermarkHOffset(int Index, double value)
      {
         //* calling property set
         c.SetProperty(id, 32);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  double
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the vertical offset of a watermark
      /// </summary>
      public double get_WatermarkVOffset(int Index)
      {
         //* calling property get
         c.GetProperty(id, 33);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         double v;	//  needed variable
         // Slot 33 is the vertical counterpart of slot 32.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines the vertical offset of a watermark
      /// </summary>
      public void set_WatermarkVOffset(int Index, double value)
      {
         //* calling property set
         c.SetProperty(id, 33);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  double
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the opacity of watermark content
      /// </summary>
      public int get_WatermarkOpacity(int Index)
      {
         //* calling property get
         c.GetProperty(id, 34);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // Slot 34 holds the opacity, which is sent without a range check.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines the opacity of watermark content
      /// </summary>
      public void set_WatermarkOpacity(int Index, int value)
      {
         //* calling property set
         c.SetProperty(id, 34);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  AVInteger
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// The number of stamps
      /// </summary>
      public int StampCount
      {
         // This count is read only. It is the stamp counterpart of WatermarkCount, and no Index
         // below is checked against it.
         get
         {
            //* calling property get
            c.GetProperty(id, 35);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
      }

      /// <summary>
      /// Determines whether to use stamp or not
      /// </summary>
      public bool get_Stamp(int Index)
      {
         //* calling property get
         c.GetProperty(id, 36);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         bool v;	//  needed variable
         // As with the watermarks, the Index is sent between the slot selection and the execution.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines whether to use stamp or not
      /// </summary>
      public void set_Stamp(int Index, bool value)
      {
         //* calling property set
         c.SetProperty(id, 36);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  boolean
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Path to stamp .pdf file
      /// </summary>
      public string get_StampFileName(int Index)
      {
         //* calling property get
         c.GetProperty(id, 37);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         string v;	//  needed variable
         // Slot 37 holds a path, which is passed as a string without any check.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Path to stamp .pdf file
      /// </summary>
      public void set_StampFileName(int Index, string value)
      {
         //* calling property set
         c.SetProperty(id, 37);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  string
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the horizontal position of a stamp
      /// </summary>
      public prnStampHPosition get_StampHPosition(int Index)
      {
         //* calling property get
         c.GetProperty(id, 38);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // The int is cast to the enum without a check.
         c.Receive(out v);
         return (prnStampHPosition)v;	// property value
      }

      /// <summary>
      /// Determines the horizontal position of a stamp
      /// </summary>
      public void set_StampHPosition(int Index, prnStampHPosition value)
      {
         //* calling property set
         c.SetProperty(id, 38);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send((int)value);	//  enumerated integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the vertical position of a stamp
      /// </summary>
      public prnStampVPosition get_StampVPosition(int Index)
      {
         //* calling property get
         c.GetProperty(id, 39);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // The int is cast to the enum without a check.
         c.Receive(out v);
         return (prnStampVPosition)v;	// property value
      }

      /// <summary>
      /// Determines the vertical position of a stamp
      /// </summary>
      public void set_StampVPosition(int Index, prnStampVPosition value)
      {
         //* calling property set
         c.SetProperty(id, 39);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send((int)value);	//  enumerated integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines whether to place the stamp below or over the document content
      /// </summary>
      public prnStampZOrder get_StampZOrder(int Index)
      {
         //* calling property get
         c.GetProperty(id, 40);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // The int is cast to the enum without a check.
         c.Receive(out v);
         return (prnStampZOrder)v;	// property value
      }

      /// <summary>
      /// Determines whether to place the stamp below or over the document content
      /// </summary>
      public void set_StampZOrder(int Index, prnStampZOrder value)
      {
         //* calling property set
         c.SetProperty(id, 40);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send((int)value);	//  enumerated integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines whether to apply stamp to the first page of the document only or not
      /// </summary>
      public bool get_StampFirstPageOnly(int Index)
      {
         //* calling property get
         c.GetProperty(id, 41);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         bool v;	//  needed variable
         // Slot 41 is indexed by stamp.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines whether to apply stamp to the first page of the document only or not
      /// </summary>
      public void set_StampFirstPageOnly(int Index, bool value)
      {
         //* calling property set
         c.SetProperty(id, 41);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  boolean
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the horizontal offset of a stamp
      /// </summary>
      public double get_StampHOffset(int Index)
      {
         //* calling property get
         c.GetProperty(id, 42);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         double v;	//  needed variable
         // Slot 42 holds the horizontal stamp offset as a double.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines the horizontal offset of a stamp
      /// </summary>
      public void set_StampHOffset(int Index, double value)
      {
         //* calling property set
         c.SetProperty(id, 42);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  double
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines the vertical offset of a stamp
      /// </summary>
      public double get_StampVOffset(int Index)
      {
         //* calling property get
         c.GetProperty(id, 43);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         double v;	//  needed variable
         // Slot 43 holds the vertical stamp offset as a double.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Determines the vertical offset of a stamp
      /// </summary>
      public void set_StampVOffset(int Index, double value)
      {
         //* calling property set
         c.SetProperty(id, 43);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  double
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Represents a color that is to be taken as transparent in a content of stamp .pdf file.
      /// </summary>
      public uint get_StampTransparentColor(int Index)
      {
         //* calling property get
         c.GetProperty(id, 44);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         uint v;	//  needed variable
         // The color travels as a uint, and its layout is decided by the remote side.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Represents a color that is to be taken as transparent in a content of stamp .pdf file.
      /// </summary>
      public void set_StampTransparentColor(int Index, uint value)
      {
         //* calling property set
         c.SetProperty(id, 44);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  unsigned integer
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Specifies the zoom factor applied to the stamp.
      /// </summary>
      public int get_StampZoom(int Index)
      {
         //* calling property get
         c.GetProperty(id, 45);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*	remote execution
         c.ExecuteRemote();
         //*	getting the value from the library
         int v;	//  needed variable
         // Slot 45 holds the zoom, which is sent without a range check.
         c.Receive(out v);
         return v;	// property value
      }

      /// <summary>
      /// Specifies the zoom factor applied to the stamp.
      /// </summary>
      public void set_StampZoom(int Index, int value)
      {
         //* calling property set
         c.SetProperty(id, 45);
         //* sending all the parameters
         c.Send(Index);	//  AVInteger
         //*   sending the value
         c.Send(value);	//  AVInteger
         //*   remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines whether to set document metadata fields or not.
      /// </summary>
      public bool MetaData
      {
         // Slot 46 turns metadata on or off. The metadata fields in slots 47 to 51 go with it.
         get
         {
            //* calling property get
            c.GetProperty(id, 46);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 46);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Creator metadata field for output .pdf
      /// </summary>
      public string MetaDataCreator
      {
         // Slot 47 holds the Creator field.
         get
         {
            //* calling property get
            c.GetProperty(id, 47);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 47);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Title metadata field for output .pdf
      /// </summary>
      public string MetaDataTitle
      {
         // Slot 48 holds the Title field.
         get
         {
            //* calling property get
            c.GetProperty(id, 48);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 48);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Author metadata field for output .pdf
      /// </summary>
      public string MetaDataAuthor
      {
         // Slot 49 holds the Author field.
         get
         {
            //* calling property get
            c.GetProperty(id, 49);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 49);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Subject metadata field for output .pdf
      /// </summary>
      public string MetaDataSubject
      {
         // Slot 50 holds the Subject field.
         get
         {
            //* calling property get
            c.GetProperty(id, 50);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 50);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Keywords metadata field for output .pdf
      /// </summary>
      public string MetaDataKeywords
      {
         // Slot 51 holds the Keywords field.
         get
         {
            //* calling property get
            c.GetProperty(id, 51);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 51);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Output folder
      /// </summary>
      public prnFolderDefault FolderDefaultOutputPath
      {
         // Slot 52 carries the folder choice enum as an int. Slot 53 holds the path that goes with
         // it.
         get
         {
            //* calling property get
            c.GetProperty(id, 52);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnFolderDefault)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 52);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specified output folder
      /// </summary>
      public string FolderSpecifiedOutputPath
      {
         // The path is passed as a string without any check.
         get
         {
            //* calling property get
            c.GetProperty(id, 53);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 53);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Indicates whether to remember output folder after conversion finishes
      /// </summary>
      public bool FolderRememberOutputPath
      {
         // Slot 54 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 54);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 54);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines whether to display end user alerts or not.
      /// </summary>
      public bool UiAlerts
      {
         // Slots 55 to 57 hold flags that control the interface.
         get
         {
            //* calling property get
            c.GetProperty(id, 55);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 55);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines whether to display selecet file dialog during conversion or not.
      /// </summary>
      public bool UiFileDialog
      {
         // Slot 56 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 56);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 56);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Indicates whether the properties dialog is enabled
      /// </summary>
      public bool UiPropertiesDialog
      {
         // Slot 57 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 57);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 57);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Adds a digital signature to all the converted PDF files
      /// </summary>
      public bool Signature
      {
         // Slot 58 turns signing on or off. The Digital ID password is set through PrintJob, not
         // here.
         get
         {
            //* calling property get
            c.GetProperty(id, 58);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 58);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the file name of the Digital ID. The Digital ID is used to sign all the output PDF files.
      /// </summary>
      public string SignatureDigitalIDFileName
      {
         // Slot 59 holds the Digital ID path.
         get
         {
            //* calling property get
            c.GetProperty(id, 59);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 59);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the contact name. The Contact Name property is used to define the signer for all the output PDF files.
      /// </summary>
      public string SignatureInfoContact
      {
         // Slot 60 holds the signer contact.
         get
         {
            //* calling property get
            c.GetProperty(id, 60);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 60);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the signing location. The Signing Location property is used to define location for all the output PDF files.
      /// </summary>
      public string SignatureInfoLocation
      {
         // Slot 61 holds the signing location.
         get
         {
            //* calling property get
            c.GetProperty(id, 61);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 61);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the signing reason. The Signing Reason property is used to define the reason of signing for all the output PDF files.
      /// </summary>
      public string SignatureInfoPurpose
      {
         // Slot 62 holds the signing reason.
         get
         {
            //* calling property get
            c.GetProperty(id, 62);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 62);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines whether to draw an image on each the signed page or not. The image is supplied by the Image File Name property
      /// </summary>
      public bool SignatureImage
      {
         // Slot 63 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 63);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 63);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the path to the file with an image, which is uset to draw the signature image. use together with Auto Draw Image.
      /// </summary>
      public string SignatureImageFileName
      {
         // Slot 64 holds the image path.
         get
         {
            //* calling property get
            c.GetProperty(id, 64);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 64);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the zoom factor of the signature image with percents from 1 to 32000.
      /// </summary>
      public int SignatureImageZoom
      {
         // Only the summary above states the 1 to 32000 range. Nothing here enforces it.
         get
         {
            //* calling property get
            c.GetProperty(id, 65);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 65);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the distance from the left edge of the displayed page to the signature image. Use together with the Auto Draw Signature property
      /// </summary>
      public double SignatureImagePosLeft
      {
         // Slot 66 holds this position as a double, and its units are decided by the remote side.
         get
         {
            //* calling property get
            c.GetProperty(id, 66);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            double v;	//  needed variable
            // The value is received as a double.
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 66);
            //*   sending the value
            c.Send(value);	//  double
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the distance from the top edge of the displayed page to the signature image. Use together with the Auto Draw Signature property
      /// </summary>
      public double SignatureImagePosTop
      {
         // Slot 67 is the top counterpart of slot 66.
         get
         {
            //* calling property get
            c.GetProperty(id, 67);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            double v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 67);
            //*   sending the value
            c.Send(value);	//  double
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Creates a Digital ID, which can be used for signing of PDF documents.
      /// </summary>
      public void SignatureCreateDigitalID(string IDFileName, string IDPassword, string Name, string Country, string OrganizationName, string OrganizationUnit, string Email, prnSigKeyLength KeyLength)
      {
         //* calling the method
         c.CallMethod(id, 68);
         //* sending all necessary values
         c.Send(IDFileName);		//  string
         // The arguments must be sent in the order the remote method declares them, and all must
         // be strings except the last.
         c.Send(IDPassword);		//  string
         // Name comes after the password.
         c.Send(Name);		//  string
         // Country comes next.
         c.Send(Country);		//  string
         // The organization name comes next.
         c.Send(OrganizationName);		//  string
         // The organization unit comes next.
         c.Send(OrganizationUnit);		//  string
         // The email comes next.
         c.Send(Email);		//  string
         // The key length goes last and is sent as the enum's int value.
         c.Send((int)KeyLength);		//  enumerated integer
         //* remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Allows an administrator to generate public key certificate (.fdf file) for distribution to users within the corporate environment.  
      /// </summary>
      public void SignatureExportCertificate(string CertificateFileName, string IDFileName, string IDPassword)
      {
         //* calling the method
         c.CallMethod(id, 69);
         //* sending all necessary values
         c.Send(CertificateFileName);		//  string
         // The certificate file name comes first, then the ID file, then the password. Reordering
         // these lines would mix up the paths on the remote side.
         c.Send(IDFileName);		//  string
         // The password goes last.
         c.Send(IDPassword);		//  string
         //* remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Determines whether to convert fonts to .pdf-type 0 or not.
      /// </summary>
      public bool FontEmbedAsType0
      {
         // Slot 70 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 70);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 70);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// General output quality for the images in the output .pdf documents.
      /// </summary>
      public int ImageQuality
      {
         // Slot 71 holds the quality value, which is sent without a range check.
         get
         {
            //* calling property get
            c.GetProperty(id, 71);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 71);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specifies a viewer side panel ( Thumbnails, Bookmarks )
      /// </summary>
      public prnViewerPanel ViewerPanel
      {
         // Slots 72 to 75 hold viewer enums, each sent as an int.
         get
         {
            //* calling property get
            c.GetProperty(id, 72);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnViewerPanel)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 72);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specifies the page layout for the viewer
      /// </summary>
      public prnViewerPageLayout ViewerPageLayout
      {
         // The int is cast to the enum without a check.
         get
         {
            //* calling property get
            c.GetProperty(id, 73);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnViewerPageLayout)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 73);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specifies the magnification level for the viewer
      /// </summary>
      public prnViewerMagnification ViewerMagnification
      {
         // The int is cast to the enum without a check.
         get
         {
            //* calling property get
            c.GetProperty(id, 74);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnViewerMagnification)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 74);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Set the print scaling mode for the viewer.
      /// </summary>
      public prnViewerPrintScaling ViewerPrintScaling
      {
         // The int is cast to the enum without a check.
         get
         {
            //* calling property get
            c.GetProperty(id, 75);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnViewerPrintScaling)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 75);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines whether to hide the viewer menu.
      /// </summary>
      public bool ViewerHideMenuBar
      {
         // Slots 76 to 78 hold viewer flags.
         get
         {
            //* calling property get
            c.GetProperty(id, 76);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 76);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines whether to hide the viewer toolbar.
      /// </summary>
      public bool ViewerHideToolBar
      {
         // Slot 77 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 77);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 77);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Determines whether to hide the viewer window controls.
      /// </summary>
      public bool ViewerHideWinControls
      {
         // Slot 78 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 78);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            bool v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 78);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the PDF/A - Archiving standard conformance
      /// </summary>
      public prnPdfAConformance StandardPdfAConformance
      {
         // Slot 79 carries the PDF/A enum as an int.
         get
         {
            //* calling property get
            c.GetProperty(id, 79);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnPdfAConformance)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 79);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specifies the PDF/X - Exchange standard conformance
      /// </summary>
      public prnPdfXConformance StandardPdfXConformance
      {
         // Slot 80 carries the PDF/X enum as an int. Slot 81 holds its profile path.
         get
         {
            //* calling property get
            c.GetProperty(id, 80);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnPdfXConformance)v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 80);
            //*   sending the value
            c.Send((int)value);	//  enumerated integer
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specifies an ICC CMYK color profile for PDF/X
      /// </summary>
      public string StandardCmykProfile
      {
         // The profile path is passed as a string without any check.
         get
         {
            //* calling property get
            c.GetProperty(id, 81);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 81);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Specifies the fill pattern scaling factor
      /// </summary>
      public double FillPatternScaling
      {
         // Slot 82 is the highest slot here. It holds the scaling factor as a double, with no
         // range check.
         get
         {
            //* calling property get
            c.GetProperty(id, 82);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            double v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         set
         {
            //* calling property set
            c.SetProperty(id, 82);
            //*   sending the value
            c.Send(value);	//  double
            //*   remote execution
            c.ExecuteRemote();
         }
      }

	}
  
	
}
