/*
 * Connects .NET event handlers to a COM connection point. Each add wraps the handler in a new sink
 * helper, registers it with Advise and keeps the returned cookie. Each remove finds the helper by
 * delegate equality, calls Unadvise with that cookie and drops the helper. All five events share
 * one connection point and one helper list. Init creates both on the first add, and they are
 * released together when the last helper goes. The COM source is reached only through a weak
 * reference set in the constructor, and Dispose invokes a Finalize method through reflection.
 */
#pragma warning disable 1591

#region Using directives

using System;
using System.Reflection;
using System.Collections;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using Microsoft.Win32.SafeHandles;
using System.Security.Permissions;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

#endregion

namespace TORMENEX.easyPDF8.Interop.EasyPDFPrinter
{
    internal sealed partial class _IPrintJobMonitorEvents_EventProvider : _IPrintJobMonitorEvents_Event, IDisposable
    {
        /// <summary>
        /// Weak handle to the object passed to the constructor. Its Target is cast to
        /// IConnectionPointContainer only inside Init, so the object must still be reachable when
        /// the first handler is added.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Sink helpers in the order they were added, one per added handler across all five events.
        /// The list is null before the first add and again after the last remove releases the
        /// connection point; remove treats null as nothing subscribed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Shared by every event. Null means Init has not run yet or the point was released, and
        /// each add checks it to decide whether Init must run first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Asks the container for the connection point of the interface whose IID is built below,
        /// stores it, and starts an empty helper list. Callers run it under the lock and only while
        /// m_ConnectionPoint is null, so the point and the list are always created together.
        /// </summary>
        private void Init()
        {
			IConnectionPoint pCP = null;
            // The Guid(byte[]) constructor requires exactly 16 bytes, taken in the Guid's internal
            // byte order rather than its printed order.
            Guid gGuid = new Guid(new byte[]{223 ,96 ,116 ,94 ,204 ,45 ,88 ,75 ,172 ,158 ,9 ,130 ,225 ,24 ,202 ,32});

			((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(
				ref gGuid, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }

		/// <summary>
		/// The add accessor subscribes a fresh sink helper and the remove accessor unsubscribes it.
		/// The other four events repeat this pattern and differ only in which delegate field of the
		/// helper they set and compare.
		/// </summary>
		public event _IPrintJobMonitorEvents_OnPrinterInitEventHandler OnPrinterInit
        {
            add
            {
				// Locking on this makes every add and remove on the provider run one at a time, so
				// Init, the list and the connection point change as a single step.
				lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrintJobMonitorEvents_SinkHelper pSinkHelper = new _IPrintJobMonitorEvents_SinkHelper();
                    int nCookie				= 0;
                    // Advise registers the helper with the COM source and returns a cookie for
                    // this registration, which remove later hands to Unadvise. If Advise throws,
                    // the helper never reaches the list.
                    m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                    pSinkHelper.m_dwCookie			= nCookie;
                    // Only this event's delegate is set on the helper. Adding the same handler
                    // twice therefore creates two helpers with two cookies.
                    pSinkHelper.m_OnPrinterInitDelegate= value;
					m_aEventSinkHelpers.Add(pSinkHelper);
				}
			}

            remove
			{
				lock (this)
                {
                    // Nothing is subscribed, either because no handler was ever added or because
                    // the last one was removed, so removing does nothing.
                    if (m_aEventSinkHelpers == null)
                        return;

                    // The loop may keep using the captured count because it breaks right after
                    // RemoveAt. nCount still holds the size from before the removal, which the
                    // release check below relies on.
                    int nCount = m_aEventSinkHelpers.Count;
                    for (int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        _IPrintJobMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrintJobMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

						// Delegate.Equals compares target and method, so a separately built
						// delegate for the same method and instance still matches. Helpers created
						// by other events leave this field null and are skipped. Only the first
						// match is removed, so a handler added twice needs two removes.
						if (pSinkHelper.m_OnPrinterInitDelegate != null && 
							pSinkHelper.m_OnPrinterInitDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            // The cookie stored at add tells the COM source which registration to
                            // end.
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                            //Release the connection point if there are no more sink helpers
                            if (nCount <= 1)
                            {
                                // Example: with one helper left, nCount is 1, so the point is
                                // released and both fields become null, and the next add of any
                                // event runs Init again. With three helpers across any events,
                                // nCount is 3 and the point stays.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Stop at the first match, because the entries after nIndex moved down
                            // one place when the helper was removed.
                            break;
        }
                    }
                }
			}
        }

        /// <summary>
        /// Same subscribe and unsubscribe pattern, using the helper's OnPrinterUpdate delegate
        /// field.
        /// </summary>
        public event _IPrintJobMonitorEvents_OnPrinterUpdateEventHandler OnPrinterUpdate
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrintJobMonitorEvents_SinkHelper pSinkHelper = new _IPrintJobMonitorEvents_SinkHelper();
                    int nCookie				= 0;
                    m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                    pSinkHelper.m_dwCookie			= nCookie;
                    pSinkHelper.m_OnPrinterUpdateDelegate= value;
					m_aEventSinkHelpers.Add(pSinkHelper);
				}
			}

            remove
			{
				lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int nCount = m_aEventSinkHelpers.Count;
                    for (int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        _IPrintJobMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrintJobMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

						if (pSinkHelper.m_OnPrinterUpdateDelegate != null && 
							pSinkHelper.m_OnPrinterUpdateDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                            //Release the connection point if there are no more sink helpers
                            if (nCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
			}
        }

        /// <summary>
        /// Same pattern, keyed on the helper's OnPrinterStart delegate field.
        /// </summary>
        public event _IPrintJobMonitorEvents_OnPrinterStartEventHandler OnPrinterStart
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrintJobMonitorEvents_SinkHelper pSinkHelper = new _IPrintJobMonitorEvents_SinkHelper();
                    int nCookie				= 0;
                    m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                    pSinkHelper.m_dwCookie			= nCookie;
                    pSinkHelper.m_OnPrinterStartDelegate= value;
					m_aEventSinkHelpers.Add(pSinkHelper);
				}
			}

            remove
			{
				lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int nCount = m_aEventSinkHelpers.Count;
                    for (int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        _IPrintJobMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrintJobMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

						if (pSinkHelper.m_OnPrinterStartDelegate != null && 
							pSinkHelper.m_OnPrinterStartDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                            //Release the connection point if there are no more sink helpers
                            if (nCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
        }
                    }
                }
			}
        }

