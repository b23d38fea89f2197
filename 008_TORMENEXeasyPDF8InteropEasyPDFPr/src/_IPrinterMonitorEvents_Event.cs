/*
 * Declares the same five callbacks, signatures and int return type for the printer monitor source
 * as the print job monitor's declarations do, but under _IPrinterMonitorEvents names. Warning 1591
 * is switched off for the file and restored at its end.
 */
#pragma warning disable 1591

#region Using directives

using System;
using System.Runtime.InteropServices;

#endregion

namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    // Event side of the _IPrinterMonitorEvents source interface, as the event provider uses it: the five handler
    // delegates, the .NET event interface and the sink helper that holds one delegate per Advise.

    public delegate int _IPrinterMonitorEvents_OnPrinterInitEventHandler(int uID, object JobInfo);
    /// <summary>
    /// OnPrinterUpdate takes the same untyped JobInfo object as OnPrinterInit, so subscribers cast
    /// it themselves.
    /// </summary>
    public delegate int _IPrinterMonitorEvents_OnPrinterUpdateEventHandler(int uID, object JobInfo);
    public delegate int _IPrinterMonitorEvents_OnPrinterStartEventHandler(int uID);
    public delegate int _IPrinterMonitorEvents_OnPageStartEventHandler(int uID, int PageNumber);
    public delegate int _IPrinterMonitorEvents_OnPrinterEndEventHandler(int uID, int ErrCode);

    /// <summary>
    /// This interface is not visible to COM, and only .NET subscribers use its events.
    /// </summary>
    [ComVisible(false)]
    public interface _IPrinterMonitorEvents_Event
    {
        event _IPrinterMonitorEvents_OnPrinterInitEventHandler OnPrinterInit;
        event _IPrinterMonitorEvents_OnPrinterUpdateEventHandler OnPrinterUpdate;
        event _IPrinterMonitorEvents_OnPrinterStartEventHandler OnPrinterStart;
        event _IPrinterMonitorEvents_OnPageStartEventHandler OnPageStart;
        event _IPrinterMonitorEvents_OnPrinterEndEventHandler OnPrinterEnd;
    }

    /// <summary>
    /// No automatic class interface is produced for the sink helper.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IPrinterMonitorEvents_SinkHelper
    {
        /// <summary>
        /// The cookie is public, so code outside the helper can store and read it.
        /// </summary>
        public int m_dwCookie;
        public _IPrinterMonitorEvents_OnPrinterInitEventHandler m_OnPrinterInitDelegate;
        public _IPrinterMonitorEvents_OnPrinterUpdateEventHandler m_OnPrinterUpdateDelegate;
        public _IPrinterMonitorEvents_OnPrinterStartEventHandler m_OnPrinterStartDelegate;
        public _IPrinterMonitorEvents_OnPageStartEventHandler m_OnPageStartDelegate;
        public _IPrinterMonitorEvents_OnPrinterEndEventHandler m_OnPrinterEndDelegate;

        /// <summary>
        /// The constructor is internal, so only this assembly creates helpers, and each one starts
        /// with a zero cookie.
        /// </summary>
        internal _IPrinterMonitorEvents_SinkHelper()
        {
            m_dwCookie = 0;
        }
    }
}
#pragma warning restore
