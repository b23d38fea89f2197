/*
 * Maps subscriptions on five .NET events to registrations on a single COM connection point. The
 * point and the list of sink helpers are created lazily by Init when the first handler of any
 * event is added, and both are dropped when the last helper is removed. Every handler gets its own
 * helper and its own Advise cookie. Remove locates the helper by comparing delegates and passes
 * its cookie to Unadvise. The constructor stores the COM source weakly, and Dispose invokes a
 * Finalize method found by reflection.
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
    internal sealed partial class _IPrinterMonitorEvents_EventProvider : _IPrinterMonitorEvents_Event, IDisposable
    {
        /// <summary>
        /// Weak link to the source object given to the constructor. It is read only by Init, which
        /// casts its Target to IConnectionPointContainer, so it must still be reachable when the
        /// first handler is added.
        /// </summary>
        private WeakReference m_wkConnectionPointContainer;
        /// <summary>
        /// Holds one helper per added handler for all events together. It is null until the first
        /// add and again after the release in remove, and remove treats null as nothing subscribed.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// The single connection point every event uses. A null value makes the next add call Init.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Finds the connection point for the interface identified by the bytes below, keeps it,
        /// and starts a new helper list. It runs only under the lock and only while
        /// m_ConnectionPoint is null.
        /// </summary>
        private void Init()
        {
			IConnectionPoint pCP = null;
            // The byte-array Guid constructor needs exactly 16 bytes, read in the Guid's internal
            // layout.
            Guid gGuid = new Guid(new byte[]{198 ,39 ,25 ,129 ,59 ,209 ,11 ,72 ,178 ,57 ,14 ,94 ,243 ,98 ,19 ,147});

			((IConnectionPointContainer)m_wkConnectionPointContainer.Target).FindConnectionPoint(
				ref gGuid, out pCP);
            m_ConnectionPoint = pCP;
            m_aEventSinkHelpers = new ArrayList();
        }

		/// <summary>
		/// The add accessor registers a new sink helper with the connection point, and the remove
		/// accessor unregisters the matching one. The four events below follow the same steps with
		/// a different delegate field.
		/// </summary>
		public event _IPrinterMonitorEvents_OnPrinterInitEventHandler OnPrinterInit
        {
            add
            {
				// The lock on this keeps adds and removes from interleaving, so the point, the
				// list and the cookies stay consistent.
				lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrinterMonitorEvents_SinkHelper pSinkHelper = new _IPrinterMonitorEvents_SinkHelper();
                    int nCookie				= 0;
                    // The returned cookie identifies this one registration and is the only value
                    // Unadvise accepts to end it. A throw here leaves the list unchanged.
                    m_ConnectionPoint.Advise(pSinkHelper, out nCookie);
                    pSinkHelper.m_dwCookie			= nCookie;
                    // The helper carries just this delegate, so a repeated add of the same handler
                    // yields a second helper and a second registration.
                    pSinkHelper.m_OnPrinterInitDelegate= value;
					m_aEventSinkHelpers.Add(pSinkHelper);
				}
			}

            remove
			{
				lock (this)
                {
                    // A null list means no registration exists, so there is nothing to undo.
                    if (m_aEventSinkHelpers == null)
                        return;

                    // nCount is taken before any removal. The loop exits right after RemoveAt, and
                    // the release check below still sees the count from before the removal.
                    int nCount = m_aEventSinkHelpers.Count;
                    for (int nIndex = 0; nIndex < nCount; nIndex++)
                    {
                        _IPrinterMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrinterMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

						// Matches only helpers whose OnPrinterInit field equals the given
						// delegate, where equality means the same target and method. Helpers for
						// other events have this field null, and only the first match is removed.
						if (pSinkHelper.m_OnPrinterInitDelegate != null && 
							pSinkHelper.m_OnPrinterInitDelegate.Equals(value))
                        {
                            m_aEventSinkHelpers.RemoveAt(nIndex);
                            // Ends the COM registration made by the matching Advise call.
                            m_ConnectionPoint.Unadvise(pSinkHelper.m_dwCookie);

                            //Release the connection point if there are no more sink helpers
                            if (nCount <= 1)
                            {
                                // Example: if this was the only helper, nCount is 1, the point is
                                // released and both fields reset to null, and a later add rebuilds
                                // them through Init. With two helpers, nCount is 2 and the point
                                // stays.
                                Marshal.ReleaseComObject(m_ConnectionPoint);
                                m_ConnectionPoint = null;
                                m_aEventSinkHelpers = null;
                            }
                            // Leaving after one removal keeps a duplicate handler subscribed and
                            // avoids reading the shifted entries.
                            break;
        }
                    }
                }
			}
        }

        /// <summary>
        /// Same steps, storing and matching the helper's OnPrinterUpdate delegate.
        /// </summary>
        public event _IPrinterMonitorEvents_OnPrinterUpdateEventHandler OnPrinterUpdate
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrinterMonitorEvents_SinkHelper pSinkHelper = new _IPrinterMonitorEvents_SinkHelper();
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
                        _IPrinterMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrinterMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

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
        /// Same steps, storing and matching the helper's OnPrinterStart delegate.
        /// </summary>
        public event _IPrinterMonitorEvents_OnPrinterStartEventHandler OnPrinterStart
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrinterMonitorEvents_SinkHelper pSinkHelper = new _IPrinterMonitorEvents_SinkHelper();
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
                        _IPrinterMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrinterMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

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
        /// Same steps, storing and matching the helper's OnPageStart delegate.
        /// </summary>
        public event _IPrinterMonitorEvents_OnPageStartEventHandler OnPageStart
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrinterMonitorEvents_SinkHelper pSinkHelper = new _IPrinterMonitorEvents_SinkHelper();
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
                        _IPrinterMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrinterMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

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
        /// Same steps, storing and matching the helper's OnPrinterEnd delegate.
        /// </summary>
        public event _IPrinterMonitorEvents_OnPrinterEndEventHandler OnPrinterEnd
        {
            add
            {
                lock (this)
                {
                    if (m_ConnectionPoint == null)
                        Init();

                    _IPrinterMonitorEvents_SinkHelper pSinkHelper = new _IPrinterMonitorEvents_SinkHelper();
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
                        _IPrinterMonitorEvents_SinkHelper pSinkHelper = 
							(_IPrinterMonitorEvents_SinkHelper)m_aEventSinkHelpers[nIndex];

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

        public _IPrinterMonitorEvents_EventProvider(Object RCWObject)
        {
			// An argument that is not an IConnectionPointContainer makes the cast throw at
			// construction. The false flag gives a short weak reference that is cleared before
			// finalization.
			m_wkConnectionPointContainer = new WeakReference((IConnectionPointContainer)RCWObject, false);
		}
		#region IDisposable Members

		public void Dispose()
		{
			// Finds a non-public instance method named Finalize on the runtime type by reflection
			// and calls it now.
			GetType().GetMethod("Finalize", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(this, null);
			// Keeps the garbage collector from calling the finalizer again later.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
#pragma warning restore
