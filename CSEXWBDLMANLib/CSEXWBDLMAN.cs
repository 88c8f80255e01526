/*
 * Bridges events raised by a COM download manager to .NET delegates through a COM connection
 * point. The provider is built over the COM object's IConnectionPointContainer. The first add_
 * call looks up the connection point for the event interface. Each add_ call then advises one new
 * sink helper that carries a single handler and records it in a shared list. A COM event therefore
 * reaches every advised sink, and each sink forwards it only if its own delegate is set. The
 * remove_ methods and Dispose unadvise sinks, and they release the connection point when no sinks
 * are left.
 */
using System;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;

namespace CSEXWBDLMANLib
{
    /// <summary>
    /// COM sees this sink only through the _IcsDLManEvents interface it implements, because
    /// ClassInterfaceType.None generates no class interface. FHidden keeps the type out of type
    /// library browsers.
    /// </summary>
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ClassInterface(ClassInterfaceType.None)]
    public sealed class _IcsDLManEvents_SinkHelper : _IcsDLManEvents
    {
        /// <summary>
        /// Holds one handler slot per event. The provider's add_ methods create a fresh sink per
        /// handler and fill exactly one slot, leaving the rest null, so a sink reacts to only one
        /// event kind.
        /// </summary>
        public _IcsDLManEvents_FileDownloadExEventHandler m_FileDownloadExDelegate;
        public _IcsDLManEvents_OnFileDLProgressEventHandler m_OnFileDLProgressDelegate;
        public _IcsDLManEvents_OnFileDLEndDownloadEventHandler m_OnFileDLEndDownloadDelegate;
        public _IcsDLManEvents_OnFileDLDownloadErrorEventHandler m_OnFileDLDownloadErrorDelegate;
        public _IcsDLManEvents_OnFileDLAuthenticateEventHandler m_OnFileDLAuthenticateDelegate;
        public _IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler m_ProtocolHandlerOnBeginTransactionDelegate;
        public _IcsDLManEvents_ProtocolHandlerOnResponseEventHandler m_ProtocolHandlerOnResponseDelegate;
        public _IcsDLManEvents_OnFileDLBeginningTransactionEventHandler m_OnFileDLBeginningTransactionDelegate;
        public _IcsDLManEvents_OnFileDLResponseEventHandler m_OnFileDLResponseDelegate;
        /// <summary>
        /// Cookie returned by IConnectionPoint.Advise for this sink. It is the only key Unadvise
        /// accepts, so it must be stored before the sink can ever be disconnected.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Internal, so only the provider in this assembly creates sinks. Every slot starts null
        /// and the cookie starts at 0 until Advise fills it.
        /// </summary>
        internal _IcsDLManEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_FileDownloadExDelegate = null;
            m_OnFileDLProgressDelegate = null;
            m_OnFileDLEndDownloadDelegate = null;
            m_OnFileDLDownloadErrorDelegate = null;
            m_OnFileDLAuthenticateDelegate = null;
            m_ProtocolHandlerOnBeginTransactionDelegate = null;
            m_ProtocolHandlerOnResponseDelegate = null;
            m_OnFileDLBeginningTransactionDelegate = null;
            m_OnFileDLResponseDelegate = null;
        }

        /// <summary>
        /// Any values the handler writes into bCancelDefaultAction, bShowProgress or
        /// pbstrNewFileName flow back to the COM caller through the ref parameters. If this sink
        /// carries no FileDownloadEx handler, the caller gets its own values back untouched.
        /// </summary>
        public void FileDownloadEx(int dlUID, string bstrURL, string bstrFileName, string bstrContentType, string bstrReferer, string bstrUserAgent, ref bool bCancelDefaultAction, ref bool bShowProgress, ref string pbstrNewFileName)
        {
            if (m_FileDownloadExDelegate != null)
            {
                m_FileDownloadExDelegate(dlUID, bstrURL, bstrFileName, bstrContentType, bstrReferer, bstrUserAgent, ref bCancelDefaultAction, ref bShowProgress, ref pbstrNewFileName);
                return;
            }
        }

        /// <summary>
        /// curBytes and totalBytes are passed on exactly as the COM side reports them, with no
        /// scaling or checks. Whatever the handler leaves in cancelDL is returned to the caller.
        /// </summary>
        public void OnFileDLProgress(int dlUID, string bstrFileName, int curBytes, int totalBytes, ref bool cancelDL)
        {
            if (m_OnFileDLProgressDelegate != null)
            {
                m_OnFileDLProgressDelegate(dlUID, bstrFileName, curBytes, totalBytes, ref cancelDL);
                return;
            }
        }

        /// <summary>
        /// A notification with no ref parameters, so nothing flows back to the COM caller whether
        /// or not a handler is set.
        /// </summary>
        public void OnFileDLEndDownload(int dlUID, string bstrLocalFile, string bstrURL)
        {
            if (m_OnFileDLEndDownloadDelegate != null)
            {
                m_OnFileDLEndDownloadDelegate(dlUID, bstrLocalFile, bstrURL);
                return;
            }
        }

        /// <summary>
        /// Like OnFileDLEndDownload, this is one-way: the URL and error text are handed to the
        /// handler and nothing is returned.
        /// </summary>
        public void OnFileDLDownloadError(int dlUID, string bstrURL, string bstrErrDesc)
        {
            if (m_OnFileDLDownloadErrorDelegate != null)
            {
                m_OnFileDLDownloadErrorDelegate(dlUID, bstrURL, bstrErrDesc);
                return;
            }
        }

        /// <summary>
        /// The handler may rewrite bstrCurURL and bstrRealm as well as bCancelDL. All three ref
        /// values are passed back to the COM caller after the handler returns.
        /// </summary>
        public void OnFileDLAuthenticate(int dlUID, ref string bstrCurURL, ref string bstrRealm, ref bool bCancelDL)
        {
            if (m_OnFileDLAuthenticateDelegate != null)
            {
                m_OnFileDLAuthenticateDelegate(dlUID, ref bstrCurURL, ref bstrRealm, ref bCancelDL);
                return;
            }
        }

        /// <summary>
        /// bstrAdditionalHeaders is in/out, so a handler can replace the header string the COM side
        /// will use. It can also set bCancelDL.
        /// </summary>
        public void ProtocolHandlerOnBeginTransaction(int dlUID, string bstrURL, string bstrReferer, ref string bstrAdditionalHeaders, ref bool bCancelDL)
        {
            if (m_ProtocolHandlerOnBeginTransactionDelegate != null)
            {
                m_ProtocolHandlerOnBeginTransactionDelegate(dlUID, bstrURL, bstrReferer, ref bstrAdditionalHeaders, ref bCancelDL);
                return;
            }
        }

        /// <summary>
        /// Headers, content type and MIME type are read-only inputs here. Only bCancelDL is passed
        /// back.
        /// </summary>
        public void ProtocolHandlerOnResponse(int dlUID, string bstrURL, string bstrHeaders, string bstrContentType, string bstrMimeType, ref bool bCancelDL)
        {
            if (m_ProtocolHandlerOnResponseDelegate != null)
            {
                m_ProtocolHandlerOnResponseDelegate(dlUID, bstrURL, bstrHeaders, bstrContentType, bstrMimeType, ref bCancelDL);
                return;
            }
        }

        /// <summary>
        /// Three ref values return to the caller: the extra headers string, bReload and bCancel.
        /// The parameter is spelled bstrReferrer here, unlike bstrReferer in FileDownloadEx.
        /// </summary>
        public void OnFileDLBeginningTransaction(int dlUID, string bstrURL, string bstrReferrer, ref string pbstrAdditionalHeaders, ref bool bReload, ref bool bCancel)
        {
            if (m_OnFileDLBeginningTransactionDelegate != null)
            {
                m_OnFileDLBeginningTransactionDelegate(dlUID, bstrURL, bstrReferrer, ref pbstrAdditionalHeaders, ref bReload, ref bCancel);
                return;
            }
        }

        /// <summary>
        /// lHttpResponseCode is forwarded as the raw int from the COM side. Only cancelDL returns
        /// to the caller.
        /// </summary>
        public void OnFileDLResponse(int dlUID, string bstrURL, int lHttpResponseCode, string bstrAdditionalHeaders, ref bool cancelDL)
        {
            if (m_OnFileDLResponseDelegate != null)
            {
                m_OnFileDLResponseDelegate(dlUID, bstrURL, lHttpResponseCode, bstrAdditionalHeaders, ref cancelDL);
                return;
            }
        }
    }

    /// <summary>
    /// Implements the add_/remove_ event accessors for every _IcsDLManEvents event on top of one
    /// shared connection point. All sinks for all events live in one list, so the connection point
    /// stays open while any handler of any event is registered. All accessors and Dispose lock on
    /// this instance, so they run one at a time.
    /// </summary>
    internal sealed class _IcsDLManEvents_EventProvider : _IcsDLManEvents_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor and never cleared. Init asks it for the connection point
        /// again each time the provider goes from zero handlers back to one.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Every advised sink, across all event kinds, in the order the handlers were added. The
        /// remove_ methods search it linearly, and Dispose walks it to unadvise each cookie.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null until the first add, and null again after the last handler is removed or the
        /// provider is disposed. The add_ methods use this to decide whether Init must run.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;
        /// <summary>
        /// Runs under the provider lock from an add_ method. It always starts a new, empty sink
        /// list. That holds together only because it runs while m_ConnectionPoint is null, and the
        /// remove_ methods and Dispose clear both fields at the same time.
        /// </summary>
        private void Init()
        {
            IConnectionPoint _ConnectionPoint = null;
            // The interface ID of the event interface, built from a 16-byte array in the
            // Guid(byte[]) layout. The whole 16 bytes must stay exactly as they are, or
            // FindConnectionPoint will not find the events.
            Guid iID = new Guid(new byte[]
			{
				209, 40, 113, 173, 
				185, 182, 15, 79, 
				160, 33, 95, 36, 
				134, 204, 188, 195
			});
            // If the container has no connection point for this ID, the COM call fails and the
            // exception leaves the add_ method through its finally, so the lock is still released.
            m_ConnectionPointContainer.FindConnectionPoint(ref iID, out _ConnectionPoint);
            m_ConnectionPoint = _ConnectionPoint;
            // Any earlier list is discarded here. Nothing is lost, because this only runs after
            // the remove_ methods or Dispose have unadvised all sinks and nulled the list.
            m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Each call advises a new sink, even for a handler that is already registered. Adding the
        /// same handler twice gives two sinks, so the handler runs twice per event and needs two
        /// removes.
        /// </summary>
        public void add_FileDownloadEx(_IcsDLManEvents_FileDownloadExEventHandler handler)
        {
            // Locking on the provider instance makes the null check, Init, Advise and list insert
            // one step relative to every other accessor and Dispose.
            Monitor.Enter(this);
            try
            {
                // Lazy start: the connection point is only opened on the first subscription after
                // construction or after everything was torn down.
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                // The sink starts receiving COM calls from here on. Any event that arrives before
                // the handler is stored on the next lines finds the slot null and is not
                // forwarded.
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                // If Advise throws, neither the cookie nor the sink is recorded, so the list never
                // holds a sink that was not advised.
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_FileDownloadExDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removes at most one registration: the first sink in list order whose FileDownloadEx
        /// delegate equals the handler. With sinks A, B, C, removing B's handler unadvises B and
        /// leaves A and C. A handler that was never added changes nothing.
        /// </summary>
        public void remove_FileDownloadEx(_IcsDLManEvents_FileDownloadExEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                // The list is null before the first add and after teardown, so removing a handler
                // then does nothing.
                if (m_aEventSinkHelpers != null)
                {
                    // count is read before RemoveAt, so the count <= 1 check below is true only
                    // when the removed sink was the last one in the list.
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            // Delegate.Equals compares target object and method, so a new delegate
                            // for the same instance method still matches. The null test skips
                            // sinks that serve other events, whose slot for this event is null.
                            if (_IcsDLManEvents_SinkHelper.m_FileDownloadExDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_FileDownloadExDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                // Uses the cookie stored at add time. After this call the COM side
                                // stops calling the sink.
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                // Worked example: with two sinks, count is 2, so the connection
                                // point stays open for the remaining one. A later remove then sees
                                // count 1 and tears it down.
                                if (count <= 1)
                                {
                                    // Releases the runtime callable wrapper's hold on the
                                    // connection point. Nulling both fields together puts the
                                    // provider back in the state where the next add_ runs Init.
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            // The return inside try still runs the finally below, so the lock is
                            // released on the not-found path too.
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same add pattern as add_FileDownloadEx. The new sink's only filled slot is the progress
        /// delegate, so it forwards OnFileDLProgress calls and ignores all others.
        /// </summary>
        public void add_OnFileDLProgress(_IcsDLManEvents_OnFileDLProgressEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_OnFileDLProgressDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Matches only sinks whose progress slot holds an equal delegate. A FileDownloadEx sink
        /// wrapping the same method is not touched, since its progress slot is null.
        /// </summary>
        public void remove_OnFileDLProgress(_IcsDLManEvents_OnFileDLProgressEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_OnFileDLProgressDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_OnFileDLProgressDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Registers an end-of-download handler on its own sink. The sink shares the connection
        /// point and list with every other event's sinks.
        /// </summary>
        public void add_OnFileDLEndDownload(_IcsDLManEvents_OnFileDLEndDownloadEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_OnFileDLEndDownloadDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Drops the first matching end-of-download sink. The connection point is released only if
        /// that sink was the only one left of any event kind.
        /// </summary>
        public void remove_OnFileDLEndDownload(_IcsDLManEvents_OnFileDLEndDownloadEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_OnFileDLEndDownloadDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_OnFileDLEndDownloadDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Each call adds one more sink and one more Advise, so the handler runs once per add when
        /// the error event fires.
        /// </summary>
        public void add_OnFileDLDownloadError(_IcsDLManEvents_OnFileDLDownloadErrorEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_OnFileDLDownloadErrorDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// An unregistered or already-removed handler falls through the loop and returns with the
        /// lock released and no change.
        /// </summary>
        public void remove_OnFileDLDownloadError(_IcsDLManEvents_OnFileDLDownloadErrorEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_OnFileDLDownloadErrorDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_OnFileDLDownloadErrorDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The handler registered here is the one that can write back URL, realm and cancel values
        /// through the sink's ref parameters.
        /// </summary>
        public void add_OnFileDLAuthenticate(_IcsDLManEvents_OnFileDLAuthenticateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_OnFileDLAuthenticateDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removing the authenticate handler follows the same first-match, count-before-removal
        /// rule as the other remove_ methods.
        /// </summary>
        public void remove_OnFileDLAuthenticate(_IcsDLManEvents_OnFileDLAuthenticateEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_OnFileDLAuthenticateDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_OnFileDLAuthenticateDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Subscribes a handler that can rewrite the additional-headers string before the COM side
        /// uses it.
        /// </summary>
        public void add_ProtocolHandlerOnBeginTransaction(_IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_ProtocolHandlerOnBeginTransactionDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// If several sinks hold equal begin-transaction delegates, only the first in list order is
        /// removed by one call.
        /// </summary>
        public void remove_ProtocolHandlerOnBeginTransaction(_IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_ProtocolHandlerOnBeginTransactionDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_ProtocolHandlerOnBeginTransactionDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Gives the handler its own sink and cookie, recorded together so the cookie can later be
        /// found for Unadvise.
        /// </summary>
        public void add_ProtocolHandlerOnResponse(_IcsDLManEvents_ProtocolHandlerOnResponseEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_ProtocolHandlerOnResponseDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// When this removes the last sink of any kind, the connection point is released and the
        /// list set to null together.
        /// </summary>
        public void remove_ProtocolHandlerOnResponse(_IcsDLManEvents_ProtocolHandlerOnResponseEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_ProtocolHandlerOnResponseDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_ProtocolHandlerOnResponseDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The registered handler receives the in/out headers, reload and cancel values for
        /// OnFileDLBeginningTransaction.
        /// </summary>
        public void add_OnFileDLBeginningTransaction(_IcsDLManEvents_OnFileDLBeginningTransactionEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_OnFileDLBeginningTransactionDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same linear search as the others, keyed on the beginning-transaction slot. Sinks of
        /// other event kinds are skipped by the null check.
        /// </summary>
        public void remove_OnFileDLBeginningTransaction(_IcsDLManEvents_OnFileDLBeginningTransactionEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_OnFileDLBeginningTransactionDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_OnFileDLBeginningTransactionDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The handler registered here receives the raw HTTP response code from the sink's
        /// OnFileDLResponse.
        /// </summary>
        public void add_OnFileDLResponse(_IcsDLManEvents_OnFileDLResponseEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_ConnectionPoint == null)
                    Init();
                _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = new _IcsDLManEvents_SinkHelper();
                int num = 0;
                m_ConnectionPoint.Advise(_IcsDLManEvents_SinkHelper, out num);
                _IcsDLManEvents_SinkHelper.m_dwCookie = num;
                _IcsDLManEvents_SinkHelper.m_OnFileDLResponseDelegate = handler;
                m_aEventSinkHelpers.Add(_IcsDLManEvents_SinkHelper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Removing the last remaining sink, of this or any event, releases the connection point.
        /// </summary>
        public void remove_OnFileDLResponse(_IcsDLManEvents_OnFileDLResponseEventHandler handler)
        {
            Monitor.Enter(this);
            try
            {
                if (m_aEventSinkHelpers != null)
                {
                    int count = m_aEventSinkHelpers.Count;
                    int index = 0;
                    if (0 < count)
                    {
                        while (true)
                        {
                            _IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper = (_IcsDLManEvents_SinkHelper)m_aEventSinkHelpers[index];
                            if (_IcsDLManEvents_SinkHelper.m_OnFileDLResponseDelegate != null && ((Delegate)_IcsDLManEvents_SinkHelper.m_OnFileDLResponseDelegate).Equals(handler))
                            {
                                m_aEventSinkHelpers.RemoveAt(index);
                                m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                                if (count <= 1)
                                {
                                    Marshal.ReleaseComObject(m_ConnectionPoint);
                                    m_ConnectionPoint = null;
                                    m_aEventSinkHelpers = null;
                                }
                                break;
                            }
                            index++;
                            if (index >= count)
                                return;
                        }
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the object does not implement
        /// IConnectionPointContainer. No COM calls happen here, since the connection point is
        /// looked up lazily on the first add.
        /// </summary>
        public _IcsDLManEvents_EventProvider(object container)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)container;
        }

        /// <summary>
        /// Unadvises every sink still connected and releases the connection point, as removing the
        /// last handler does, so no handler runs after the provider is disposed.
        /// </summary>
        public void Dispose()
        {
            Monitor.Enter(this);
            try
            {
                // A second Dispose, or one with no handlers ever added, finds the field null and
                // does nothing.
                if (m_ConnectionPoint != null)
                {
                    // The list is walked without removing entries. It is dropped as a whole right
                    // after, so no later remove_ can try to unadvise these cookies again.
                    foreach (_IcsDLManEvents_SinkHelper _IcsDLManEvents_SinkHelper in m_aEventSinkHelpers)
                        m_ConnectionPoint.Unadvise(_IcsDLManEvents_SinkHelper.m_dwCookie);
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
            // Called after the lock is released and whether or not anything was torn down.
            GC.SuppressFinalize(this);
        }
    }
}
