// Stand-in for the native COM download manager, which Linux and Mono lack. It is not the real
// server: a managed object that implements IcsDLMan and IConnectionPointContainer (one connection
// point, for _IcsDLManEvents), and _IcsDLManEvents_Event by handing each add_/remove_ call to the
// provider type named in that interface's ComEventInterface attribute, created by reflection as
// the runtime does for a COM object. It really downloads file: and http: URLs on a background
// thread, saving into a downloads folder under the temporary one, and raises in order FileDownloadEx,
// OnFileDLBeginningTransaction, ProtocolHandlerOnBeginTransaction (http), OnFileDLAuthenticate (http
// 401 only), ProtocolHandlerOnResponse (http), OnFileDLResponse, OnFileDLProgress, then
// OnFileDLEndDownload once the file is saved, or OnFileDLDownloadError. The Windows hooks are plain:
// a message id comes back, nothing is hooked.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Text.RegularExpressions;
using System.Threading;

namespace CSEXWBDLMANLib.Stubs
{
    public sealed class DLManStandIn : IcsDLMan, IConnectionPointContainer, IConnectionPoint, _IcsDLManEvents_Event
    {
        const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        const int CONNECT_E_CANNOTCONNECT = unchecked((int)0x80040202);

        readonly SortedDictionary<int, _IcsDLManEvents> sinks = new SortedDictionary<int, _IcsDLManEvents>(); // in advise order
        readonly HashSet<int> cancelled = new HashSet<int>();
        readonly _IcsDLManEvents_Event provider;
        int lastCookie, lastUID;

        public DLManStandIn()
        {
            var attribute = (ComEventInterfaceAttribute)typeof(_IcsDLManEvents_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
            provider = (_IcsDLManEvents_Event)Activator.CreateInstance(attribute.EventProvider,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, null);
        }

        public void DownloadUrlAsync(string URL, ref int dlUID)
        {
            int uid = dlUID = Interlocked.Increment(ref lastUID);
            new Thread(() => Download(uid, URL)) { IsBackground = true }.Start();
        }

        public void CancelFileDownload(int dlUID)
        {
            lock (cancelled) cancelled.Add(dlUID);
        }

        public void SetupWindowsHook(WINDOWSHOOK_TYPES lHookType, int hwndTargetWnd, bool bStart, ref int lUWMHookMsgID)
        {
            lUWMHookMsgID = 0xC000 + (int)lHookType;
        }

        public void HookProcNCode(WINDOWSHOOK_TYPES lHookType, ref int nCode)
        {
        }

        void Download(int uid, string url)
        {
            bool cancel = false, showProgress = true, reload = false;
            string fileName = Path.GetFileName(new Uri(url).LocalPath);
            string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "downloads")).FullName;
            string target = Path.Combine(folder, fileName == "" ? "download" : fileName);
            string headers = "";
            Raise(s => s.FileDownloadEx(uid, url, fileName, "", "", "DLManStandIn", ref cancel, ref showProgress, ref target));
            if (cancel) return;
            Raise(s => s.OnFileDLBeginningTransaction(uid, url, "", ref headers, ref reload, ref cancel));
            try
            {
                if (cancel) throw new OperationCanceledException();
                var request = WebRequest.Create(url);
                if (request is HttpWebRequest)
                    Raise(s => s.ProtocolHandlerOnBeginTransaction(uid, url, "", ref headers, ref cancel));
                if (cancel) throw new OperationCanceledException();
                if (request is HttpWebRequest && headers != "")
                    foreach (var line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
                        request.Headers.Add(line);
                using (var response = request.GetResponse())
                {
                    int status = response is HttpWebResponse http ? (int)http.StatusCode : 200;
                    if (response is HttpWebResponse)
                        Raise(s => s.ProtocolHandlerOnResponse(uid, url, response.Headers.ToString(), response.ContentType,
                            response.ContentType.Split(';')[0].Trim(), ref cancel));
                    if (cancel) throw new OperationCanceledException();
                    Raise(s => s.OnFileDLResponse(uid, url, status, response.Headers.ToString(), ref cancel));
                    int total = (int)response.ContentLength, current = 0, read;
                    var buffer = new byte[8192];
                    using (var input = response.GetResponseStream())
                    using (var output = File.Create(target))
                        while (!cancel && (read = input.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            output.Write(buffer, 0, read);
                            current += read;
                            Raise(s => s.OnFileDLProgress(uid, target, current, total, ref cancel));
                            lock (cancelled) cancel |= cancelled.Remove(uid);
                        }
                }
                if (cancel)
                {
                    File.Delete(target);
                    throw new OperationCanceledException();
                }
            }
            catch (Exception e)
            {
                if (e is WebException web && web.Response is HttpWebResponse denied && denied.StatusCode == HttpStatusCode.Unauthorized)
                {
                    string current = url, realm = Regex.Match(denied.Headers["WWW-Authenticate"] ?? "", "realm=\"([^\"]*)\"").Groups[1].Value;
                    bool stop = false;
                    Raise(s => s.OnFileDLAuthenticate(uid, ref current, ref realm, ref stop));
                    if (stop) e = new OperationCanceledException();
                }
                Raise(s => s.OnFileDLDownloadError(uid, url, e is OperationCanceledException ? "Download cancelled" : e.Message));
                return;
            }
            Raise(s => s.OnFileDLEndDownload(uid, target, url));
        }

        delegate void SinkCall(_IcsDLManEvents sink);

        void Raise(SinkCall call)
        {
            List<_IcsDLManEvents> now;
            lock (sinks) now = new List<_IcsDLManEvents>(sinks.Values);
            foreach (var sink in now) call(sink);
        }

        // IConnectionPointContainer, with this object as its one connection point.
        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP)
        {
            if (riid != typeof(_IcsDLManEvents).GUID) throw new COMException("No such connection point", CONNECT_E_NOCONNECTION);
            ppCP = this;
        }

        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) { throw new NotSupportedException(); }

