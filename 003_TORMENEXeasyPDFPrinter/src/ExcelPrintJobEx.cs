/*
 * Gives access to the extended Excel options of one remote print job, using the same get and set
 * sequence over c and id as the other job classes. Codes 50 to 62 carry the same property names
 * here as in ExcelPrintJob. From 63 the meanings differ: 63 is ConvertHyperlinks here but
 * InteractiveUserSession there, and DisplayAlerts is 69 here but 65 there. A code's meaning
 * therefore depends on which class sends it. Options such as ExcelTimeout, NativeOfficePDF,
 * IgnorePrintAreas and OptimizeForScreen have both a getter and a setter.
 */
namespace TORMENEX.easyPDF.Printer
{
    public class ExcelPrintJobEx : PrintJob
    {
        /// <summary>
        /// The internal constructor limits creation to this assembly. The channel and id go
        /// straight to PrintJob.
        /// </summary>
        internal ExcelPrintJobEx(IPC a_c, int a_id) : base(a_c, a_id) { }

        public bool PrintAllSheets
        {
            get
            {
                // Each getter uses the same code as its setter, so a value written under 50 is
                // read back under 50.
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
        /// The margins, orientation, paper size, password, zoom and fit-to-pages settings have
        /// setters only. They use the same codes 51 to 60 as ExcelPrintJob.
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
                // The orientation goes over the channel as the int behind the enum value.
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public prnMsoPaperSize PaperSize
        {
            set
            {
                c.SetProperty(id, 56);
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

        /// <summary>
        /// Code 63 means ConvertHyperlinks for this class. The same number means
        /// InteractiveUserSession in ExcelPrintJob, so codes can't be copied between the two
        /// classes.
        /// </summary>
        public bool ConvertHyperlinks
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

        public bool IncludeDocProps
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

        public bool NativeOfficePDF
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

        /// <summary>
        /// The timeout is received into an int, unlike the bool options around it. The remote reply
        /// for code 66 has to be an int value.
        /// </summary>
        public int ExcelTimeout
        {
            get
            {
                c.GetProperty(id, 66);
                c.ExecuteRemote();
                int g;
                // The int read here is returned unchanged, with no unit conversion or range check.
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

        public bool IgnorePrintAreas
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

        public bool OptimizeForScreen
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

        /// <summary>
        /// DisplayAlerts is code 69 here but 65 in ExcelPrintJob. Any code in 63 to 69 depends on
        /// which job class sends it.
        /// </summary>
        public bool DisplayAlerts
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
    }
}
