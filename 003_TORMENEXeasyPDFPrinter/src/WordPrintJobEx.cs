/*
 * Gives access to the extended Word options of one remote print job, using the same get and set
 * sequence over c and id as WordPrintJob. It uses codes 50, 51, 53 to 61, 63, 66, 67 and 70 to 81.
 * Up to 67, shared names keep the same numbers as WordPrintJob. Later shared names move:
 * RevisionMode is 78 here but 70 there, Encoding is 80 here but 73 there, and DisplayAlerts is 81
 * here but 74 there. Codes 70 to 74 therefore mean different options in the two classes.
 */
namespace TORMENEX.easyPDF.Printer
{
    public class WordPrintJobEx : PrintJob
    {
        /// <summary>
        /// The internal constructor limits creation to this assembly. The channel and id go to
        /// PrintJob.
        /// </summary>
        internal WordPrintJobEx(IPC a_c, int a_id) : base(a_c, a_id) { }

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

        /// <summary>
        /// Code 51 is exchanged as an int cast to prnBookmarks here, while WordPrintJob sends a
        /// bool under the same code. The type on the wire depends on the class.
        /// </summary>
        public prnBookmarks ConvertBookmarks
        {
            get
            {
                c.GetProperty(id, 51);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                // The cast accepts any int the remote side returns, including numbers that match
                // no named prnBookmarks member.
                return (prnBookmarks)g;
            }
            set
            {
                c.SetProperty(id, 51);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// The margins are write-only and use codes 53 to 56, the same as in WordPrintJob.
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
        /// PageWidth and PageHeight are write-only doubles under 59 and 60.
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
        /// EnableAutoMacros keeps code 63, and OpenAndRepair and ReadOnly keep 66 and 67, matching
        /// WordPrintJob.
        /// </summary>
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

        /// <summary>
        /// From here on the numbers stop matching WordPrintJob. Code 70 is OptimizeForScreen here
        /// but RevisionMode there.
        /// </summary>
        public bool OptimizeForScreen
        {
            get
            {
                c.GetProperty(id, 70);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 70);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool IncludeDocProps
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

        public bool IncludeDocumentMarkups
        {
            get
            {
                c.GetProperty(id, 72);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 72);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool BitmapNonEmbeddableFonts
        {
            get
            {
                c.GetProperty(id, 73);
                c.ExecuteRemote();
                bool g;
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

        public bool NativeOfficePDF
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

        /// <summary>
        /// The two NativeOffice flags under 75 and 76 are set separately from NativeOfficePDF under
        /// 74. Each has its own call.
        /// </summary>
        public bool NativeOfficeStandardPDFA
        {
            get
            {
                c.GetProperty(id, 75);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 75);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool NativeOfficeDocStructureTags
        {
            get
            {
                c.GetProperty(id, 76);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 76);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// WordTimeout is an int under code 77, passed through unchanged in both directions.
        /// </summary>
        public int WordTimeout
        {
            get
            {
                c.GetProperty(id, 77);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 77);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// RevisionMode is sent as an int and cast back on read, like the other enum options.
        /// </summary>
        public prnRevisionMode RevisionMode
        {
            get
            {
                c.GetProperty(id, 78);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return (prnRevisionMode)g;
            }
            set
            {
                c.SetProperty(id, 78);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public bool PreserveAttachments
        {
            get
            {
                c.GetProperty(id, 79);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 79);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// Encoding is a plain int under code 80, not a System.Text type.
        /// </summary>
        public int Encoding
        {
            get
            {
                c.GetProperty(id, 80);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 80);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// DisplayAlerts is code 81 here, the highest number in this class.
        /// </summary>
        public bool DisplayAlerts
        {
            get
            {
                c.GetProperty(id, 81);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 81);
                c.Send(value);
                c.ExecuteRemote();
            }
        }
    }
}