        public void GetConnectionInterface(out Guid pIID) { pIID = typeof(_IcsDLManEvents).GUID; }

        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) { ppCPC = this; }

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            var sink = pUnkSink as _IcsDLManEvents;
            if (sink == null) throw new COMException("The sink does not implement _IcsDLManEvents", CONNECT_E_CANNOTCONNECT);
            lock (sinks) sinks.Add(pdwCookie = ++lastCookie, sink);
        }

        public void Unadvise(int dwCookie)
        {
            lock (sinks)
                if (!sinks.Remove(dwCookie)) throw new COMException("No such connection", CONNECT_E_NOCONNECTION);
        }

        /// <summary>
        /// This is also refused with NotSupportedException. That exception reaches a COM caller as
        /// an HRESULT other than E_NOTIMPL, which is the code COM defines for a connection point
        /// that does not enumerate its connections.
        /// </summary>
        public void EnumConnections(out IEnumConnections ppEnum) { throw new NotSupportedException(); }

        // _IcsDLManEvents_Event: every call goes to the provider, as the runtime does.
        public void add_FileDownloadEx(_IcsDLManEvents_FileDownloadExEventHandler handler) { provider.add_FileDownloadEx(handler); }
        public void remove_FileDownloadEx(_IcsDLManEvents_FileDownloadExEventHandler handler) { provider.remove_FileDownloadEx(handler); }
        public void add_OnFileDLProgress(_IcsDLManEvents_OnFileDLProgressEventHandler handler) { provider.add_OnFileDLProgress(handler); }
        public void remove_OnFileDLProgress(_IcsDLManEvents_OnFileDLProgressEventHandler handler) { provider.remove_OnFileDLProgress(handler); }
        public void add_OnFileDLEndDownload(_IcsDLManEvents_OnFileDLEndDownloadEventHandler handler) { provider.add_OnFileDLEndDownload(handler); }
        public void remove_OnFileDLEndDownload(_IcsDLManEvents_OnFileDLEndDownloadEventHandler handler) { provider.remove_OnFileDLEndDownload(handler); }
        public void add_OnFileDLDownloadError(_IcsDLManEvents_OnFileDLDownloadErrorEventHandler handler) { provider.add_OnFileDLDownloadError(handler); }
        public void remove_OnFileDLDownloadError(_IcsDLManEvents_OnFileDLDownloadErrorEventHandler handler) { provider.remove_OnFileDLDownloadError(handler); }
        public void add_OnFileDLAuthenticate(_IcsDLManEvents_OnFileDLAuthenticateEventHandler handler) { provider.add_OnFileDLAuthenticate(handler); }
        public void remove_OnFileDLAuthenticate(_IcsDLManEvents_OnFileDLAuthenticateEventHandler handler) { provider.remove_OnFileDLAuthenticate(handler); }
        public void add_ProtocolHandlerOnBeginTransaction(_IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler handler) { provider.add_ProtocolHandlerOnBeginTransaction(handler); }
        public void remove_ProtocolHandlerOnBeginTransaction(_IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler handler) { provider.remove_ProtocolHandlerOnBeginTransaction(handler); }
        public void add_ProtocolHandlerOnResponse(_IcsDLManEvents_ProtocolHandlerOnResponseEventHandler handler) { provider.add_ProtocolHandlerOnResponse(handler); }
        public void remove_ProtocolHandlerOnResponse(_IcsDLManEvents_ProtocolHandlerOnResponseEventHandler handler) { provider.remove_ProtocolHandlerOnResponse(handler); }
        public void add_OnFileDLBeginningTransaction(_IcsDLManEvents_OnFileDLBeginningTransactionEventHandler handler) { provider.add_OnFileDLBeginningTransaction(handler); }
        public void remove_OnFileDLBeginningTransaction(_IcsDLManEvents_OnFileDLBeginningTransactionEventHandler handler) { provider.remove_OnFileDLBeginningTransaction(handler); }
        public void add_OnFileDLResponse(_IcsDLManEvents_OnFileDLResponseEventHandler handler) { provider.add_OnFileDLResponse(handler); }
        public void remove_OnFileDLResponse(_IcsDLManEvents_OnFileDLResponseEventHandler handler) { provider.remove_OnFileDLResponse(handler); }
    }
}
