using System;
using System.Threading;

namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// PRINTERMONITOR CLASS
	/// Represents an easyPDF printer monitor service connection.
	/// </summary>
	public sealed class PrinterMonitor : IDisposable
	{
		#region Internal Properties

		/// <summary>
		/// Sent as the first argument of every SetProperty, GetProperty and CallMethod call made by
		/// this monitor.
		/// </summary>
		internal Int32 id;

		/// <summary>
		/// constructor
		/// </summary>
		/// <param name="printer_c">Printer instance is associated with.</param>
		/// <param name="a_id">Unique identifier # within the application.</param>
		internal PrinterMonitor(IPC printer_c, int a_id)
		{
			// c is the printer connection used for property and method calls. The listener gets
			// its own connection from StartPrinterMonitor below, and only that one is disposed by
			// this class.
			c = printer_c;
			id = a_id;

			/* create monitor for service */
			monitor_c = printer_c.StartPrinterMonitor();
			// The back reference is set before the thread starts, so it is already in place when
			// ListenOnPrinterMonitor begins.
			monitor_c.printerMonitor = this;

			/* start monitor thread */
			monitorThread = new Thread(new ThreadStart(Run));
			// The thread is not marked as background, so until ListenOnPrinterMonitor returns it
			// keeps the process alive even after the rest of the application has finished.
			monitorThread.Start();
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Waits for the monitor thread to finish, then disposes the
		/// monitor connection.
		/// </summary>
		public void Dispose()
		{
			// Join blocks until Run returns, which happens only when ListenOnPrinterMonitor
			// returns. Any exception from Join is swallowed so the listening connection is still
			// disposed.
			try
			{
				monitorThread.Join();
			}
			catch { }
			// The null check lets Dispose be called more than once. A second call joins a thread
			// that has already finished, which returns at once.
			if (monitor_c != null)
			{
				monitor_c.Dispose();
				monitor_c = null;
			}
		}

		#endregion

		/// <summary>
		/// delegate used to get printer initilization event notification.
		/// </summary>
		/// <param name="uID">job's unique id.</param>
		/// <param name="JobInfo">associated print job value.</param>
		public delegate prnMonitorResponse OnPrinterInitEventHandler(Int32 uID, PrintJobInfo JobInfo);

		private event OnPrinterInitEventHandler evOnPrinterInit;
		/// <summary>
		/// event used to get printer initilization event notification.
		/// </summary>
		public event OnPrinterInitEventHandler OnPrinterInit
		{
			// Lock-free add: combine with the value read, then publish only if the field still
			// holds that value. If another thread changed it in between, retry with the new value.
			// Combining with null yields the handler itself.
			add
			{
				OnPrinterInitEventHandler old;
				OnPrinterInitEventHandler current;
				current = evOnPrinterInit;
				do
				{
					old = current;
					OnPrinterInitEventHandler comb = (OnPrinterInitEventHandler)System.Delegate.Combine(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterInitEventHandler>(ref evOnPrinterInit, comb, old);
				}
				while (current != old);
			}
			// Same compare-and-swap loop as add. Removing the last handler leaves the field null,
			// which the Fire methods treat as having no subscribers.
			remove
			{
				OnPrinterInitEventHandler old;
				OnPrinterInitEventHandler current;
				current = evOnPrinterInit;
				do
				{
					old = current;
					OnPrinterInitEventHandler rem = (OnPrinterInitEventHandler)System.Delegate.Remove(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterInitEventHandler>(ref evOnPrinterInit, rem, old);
				}
				while (current != old);
			}
		}
		/// <summary>
		/// delegate used to get printer update event notification.
		/// </summary>
		/// <param name="uID">job's unique id.</param>
		/// <param name="JobInfo">associated print job value.</param>
		public delegate prnMonitorResponse OnPrinterUpdateEventHandler(
			Int32 uID,
			PrintJobInfo JobInfo);

		private event OnPrinterUpdateEventHandler evOnPrinterUpdate;
		/// <summary>
		/// event used to get printer update event notification.
		/// </summary>
		public event OnPrinterUpdateEventHandler OnPrinterUpdate
		{
			add
			{
				OnPrinterUpdateEventHandler old;
				OnPrinterUpdateEventHandler current;
				current = evOnPrinterUpdate;
				do
				{
					old = current;
					OnPrinterUpdateEventHandler comb = (OnPrinterUpdateEventHandler)System.Delegate.Combine(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterUpdateEventHandler>(ref evOnPrinterUpdate, comb, old);
				}
				while (current != old);
			}
			remove
			{
				OnPrinterUpdateEventHandler old;
				OnPrinterUpdateEventHandler current;
				current = evOnPrinterUpdate;
				do
				{
					old = current;
					OnPrinterUpdateEventHandler rem = (OnPrinterUpdateEventHandler)System.Delegate.Remove(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterUpdateEventHandler>(ref evOnPrinterUpdate, rem, old);
				}
				while (current != old);
			}
		}
		/// <summary>
		/// delegate used to get printer start event notification.
		/// </summary>
		/// <param name="uID">job's unique id.</param>
		public delegate prnMonitorResponse OnPrinterStartEventHandler(
			Int32 uID);

		private event OnPrinterStartEventHandler evOnPrinterStart;
		/// <summary>
		/// event used to getprinter start event notification.
		/// </summary>
		public event OnPrinterStartEventHandler OnPrinterStart
		{
			add
			{
				OnPrinterStartEventHandler old;
				OnPrinterStartEventHandler current;
				current = evOnPrinterStart;
				do
				{
					old = current;
					OnPrinterStartEventHandler comb = (OnPrinterStartEventHandler)System.Delegate.Combine(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterStartEventHandler>(ref evOnPrinterStart, comb, old);
				}
				while (current != old);
			}
			remove
			{
				OnPrinterStartEventHandler old;
				OnPrinterStartEventHandler current;
				current = evOnPrinterStart;
				do
				{
					old = current;
					OnPrinterStartEventHandler rem = (OnPrinterStartEventHandler)System.Delegate.Remove(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterStartEventHandler>(ref evOnPrinterStart, rem, old);
				}
				while (current != old);
			}
		}
		/// <summary>
		/// delegate used to get page start event notification.
		/// </summary>
		/// <param name="uID">job's unique id.</param>
		/// <param name="PageNumber">this terminal page's index (0-max).</param>
		public delegate prnMonitorResponse OnPageStartEventHandler(
			Int32 uID,
			Int32 PageNumber);

		private event OnPageStartEventHandler evOnPageStart;
		/// <summary>
		/// event used to get page start event notification.
		/// </summary>
		public event OnPageStartEventHandler OnPageStart
		{
			add
			{
				OnPageStartEventHandler old;
				OnPageStartEventHandler current;
				current = evOnPageStart;
				do
				{
					old = current;
					OnPageStartEventHandler comb = (OnPageStartEventHandler)System.Delegate.Combine(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPageStartEventHandler>(ref evOnPageStart, comb, old);
				}
				while (current != old);
			}
			remove
			{
				OnPageStartEventHandler old;
				OnPageStartEventHandler current;
				current = evOnPageStart;
				do
				{
					old = current;
					OnPageStartEventHandler rem = (OnPageStartEventHandler)System.Delegate.Remove(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPageStartEventHandler>(ref evOnPageStart, rem, old);
				}

				while (current != old);
			}
		}
		/// <summary>
		/// delegate used to get printer end event notification.
		/// </summary>
		/// <param name="uID">job's unique id.</param>
		/// <param name="ErrCode">job's result condition.</param>
		public delegate prnMonitorResponse OnPrinterEndEventHandler(
			Int32 uID,
			Int32 ErrCode);

		private event OnPrinterEndEventHandler evOnPrinterEnd;
		/// <summary>
		/// event used to get printer end event notification.
		/// </summary>
		public event OnPrinterEndEventHandler OnPrinterEnd
		{
			add
			{
				OnPrinterEndEventHandler old;
				OnPrinterEndEventHandler current;
				current = evOnPrinterEnd;
				do
				{
					old = current;
					OnPrinterEndEventHandler comb = (OnPrinterEndEventHandler)System.Delegate.Combine(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterEndEventHandler>(ref evOnPrinterEnd, comb, old);
				}
				while (current != old);
			}
			remove
			{
				OnPrinterEndEventHandler old;
				OnPrinterEndEventHandler current;
				current = evOnPrinterEnd;
				do
				{
					old = current;
					OnPrinterEndEventHandler rem = (OnPrinterEndEventHandler)System.Delegate.Remove(old, value);
					current = System.Threading.Interlocked.CompareExchange<OnPrinterEndEventHandler>(ref evOnPrinterEnd, rem, old);
				}
				while (current != old);
			}
		}

		#region Internal Methods

		/// <summary>
		/// With no handler attached the conversion continues. With several handlers all are
		/// invoked, but only the last one's response is returned. An exception thrown by a handler
		/// propagates to the caller.
		/// </summary>
		internal prnMonitorResponse FirePrinterInit(Int32 uID, PrintJobInfo JobInfo)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterInit != null)
				retCode = evOnPrinterInit(uID, JobInfo);

			return retCode;
		}

		internal prnMonitorResponse FirePrinterUpdate(Int32 uID, PrintJobInfo JobInfo)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterUpdate != null)
				retCode = evOnPrinterUpdate(uID, JobInfo);

			return retCode;
		}

		internal prnMonitorResponse FirePrinterStart(Int32 uID)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterStart != null)
				retCode = evOnPrinterStart(uID);

			return retCode;
		}

		internal prnMonitorResponse FirePageStart(Int32 uID, Int32 PageNumber)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPageStart != null)
				retCode = evOnPageStart(uID, PageNumber);

			return retCode;
		}

		internal prnMonitorResponse FirePrinterEnd(Int32 uID, Int32 ErrCode)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterEnd != null)
				retCode = evOnPrinterEnd(uID, ErrCode);

			return retCode;
		}

		#endregion // Internal methods.

		#region Public methods

		/// <summary>
		/// download signature digital ID file's password for conversion job.
		/// </summary>
		public string SignatureDigitalIDPassword
		{
			set
			{
				// Every remote call keeps this order: select the property or method for id, send
				// the arguments, execute, and only then receive the reply.
				c.SetProperty(id, PROP_SIGNATURE_ID_PASSWORD);
				c.Send(value);
				c.ExecuteRemote();
			}
		}
		/// <summary>
		/// download banner message for conversion job.
		/// </summary>
		public string BannerMessage
		{
			set
			{
				c.SetProperty(id, PROP_BANNER_MESSAGE);
				c.Send(value);
				c.ExecuteRemote();
			}
			get
			{
				string retVal;
				c.GetProperty(id, PROP_BANNER_MESSAGE);
				c.ExecuteRemote();
				// The reply is read only after ExecuteRemote has run the GetProperty request.
				c.Receive(out retVal);

				return retVal;
			}
		}
		/// <summary>
		/// upload description string for conversion result.
		/// </summary>
		public string GetConversionResultMessage(prnConversionResult Result)
		{
			string retVal;
			c.CallMethod(id, METHOD_CONVERSION_RESULT_MSG);
			// The enum is sent as its numeric value. For example, PRN_CR_CANCELED goes out as -20.
			c.Send((Int32)Result);
			c.ExecuteRemote();
			c.Receive(out retVal);

			return retVal;
		}
		/// <summary>
		/// upload description string for printer result.
		/// </summary>
		public string GetPrinterResultMessage(prnPrinterResult Result)
		{
			string retVal;
			c.CallMethod(id, METHOD_PRINTER_RESULT_MSG);
			c.Send((Int32)Result);
			c.ExecuteRemote();
			c.Receive(out retVal);

			return retVal;
		}
		/// <summary>
		/// download output file name for conversion job.
		/// </summary>
		public string OutputFileName
		{
			set
			{
				c.SetProperty(id, PROP_OUTPUT_FILE_NAME);
				c.Send(value);
				c.ExecuteRemote();
			}		
		}

		#endregion

		private void Run()
		{
			monitor_c.ListenOnPrinterMonitor();
		}

		/// <summary>
		/// These numbers are local to this class. PrintJobMonitor uses 1 and 2 for the same two
		/// result-message methods, so the constants cannot be shared between the classes.
		/// </summary>
		private const Int32 PROP_SIGNATURE_ID_PASSWORD = 1;
		private const Int32 PROP_BANNER_MESSAGE = 2;
		private const Int32 METHOD_CONVERSION_RESULT_MSG = 3;
		private const Int32 METHOD_PRINTER_RESULT_MSG = 4;
		private const Int32 PROP_OUTPUT_FILE_NAME = 5;

		private Thread monitorThread;
		private IPC monitor_c;
		private IPC c;
	}
}