        /// <summary>
        /// Same pattern, keyed on the helper's OnPageStart delegate field.
        /// </summary>
        public event _IPrintJobMonitorEvents_OnPageStartEventHandler OnPageStart
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrintJobMonitorEvents_SinkHelper pSinkHelper = new _IPrintJobMonitorEvents_SinkHelper();
                    int nCookie				= 0;
                    m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                    pSinkHelper.m_dwCookie			= nCookie;
                    pSinkHelper.m_OnPageStartDelegate= value;
					m_aEventSinkHelpers.Add(pSinkHelper);
				}
			}

            remove
			{
				lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int nCount = m_aEventSinkHelpers.Count;
                    for (int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        _IPrintJobMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrintJobMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

						if (pSinkHelper.m_OnPageStartDelegate != null && 
							pSinkHelper.m_OnPageStartDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                            //Release the connection point if there are no more sink helpers
                            if (nCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
        }
                    }
                }
			}
        }

        /// <summary>
        /// Same pattern, keyed on the helper's OnPrinterEnd delegate field.
        /// </summary>
        public event _IPrintJobMonitorEvents_OnPrinterEndEventHandler OnPrinterEnd
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrintJobMonitorEvents_SinkHelper pSinkHelper = new _IPrintJobMonitorEvents_SinkHelper();
                    int nCookie				= 0;
                    m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                    pSinkHelper.m_dwCookie			= nCookie;
                    pSinkHelper.m_OnPrinterEndDelegate= value;
					m_aEventSinkHelpers.Add(pSinkHelper);
				}
			}

            remove
			{
				lock (this)
                {
                    if (m_aEventSinkHelpers == null)
                        return;

                    int nCount = m_aEventSinkHelpers.Count;
                    for (int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        _IPrintJobMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrintJobMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

						if (pSinkHelper.m_OnPrinterEndDelegate != null && 
							pSinkHelper.m_OnPrinterEndDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                            //Release the connection point if there are no more sink helpers
                            if (nCount <= 1)
                            {
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            break;
                        }
                    }
                }
            }
        }

        public _IPrintJobMonitorEvents_EventProvider(Object RCWObject)
        {
			// The cast throws InvalidCastException when the argument does not implement
			// IConnectionPointContainer. Passing false makes a short weak reference, which is
			// cleared once the object becomes eligible for finalization.
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)RCWObject, false);
		}
		#region IDisposable Members

		public void Dispose()
		{
			// Looks up a non-public instance method named Finalize on the runtime type and invokes
			// it directly with no arguments.
			GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			// Tells the garbage collector not to run the finalizer again after the explicit call
			// above.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
#pragma warning restore
