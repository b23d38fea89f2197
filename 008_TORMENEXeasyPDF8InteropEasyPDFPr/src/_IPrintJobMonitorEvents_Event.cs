/*
 * Exposes the print job monitor's five callbacks as C# events. Every handler takes the job id uID,
 * some also take job data, a page number or an error code, and each returns an int. Warning 1591,
 * about public members without XML comments, is disabled for this file and restored at its end.
 */
#pragma warning disable 1591

#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    // Event side of the _IPrintJobMonitorEvents source interface, as the event provider uses it: the five handler
    // delegates, the .NET event interface and the sink helper that holds one delegate per Advise.

    public delegate int _IPrintJobMonitorEvents_OnPrinterInitEventHandler(int uID, object JobInfo);
    /// <summary>
    /// JobInfo arrives untyped as object, so subscribers cast it to what they expect.
    /// </summary>
    public delegate int _IPrintJobMonitorEvents_OnPrinterUpdateEventHandler(int uID, object JobInfo);
    public delegate int _IPrintJobMonitorEvents_OnPrinterStartEventHandler(int uID);
    public delegate int _IPrintJobMonitorEvents_OnPageStartEventHandler(int uID, int PageNumber);
    public delegate int _IPrintJobMonitorEvents_OnPrinterEndEventHandler(int uID, int ErrCode);

    /// <summary>
    /// ComVisible(false) hides this interface from COM, so only .NET code subscribes through it.
    /// </summary>
    [ComVisible(false)]
    public interface _IPrintJobMonitorEvents_Event
    {
        event _IPrintJobMonitorEvents_OnPrinterInitEventHandler OnPrinterInit;
        event _IPrintJobMonitorEvents_OnPrinterUpdateEventHandler OnPrinterUpdate;
        event _IPrintJobMonitorEvents_OnPrinterStartEventHandler OnPrinterStart;
        event _IPrintJobMonitorEvents_OnPageStartEventHandler OnPageStart;
        event _IPrintJobMonitorEvents_OnPrinterEndEventHandler OnPrinterEnd;
    }

    /// <summary>
    /// ClassInterface(None) means no class interface is generated for the helper when COM sees it.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IPrintJobMonitorEvents_SinkHelper
    {
        public int m_dwCookie;
        public _IPrintJobMonitorEvents_OnPrinterInitEventHandler m_OnPrinterInitDelegate;
        public _IPrintJobMonitorEvents_OnPrinterUpdateEventHandler m_OnPrinterUpdateDelegate;
        public _IPrintJobMonitorEvents_OnPrinterStartEventHandler m_OnPrinterStartDelegate;
        public _IPrintJobMonitorEvents_OnPageStartEventHandler m_OnPageStartDelegate;
        public _IPrintJobMonitorEvents_OnPrinterEndEventHandler m_OnPrinterEndDelegate;

        internal _IPrintJobMonitorEvents_SinkHelper()
        {
            // The cookie stays 0 until a connection assigns one.
            m_dwCookie = 0;
        }
    }
}
#pragma warning restore
