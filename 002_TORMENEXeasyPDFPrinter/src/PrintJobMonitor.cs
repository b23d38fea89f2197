using System;
using System.Collections.Generic;
using System.Threading;

namespace TORMENEX.easyPDF.Printer
{
	/// <summary>
	/// PrintJobMonitor class.
	/// </summary>
	public class PrintJobMonitor
	{
		#region Internal Properties And Methods

		/// <summary>
		/// connection to the printer service.
		/// </summary>
		internal IPC c;

		/// <summary>
		/// Sent as the first argument of every CallMethod made by this monitor.
		/// </summary>
		internal Int32 id;

		internal PrintJobMonitor(IPC a_c, int a_id)
		{
			c = a_c;
			id = a_id;

			// The connection holds a single printJobMonitor reference, so a later PrintJobMonitor
			// built on the same connection replaces this one. Unlike PrinterMonitor, no listening
			// thread is started here.
			c.printJobMonitor = this;
		}

		#endregion

		/// <summary>
		/// These numbers differ from the ones PrinterMonitor uses for the same methods (3 and 4),
		/// so keep each set with its own class.
		/// </summary>
		private const Int32 METHOD_CONVERSION_RESULT_MSG = 1;
		private const Int32 METHOD_PRINTER_RESULT_MSG = 2;

		/// <summary>
		/// declaration for OnPrinterInit event 
		/// </summary>
		/// <param name="uID">job's unique Id.</param>
		/// <param name="JobInfo">job's associate print job value.</param>
		public delegate prnMonitorResponse OnPrinterInitEventHandler(int uID, PrintJobInfo JobInfo);
		private event OnPrinterInitEventHandler evOnPrinterInit;

		/// <summary>
		/// event fired when a print job has received its initalization message from the printer
		/// </summary>
		public event OnPrinterInitEventHandler OnPrinterInit
		{
			// Lock-free add: combine with the value read, then publish only if the field is
			// unchanged. Otherwise retry with the value another thread stored. Combining with null
			// yields the handler itself.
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
			// which the Fire methods read as no subscribers.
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
		/// declaration for OnPrinterUpdate event  
		/// </summary>
		/// <param name="uID">job's unique Id.</param>
		/// <param name="JobInfo">job's associate print job value.</param>
		public delegate prnMonitorResponse OnPrinterUpdateEventHandler(int uID, PrintJobInfo JobInfo);
		private event OnPrinterUpdateEventHandler evOnPrinterUpdate;

		/// <summary>
		/// event fired when a print job has received a progress message from the printer
		/// </summary>
		public event OnPrinterUpdateEventHandler OnPrinterUpdate
		{
			// Same compare-and-swap pattern as OnPrinterInit. Concurrent adds and removes retry
			// instead of losing a handler.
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
		/// declaration for OnPrinterStart event  
		/// </summary>
		/// <param name="uID">job's unique Id.</param>
		public delegate prnMonitorResponse OnPrinterStartEventHandler(int uID);
		private event OnPrinterStartEventHandler evOnPrinterStart;

		/// <summary>
		/// event fired when the printer starts a print job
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
		/// declaration for OnPageStart event  
		/// </summary>
		/// <param name="uID">job's unique Id.</param>
		/// <param name="PageNumber">this terminal page's index (0-max)</param>
		public delegate prnMonitorResponse OnPageStartEventHandler(int uID,int PageNumber);
		private event OnPageStartEventHandler evOnPageStart;

		/// <summary>
		/// event fired when the print job determines that the next page should be printed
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
		/// declaration for OnPrinterEnd event  
		/// </summary>
		/// <param name="uID">job's unique Id.</param>
		/// <param name="ErrCode">job's result condition.</param>
		public delegate prnMonitorResponse OnPrinterEndEventHandler(int uID, int ErrCode);
		private event OnPrinterEndEventHandler evOnPrinterEnd;

		/// <summary>
		/// event fired when a print job has completed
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

		/// <summary>
		/// With no handler attached the conversion continues. With several handlers all run, but
		/// only the last one's response is returned. A handler's exception reaches the caller.
		/// </summary>
		internal prnMonitorResponse FirePrinterInit(int uID, PrintJobInfo JobInfo)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterInit != null)
				retCode = evOnPrinterInit(uID, JobInfo);

			return retCode;
		}

		internal prnMonitorResponse FirePrinterUpdate(int uID, PrintJobInfo JobInfo)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterUpdate != null)
				retCode = evOnPrinterUpdate(uID, JobInfo);

			return retCode;
		}

		internal prnMonitorResponse FirePrinterStart(int uID)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterStart != null)
				retCode = evOnPrinterStart(uID);

			return retCode;
		}

		internal prnMonitorResponse FirePageStart(int uID, int PageNumber)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPageStart != null)
				retCode = evOnPageStart(uID, PageNumber);

			return retCode;
		}

		internal prnMonitorResponse FirePrinterEnd(int uID, int ErrCode)
		{
			prnMonitorResponse retCode = prnMonitorResponse.PRN_MON_CONTINUE_CONVERSION;

			if (evOnPrinterEnd != null)
				retCode = evOnPrinterEnd(uID, ErrCode);

			return retCode;
		}

		/// <summary>
		/// method that returns a more detailed explanation of the conversion result
		/// </summary>
		/// <param name="Result">conversion result.</param>
		/// <returns>message describing details about the result.</returns>
		public string GetConversionResultMessage(prnConversionResult Result)
		{
			string retVal;
			// The order is fixed: select the method for id, send the argument, execute, and only
			// then receive the reply string.
			c.CallMethod(id, METHOD_CONVERSION_RESULT_MSG);
			// The enum is sent as its numeric value. For example, PRN_CR_OUT_OF_MEMORY goes out as
			// -54.
			c.Send((Int32)Result);
			c.ExecuteRemote();
			c.Receive(out retVal);

			return retVal;
		}

		/// <summary>
		/// method used to return a more detailed explanation of the printer result
		/// </summary>
		/// <param name="Result">printer result.</param>
		/// <returns>message describing details about the result.</returns>
		public string GetPrinterResultMessage(prnPrinterResult Result)
		{
			string retVal;
			c.CallMethod(id, METHOD_PRINTER_RESULT_MSG);
			// The result is sent as its underlying Int32 value, following the same steps as
			// GetConversionResultMessage.
			c.Send((Int32)Result);
			c.ExecuteRemote();
			c.Receive(out retVal);

			return retVal;
		}
	}
}
