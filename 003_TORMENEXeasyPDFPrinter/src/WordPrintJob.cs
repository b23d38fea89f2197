/*
 * Gives access to the Word options of one remote print job, under codes 50 to 74. Each property
 * has one code. A getter runs GetProperty, ExecuteRemote and Receive; a setter runs SetProperty,
 * Send and ExecuteRemote, with the value sent before the call executes. Options are bool, int,
 * string, double or enum. Enums go out as ints and are cast back on read. Margins, page size and
 * orientation, and the document password have setters only.
 */
using System.Text;

namespace TORMENEX.easyPDF.Printer
{
    /// <summary>
    /// The internal constructor means instances come only from code in this assembly. The channel
    /// and id go to PrintJob.
    /// </summary>
    public class WordPrintJob : PrintJob
    {
        internal WordPrintJob(IPC a_c, int a_id) : base(a_c, a_id) { }

        public bool ConvertHyperlinks
        {
            get
            {
                c.GetProperty(id, 50);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 50);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool ConvertBookmarks
        {
            get
            {
                c.GetProperty(id, 51);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 51);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// BookmarkDepth is exchanged as a string, received into a string local, and returned as
        /// given.
        /// </summary>
        public string BookmarkDepth
        {
            get
            {
                c.GetProperty(id, 52);
                c.ExecuteRemote();
                string g;
                // Receive fills g only after ExecuteRemote has run the get for code 52.
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 52);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Margins take codes 53 to 56 and have no getter, so values set here cannot be read back.
        /// </summary>
        public double MarginLeft
        {
            set
            {
                c.SetProperty(id, 53);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public double MarginTop
        {
            set
            {
                c.SetProperty(id, 54);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public double MarginRight
        {
            set
            {
                c.SetProperty(id, 55);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public double MarginBottom
        {
            set
            {
                c.SetProperty(id, 56);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public prnPaperOrientation PaperOrientation
        {
            set
            {
                c.SetProperty(id, 57);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public prnMsoPaperSize PaperSize
        {
            set
            {
                c.SetProperty(id, 58);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// PageWidth and PageHeight are doubles under codes 59 and 60 and are also write-only. No
        /// check here relates them to PaperSize.
        /// </summary>
        public double PageWidth
        {
            set
            {
                c.SetProperty(id, 59);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public double PageHeight
        {
            set
            {
                c.SetProperty(id, 60);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public string DocumentPassword
        {
            set
            {
                c.SetProperty(id, 61);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// AddInTimeout is an int exchanged unchanged in both directions. Its unit is not stated in
        /// this code.
        /// </summary>
        public int AddInTimeout
        {
            get
            {
                c.GetProperty(id, 62);
                c.ExecuteRemote();
                int g;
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

        public bool EnableAutoMacros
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

        public bool PrintInBackground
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

        public bool PrintRevisions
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

        public bool OpenAndRepair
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

        public bool ReadOnly
        {
            get
            {
                c.GetProperty(id, 67);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 67);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool FitInvalidMargins
        {
            get
            {
                c.GetProperty(id, 68);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 68);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool InteractiveUserSession
        {
            get
            {
                c.GetProperty(id, 69);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 69);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// RevisionMode is read as an int and cast to prnRevisionMode. An int with no named member
        /// still casts without error.
        /// </summary>
        public prnRevisionMode RevisionMode
        {
            get
            {
                c.GetProperty(id, 70);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return (prnRevisionMode)g;
            }
            set
            {
                c.SetProperty(id, 70);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public bool HighQualityModeForGraphics
        {
            get
            {
                c.GetProperty(id, 71);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 71);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// The hyperlink method under code 72 is separate from the ConvertHyperlinks flag under
        /// code 50. Each is set on its own call.
        /// </summary>
        public prnWdHyperlinksMethod ConvertHyperlinksMethod
        {
            get
            {
                c.GetProperty(id, 72);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return (prnWdHyperlinksMethod)g;
            }
            set
            {
                c.SetProperty(id, 72);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Encoding is a plain int under code 73. Inside this class the name refers to this
        /// property, not to a type from System.Text.
        /// </summary>
        public int Encoding
        {
            get
            {
                c.GetProperty(id, 73);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 73);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// DisplayAlerts closes the range at 74. A new property needs a number not already used in
        /// this class.
        /// </summary>
        public bool DisplayAlerts
        {
            get
            {
                c.GetProperty(id, 74);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 74);
                c.Send(value);
                c.ExecuteRemote();
            }
        }
    }
}
