/*
 * Gives access to the PowerPoint options of one remote print job, under codes 50 to 60. Reads go
 * through GetProperty, ExecuteRemote and Receive; writes go through SetProperty, Send and
 * ExecuteRemote. Enum options go out as their int value. On reading, the int comes back and is
 * cast to the enum type.
 */
namespace TORMENEX.easyPDF.Printer
{
    public class PowerPointPrintJob : PrintJob
    {
        internal PowerPointPrintJob(IPC a_c, int a_id) : base(a_c, a_id) { }

        public prnPpColorType PrintColorType
        {
            get
            {
                c.GetProperty(id, 50);
                c.ExecuteRemote();
                // The enum is read as an int and cast, because Send and Receive are used here only
                // with int for enum data.
                int g;
                c.Receive(out g);
                // A C# cast to an enum accepts any int. A number outside the named members comes
                // back as an unnamed value, not an error.
                return (prnPpColorType)g;
            }
            set
            {
                c.SetProperty(id, 50);
                // The setter sends (int)value, the inverse of the getter's cast, so a value
                // written and read back under code 50 keeps its number.
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// QueueWaitTimeout is code 51 here but 50 in OutlookPrintJob. Codes are numbered per
        /// class.
        /// </summary>
        public int QueueWaitTimeout
        {
            get
            {
                c.GetProperty(id, 51);
                c.ExecuteRemote();
                int g;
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

        public bool FitToPage
        {
            get
            {
                c.GetProperty(id, 52);
                c.ExecuteRemote();
                bool g;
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

        public bool FrameSlides
        {
            get
            {
                c.GetProperty(id, 53);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 53);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        /// <summary>
        /// HandoutOrder and OutputType follow the same int round trip as PrintColorType, under
        /// codes 54 and 55.
        /// </summary>
        public prnPpHandoutOrder HandoutOrder
        {
            get
            {
                c.GetProperty(id, 54);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return (prnPpHandoutOrder)g;
            }
            set
            {
                c.SetProperty(id, 54);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public prnPpOutputType OutputType
        {
            get
            {
                c.GetProperty(id, 55);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return (prnPpOutputType)g;
            }
            set
            {
                c.SetProperty(id, 55);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public bool InteractiveUserSession
        {
            get
            {
                c.GetProperty(id, 56);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 56);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool EnableMacros
        {
            get
            {
                c.GetProperty(id, 57);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 57);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool EnableConversionRequestQueueing
        {
            get
            {
                c.GetProperty(id, 58);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 58);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public bool HighQualityModeForGraphics
        {
            get
            {
                c.GetProperty(id, 59);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 59);
                c.Send(value);
                c.ExecuteRemote();
            }
        }
        /// <summary>
        /// DisplayAlerts is the last code here, 60. It directly follows HighQualityModeForGraphics
        /// at 59.
        /// </summary>
        public bool DisplayAlerts
        {
            get
            {
                c.GetProperty(id, 60);
                c.ExecuteRemote();
                bool g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 60);
                c.Send(value);
                c.ExecuteRemote();
            }
        }
    }
}
