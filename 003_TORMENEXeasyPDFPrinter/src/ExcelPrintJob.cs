/*
 * Gives access to the Excel options of one remote print job. Each property works through the
 * channel c and the object number id, both handed to the base constructor. A getter runs
 * GetProperty with a property code, then ExecuteRemote, then Receive to read the result. A setter
 * runs SetProperty with the code, then Send with the value, then ExecuteRemote. Codes 50 to 66 are
 * used here, one per property, and each property's getter and setter share that code. The margin,
 * paper, password, zoom and fit-to-pages options have setters only.
 */
namespace TORMENEX.easyPDF.Printer
{
    /// <summary>
    /// Only code in this assembly can create an instance, because the constructor is internal.
    /// Callers therefore receive the object already bound to a channel and an id.
    /// </summary>
    public class ExcelPrintJob : PrintJob
    {
        internal ExcelPrintJob(IPC a_c, int a_id) : base(a_c, a_id) { }

        public bool PrintAllSheets
        {
            get
            {
                // Code 50 is all that tells the remote side which option is meant, so the getter
                // and setter here must both use 50.
                c.GetProperty(id, 50);
                // Receive runs after ExecuteRemote, so the value it reads comes back from the call
                // just executed.
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 50);
                // The value is sent between choosing the code and ExecuteRemote, so it goes with
                // that code's call.
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// The four margins take codes 51 to 54 and have no getter, so a value set here cannot be
        /// read back through this class.
        /// </summary>
        public double MarginLeft
        {
            set
            {
                c.SetProperty(id, 51);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public double MarginTop
        {
            set
            {
                c.SetProperty(id, 52);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public double MarginRight
        {
            set
            {
                c.SetProperty(id, 53);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public double MarginBottom
        {
            set
            {
                c.SetProperty(id, 54);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public prnPaperOrientation PaperOrientation
        {
            set
            {
                c.SetProperty(id, 55);
                // The enum is sent as its underlying int; no check here limits it to the named
                // members.
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public prnMsoPaperSize PaperSize
        {
            set
            {
                c.SetProperty(id, 56);
                // The paper size enum is sent as an int, the same way as the orientation.
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public string DocumentPassword
        {
            set
            {
                c.SetProperty(id, 57);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Zoom and the two fit-to-pages settings take plain ints, codes 58 to 60. Nothing here
        /// checks their range before sending.
        /// </summary>
        public int Zoom
        {
            set
            {
                c.SetProperty(id, 58);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public int FitToPagesWide
        {
            set
            {
                c.SetProperty(id, 59);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public int FitToPagesTall
        {
            set
            {
                c.SetProperty(id, 60);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// From code 61 on, every property has both a getter and a setter.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                c.GetProperty(id, 61);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 61);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool EnableAutoMacros
        {
            get
            {
                c.GetProperty(id, 62);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 62);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool InteractiveUserSession
        {
            get
            {
                c.GetProperty(id, 63);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 63);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool HighQualityModeForGraphics
        {
            get
            {
                c.GetProperty(id, 64);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 64);
                c.Send(value);
                c.ExecuteRemote();
            }
        }
        /// <summary>
        /// The codes run on without gaps. A new property needs a number not used elsewhere in this
        /// class, or two properties would address the same remote setting.
        /// </summary>
        public bool DisplayAlerts
        {
            get
            {
                c.GetProperty(id, 65);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 65);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool PrintEachSheetThenMerge
        {
            get
            {
                c.GetProperty(id, 66);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 66);
                c.Send(value);
                c.ExecuteRemote();
            }
        }
    }
}
