/*
 * Adds printer page layout settings on top of PDFSetting for one remote object, using codes 201 to
 * 209 over c and id. The properties use the same get and set sequence as the job classes. The
 * paper methods use CallMethod instead: CallMethod with the code, then one Send per argument in
 * parameter order, then ExecuteRemote. Only GetPaperSize and IsPaperAvailable read a result with
 * Receive afterwards.
 */
namespace TORMENEX.easyPDF.Printer
{
    public class PrinterSetting : PDFSetting
    {
        internal PrinterSetting(IPC a_c, int a_id)
            : base(a_c, a_id)
        {
        }

        /// <summary>
        /// The paper size is a raw int here, not an enum, so any number is passed through as given.
        /// </summary>
        public int LayoutPaperSize
        {
            get
            {
                c.GetProperty(id, 201);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 201);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public prnPaperOrientation LayoutPaperOrientation
        {
            get
            {
                c.GetProperty(id, 202);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return (prnPaperOrientation)g;
            }
            set
            {
                c.SetProperty(id, 202);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }

        public int LayoutGraphicResolution
        {
            get
            {
                c.GetProperty(id, 203);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 203);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public int LayoutScaling
        {
            get
            {
                c.GetProperty(id, 204);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return g;
            }
            set
            {
                c.SetProperty(id, 204);
                c.Send(value);
                c.ExecuteRemote();
            }
        }

        public void CreatePaper(string PaperName, double Width, double Height)
        {
            // The three arguments are sent in the order name, width, height after CallMethod.
            // Changing the order of the Send calls changes which value sits in which position of
            // the call.
            c.CallMethod(id, 205);
            c.Send(PaperName);
            c.Send(Width);
            c.Send(Height);
            c.ExecuteRemote();
        }

        public void DeletePaper(string PaperName)
        {
            // DeletePaper sends only the name and reads no reply, so this method has nothing to
            // return.
            c.CallMethod(id, 206);
            c.Send(PaperName);
            c.ExecuteRemote();
        }

        public int GetPaperSize(string PaperName)
        {
            c.CallMethod(id, 207);
            c.Send(PaperName);
            // ExecuteRemote must come before Receive, so the size read is the reply to this call.
            c.ExecuteRemote();
            int g;
            c.Receive(out g);
            return g;
        }

        /// <summary>
        /// Returns the bool from the remote reply to code 208 as it is, with no local lookup.
        /// </summary>
        public bool IsPaperAvailable(string PaperName)
        {
            c.CallMethod(id, 208);
            c.Send(PaperName);
            c.ExecuteRemote();
            bool g;
            c.Receive(out g);
            return g;
        }

        /// <summary>
        /// The print color type uses code 209, after the method codes 205 to 208. It is sent as an
        /// int and cast back on read.
        /// </summary>
        public prnPrintColorType LayoutPrintColorType
        {
            get
            {
                c.GetProperty(id, 209);
                c.ExecuteRemote();
                int g;
                c.Receive(out g);
                return (prnPrintColorType)g;
            }
            set
            {
                c.SetProperty(id, 209);
                c.Send((int)value);
                c.ExecuteRemote();
            }
        }
    }
}
