/*
 * Gives access to three Outlook options of a remote print job, under codes 50 to 52. Each uses the
 * shared pattern: GetProperty, ExecuteRemote and Receive to read, or SetProperty, Send and
 * ExecuteRemote to write.
 */
namespace TORMENEX.easyPDF.Printer
{
    public class OutlookPrintJob : PrintJob
    {
        internal OutlookPrintJob(IPC a_c, int a_id)
            : base(a_c, a_id)
        {
        }

        /// <summary>
        /// The timeout travels as a plain int in both directions. Its unit and range are not
        /// checked here.
        /// </summary>
        public int QueueWaitTimeout
        {
            get
            {
                c.GetProperty(id, 50);
                c.ExecuteRemote();
                int g;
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

        public bool ConvertAttachments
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

        public bool AttachAttachments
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
    }
}
