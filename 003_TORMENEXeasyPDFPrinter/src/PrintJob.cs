using System.Linq;

namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// Printing of a document
	/// </summary>
	public class PrintJob
	{
      /*
      *   Constructor and private fields
      */
      private PDFSetting m_PDFSetting;
      //* c contains all logic for communication with the library
      internal IPC c;
      //*   id is used for addressing the correct object by the library
      internal int id;
      
      /// <summary>
      /// Instances are created only inside this library. The IPC channel and id given here address
      /// every later remote call made by this object.
      /// </summary>
      internal PrintJob(IPC a_c, int a_id)
      {
         // Every call on this object goes through this one channel. The steps of one call must not
         // interleave with the steps of another call on the same channel.
         c = a_c;
         // The id picks the remote object. Each member adds its own slot number to it, and that
         // number must match the slot the remote side expects.
         id = a_id;
      }
      /// <summary>
      /// Prints the document.
      /// </summary>
      public void PrintOut(string InFileName, string OutFileName)
      {
         //* calling the method
         c.CallMethod(id, 1);
         //* sending all necessary values
         c.Send(InFileName);		//  string
         // Values are sent in the order the remote method takes them: input first, then output.
         // Swapping the two lines would swap the paths on the remote side.
         c.Send(OutFileName);		//  string
         //* remote execution
         c.ExecuteRemote();
      }

      /// <summary>
      /// Gets PDFSetting instance for access to PS to PDF conversion settings
      /// </summary>
      public PDFSetting PDFSetting
      {
         // The settings object is created on first access and then cached, so every later read
         // returns the same instance.
         get
         {
            //*   check existance
            if (m_PDFSetting == null)
            {
               // The child id puts this job's id in the upper 16 bits and slot 2 in the lower
               // bits. For example, id 3 gives 0x10000 * 3 + 2 = 196610. If id reaches 0x8000 or
               // more, the product overflows int, which wraps in the default unchecked context.
               m_PDFSetting = new PDFSetting(c, 0x10000 * id + 2);
            }
            // No remote call is made here. The remote settings object is only reached when one of
            // its members is used.
            return m_PDFSetting;
         }
      }

      /// <summary>
      /// Gets or sets the timeout for printing initialization. The value is in seconds.
      /// </summary>
      public int InitializationTimeout
      {
         // Slot 3 is shared by get and set. Whether the call reads or writes is chosen by
         // GetProperty or SetProperty, not by a different number.
         get
         {
            //* calling property get
            c.GetProperty(id, 3);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            // The value can only be read after ExecuteRemote has run. Receiving before it would
            // read a reply that has not arrived yet.
            c.Receive(out v);
            return v;	// property value
         }
         // No range check is made before sending, so any int, including zero or a negative value,
         // reaches the remote side as it is.
         set
         {
            //* calling property set
            c.SetProperty(id, 3);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the timeout for printing of one page. Value is in seconds.
      /// </summary>
      public int PageConversionTimeout
      {
         // Slot 4 is used for both reading and writing this timeout.
         get
         {
            //* calling property get
            c.GetProperty(id, 4);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         // The value is sent without a range check, and the remote side decides what to do with
         // it.
         set
         {
            //* calling property set
            c.SetProperty(id, 4);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the timeout for printing out a file. The value is in seconds.
      /// </summary>
      public int FileConversionTimeout
      {
         // Slot 5 is used for both reading and writing this timeout.
         get
         {
            //* calling property get
            c.GetProperty(id, 5);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         // The value is sent without a range check, and the remote side decides what to do with
         // it.
         set
         {
            //* calling property set
            c.SetProperty(id, 5);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Sets the Digital ID Pasword. The Digital ID Pasword, which is required to use the Digital ID for digital signing the PDF Files.
      /// </summary>
      public string SignatureDigitalIDPassword
      {

         // This property has no getter, so the value can be written but never read back through
         // this object.
         set
         {
            //* calling property set
            c.SetProperty(id, 6);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets the Banner Message. The application must display this message and the user must acknow
      /// </summary>
      public string BannerMessage
      {
         // Slot 7 is used for both reading and writing the banner text.
         get
         {
            //* calling property get
            c.GetProperty(id, 7);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
         // The string is passed through as given, and no null or empty check is made here.
         set
         {
            //* calling property set
            c.SetProperty(id, 7);
            //*   sending the value
            c.Send(value);	//  string
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets the Conversion Result Code
      /// </summary>
      public prnConversionResult ConversionResult
      {
         // This property is read only. It returns the remote state as it is when read, so it
         // should be read after a print call.
         get
         {
            //* calling property get
            c.GetProperty(id, 8);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            // The int is cast to the enum without a check, so a code the enum does not define
            // comes back as an unnamed value.
            return (prnConversionResult)v;	// property value
         }
      }

      /// <summary>
      /// Gets the Conversion Result Message
      /// </summary>
      public string ConversionResultMessage
      {
         // Slot 9 is read only and returns the text that goes with ConversionResult.
         get
         {
            //* calling property get
            c.GetProperty(id, 9);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
      }

      /// <summary>
      /// Gets the Printer Operation Result Code
      /// </summary>
      public prnPrinterResult PrinterResult
      {
         // Slot 10 is read only and reports the printer side of the last operation.
         get
         {
            //* calling property get
            c.GetProperty(id, 10);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            // The int is cast to the enum without a check, so a code the enum does not define
            // comes back as an unnamed value.
            return (prnPrinterResult)v;	// property value
         }
      }

      /// <summary>
      /// Gets the Printer Operation Result Message
      /// </summary>
      public string PrinterResultMessage
      {
         // Slot 11 is read only and returns the text that goes with PrinterResult.
         get
         {
            //* calling property get
            c.GetProperty(id, 11);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            string v;	//  needed variable
            c.Receive(out v);
            return v;	// property value
         }
      }

      /// <summary>
      /// Prints the document. 
      /// </summary>
      public byte[] PrintOut2(string InFileName)
      {
         //* calling the method
         c.CallMethod(id, 12);
         //* sending all necessary values
         c.Send(InFileName);		//  string
         //* remote execution
         c.ExecuteRemote();
         //*   sending back the value arrived from the library
         byte[] result;	//  needed variable
         // Unlike PrintOut, no output path is sent. The result comes back as the returned bytes
         // instead.
         c.Receive(out result);
         return result;	// Result of the method
      }

      /// <summary>
      /// Gets or sets whether to create a PDF copy of the file to print out.
      /// </summary>
      public bool MakeTempCopyOfInput
      {
         // Slot 13 is used for both reading and writing this flag.
         get
         {
            //* calling property get
            c.GetProperty(id, 13);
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
            c.SetProperty(id, 13);
            //*   sending the value
            c.Send(value);	//  boolean
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Prints the document. 
      /// </summary>
      public byte[] PrintOut3(byte[] InStream, string FileExtension)
      {
         //* calling the method
         c.CallMethod(id, 14);
         //* sending all necessary values
         c.Send(InStream);		//  UIBinary
         // The extension is sent after the data. The in-memory input carries no file name, so the
         // extension is what describes its type to the remote side.
         c.Send(FileExtension);		//  string
         //* remote execution
         c.ExecuteRemote();
         //*   sending back the value arrived from the library
         byte[] result;	//  needed variable
         // The output document is returned as bytes, just as in PrintOut2.
         c.Receive(out result);
         return result;	// Result of the method
      }

      /// <summary>
      /// Sets the page to print out from.
      /// </summary>
      public int PageFrom
      {

         // This property is write only. It is paired with PageTo, and no check here makes sure
         // PageFrom is not greater than PageTo.
         set
         {
            //* calling property set
            c.SetProperty(id, 15);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Sets the page to print out to.
      /// </summary>
      public int PageTo
      {

         // This property is write only, and it takes the same form as PageFrom.
         set
         {
            //* calling property set
            c.SetProperty(id, 16);
            //*   sending the value
            c.Send(value);	//  AVInteger
            //*   remote execution
            c.ExecuteRemote();
         }
      }

      /// <summary>
      /// Gets or sets Office printing preference: via print out or via automation.
      /// </summary>
      public prnOfficePreference OfficePreference
      {
         // The enum travels as a plain int in both directions.
         get
         {
            //* calling property get
            c.GetProperty(id, 17);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnOfficePreference)v;	// property value
         }
         // The cast sends the enum's underlying int, so it must stay in step with the numbering on
         // the remote side.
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
      /// Gets or sets HTML printing preference: HTTP request or web page capturing.
      /// </summary>
      public prnWebBrowserPreference WebBrowserPreference
      {
         // The enum travels as a plain int in both directions.
         get
         {
            //* calling property get
            c.GetProperty(id, 18);
            //*	remote execution
            c.ExecuteRemote();
            //*	getting the value from the library
            int v;	//  needed variable
            c.Receive(out v);
            return (prnWebBrowserPreference)v;	// property value
         }
         // The cast sends the enum's underlying int, so it must stay in step with the numbering on
         // the remote side.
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

   }


	
}
