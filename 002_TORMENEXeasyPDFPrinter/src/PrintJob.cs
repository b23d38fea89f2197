/*
 * Presents one remote print-job object as ordinary .NET members. Each getter, setter or method
 * sends a request over the shared IPC channel that names this object's id and a fixed member
 * number. Calls follow the same order: open the request with CallMethod, GetProperty or
 * SetProperty, Send any arguments, run ExecuteRemote, and only then Receive a result. Enum values
 * are sent as int and cast back when received. The nested PDFSetting object uses the same channel
 * under an id derived from this one.
 */
namespace TORMENEX.easyPDF.Printer
{
    /// <summary>
    /// The constructor is internal, so code outside this assembly gets an instance through
    /// Printer.PrintJob, which passes the printer's channel and id 1.
    /// </summary>
    public class PrintJob
    {
    /// <summary>
    /// Created on the first read of PDFSetting, so every later read returns the same wrapper.
    /// </summary>
    private PDFSetting m_PDFSetting;
    /// <summary>
    /// This is the same channel Printer passes to every wrapper it creates, so all of their
    /// requests go over one connection.
    /// </summary>
    internal IPC c;
    /// <summary>
    /// Sent as the first value of every request, so the remote side knows which object the member
    /// number refers to.
    /// </summary>
    internal int id;
        internal PrintJob(IPC a_c, int a_id)
        {
            c = a_c;
            id = a_id;
        }

        #region Methods
        /// <summary>
        /// Member 1 sends the input name and then the output name. No reply value is received.
        /// </summary>
        public void PrintOut(string InFileName, string OutFileName)
        {
            c.CallMethod(id, 1);
            c.Send(InFileName);
            c.Send(OutFileName);

            c.ExecuteRemote();
        }
        #endregion
        public PDFSetting PDFSetting { get  
            { 
                 if (m_PDFSetting == null)
                      	m_PDFSetting = new PDFSetting(c, 65536 * id + 2);
                return m_PDFSetting;
        }  }
        public int InitializationTimeout { 
        get  
        { 
                 // Member 3 is read with GetProperty and written with SetProperty under the same
                 // number. The getter receives an int only after ExecuteRemote has run.
                 c.GetProperty(id, 3);
                 
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return v;
        }  set
        { 
                 c.SetProperty(id, 3);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }
        public int PageConversionTimeout { 
        get  
        { 
                 c.GetProperty(id, 4);
                 
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return v;
        }  set
        { 
                 c.SetProperty(id, 4);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }
        public int FileConversionTimeout { 
        get  
        { 
                 c.GetProperty(id, 5);
                 
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return v;
        }  set
        { 
                 c.SetProperty(id, 5);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }
        /// <summary>
        /// Write-only: there is no getter, so the value is only ever sent and never read back.
        /// </summary>
        public string SignatureDigitalIDPassword { set
        { 
                 c.SetProperty(id, 6);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }
        public string BannerMessage { 
        get  
        { 
                 c.GetProperty(id, 7);
                 
                c.ExecuteRemote();
                string v;
                c.Receive(out v);
                return v;
        }  set
        { 
                 c.SetProperty(id, 7);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }
        /// <summary>
        /// The received int is cast to prnConversionResult without a range check, so a code with no
        /// named member becomes an unnamed enum value.
        /// </summary>
        public prnConversionResult ConversionResult { get
            {
                c.GetProperty(id, 8);
                
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return (prnConversionResult)v;
        } }
        public string ConversionResultMessage { get
            {
                c.GetProperty(id, 9);
                
                c.ExecuteRemote();
                string v;
                c.Receive(out v);
                return v;
        } }
        public prnPrinterResult PrinterResult { get
            {
                c.GetProperty(id, 10);
                
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return (prnPrinterResult)v;
        } }
        public string PrinterResultMessage { get
            {
                c.GetProperty(id, 11);
                
                c.ExecuteRemote();
                string v;
                c.Receive(out v);
                return v;
        } }

        /// <summary>
        /// Member 12 sends only the input name and returns the reply as a byte array instead of
        /// taking an output name.
        /// </summary>
        public byte[] PrintOut2(string InFileName)
        {
            c.CallMethod(id, 12);
            c.Send(InFileName);

            c.ExecuteRemote();
            byte[] result;
            c.Receive(out result);
            return result;
        }
    public bool MakeTempCopyOfInput { get  
        { 
                 c.GetProperty(id, 13);
                 
                c.ExecuteRemote();
                bool v;
                c.Receive(out v);
                return v;
        }  set
        { 
                 c.SetProperty(id, 13);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }

        /// <summary>
        /// Member 14 sends the input bytes first and then the extension string, which is the only
        /// format information sent with the bytes.
        /// </summary>
        public byte[] PrintOut3(byte[] InStream, string FileExtension)
        {
            c.CallMethod(id, 14);
            c.Send(InStream);
            c.Send(FileExtension);

            c.ExecuteRemote();
            byte[] result;
            c.Receive(out result);
            return result;
        }
    /// <summary>
    /// PageFrom and PageTo are write-only, and each assignment is a separate remote round trip.
    /// </summary>
    public int PageFrom { set
        { 
                 c.SetProperty(id, 15);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }
    public int PageTo { set
        { 
                 c.SetProperty(id, 16);
                 c.Send(value);
                 c.ExecuteRemote();
        }  }
    public prnOfficePreference OfficePreference { 
        get  
        { 
                 c.GetProperty(id, 17);
                 
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return (prnOfficePreference)v;
        }  set
        { 
                 c.SetProperty(id, 17);
                 // Sent as its int value, which matches the way the getter casts the received int
                 // back.
                 c.Send((int)value);

                 c.ExecuteRemote();
                 
        }  }
    public prnWebBrowserPreference WebBrowserPreference { 
        get  
        { 
                 c.GetProperty(id, 18);
                 
                c.ExecuteRemote();
                int v;
                c.Receive(out v);
                return (prnWebBrowserPreference)v;
        }  set
        { 
                 c.SetProperty(id, 18);
                 c.Send((int)value);

                 c.ExecuteRemote();
                 
        }  }
    }
}
