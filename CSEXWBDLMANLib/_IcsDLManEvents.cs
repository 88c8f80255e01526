/*
 * Declares the .NET side of the download manager's COM events in three layers: a dispatch-only
 * sink interface whose methods the manager calls, one delegate type per sink method with an
 * identical parameter list, and an interface of add_/remove_ pairs through which a caller
 * subscribes those delegates. The GUID on the sink interface is what the manager's connection
 * point is looked up by, so it must not change. In every method, ref parameters are the way back:
 * the callee may overwrite them, and the caller sees the new values when the call returns.
 */
using System;
using System.Runtime.InteropServices;

namespace CSEXWBDLMANLib
{
    /// <summary>
    /// Outgoing (event) interface of the download manager. The sink helper implements it and the
    /// manager calls it through the connection point found with this IID.
    /// </summary>
    [ComImport]
    [TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("AD7128D1-B6B9-4F0F-A021-5F2486CCBCC3")]
    public interface _IcsDLManEvents
    {
        /// <summary>
        /// Of the nine parameters, the first six are inputs only; the last three are written back:
        /// two flags and a replacement file name.
        /// </summary>
        void FileDownloadEx(int dlUID, string bstrURL, string bstrFileName, string bstrContentType, string bstrReferer, string bstrUserAgent, ref bool bCancelDefaultAction, ref bool bShowProgress, ref string pbstrNewFileName);

        /// <summary>
        /// The byte counts are int, so sizes above int.MaxValue cannot be carried; cancelDL is the
        /// only value that comes back.
        /// </summary>
        void OnFileDLProgress(int dlUID, string bstrFileName, int curBytes, int totalBytes, ref bool cancelDL);

        /// <summary>
        /// This method and the next have no ref parameters, so their handlers can only observe.
        /// </summary>
        void OnFileDLEndDownload(int dlUID, string bstrLocalFile, string bstrURL);

        void OnFileDLDownloadError(int dlUID, string bstrURL, string bstrErrDesc);

        /// <summary>
        /// The URL and the realm are both ref strings, so a handler can return new values for them
        /// along with the cancel flag.
        /// </summary>
        void OnFileDLAuthenticate(int dlUID, ref string bstrCurURL, ref string bstrRealm, ref bool bCancelDL);

        /// <summary>
        /// The header string is both input and output: a handler can read the headers so far and
        /// replace them.
        /// </summary>
        void ProtocolHandlerOnBeginTransaction(int dlUID, string bstrURL, string bstrReferer, ref string bstrAdditionalHeaders, ref bool bCancelDL);

        void ProtocolHandlerOnResponse(int dlUID, string bstrURL, string bstrHeaders, string bstrContentType, string bstrMimeType, ref bool bCancelDL);

        /// <summary>
        /// Three values come back here: the header string and two flags.
        /// </summary>
        void OnFileDLBeginningTransaction(int dlUID, string bstrURL, string bstrReferrer, ref string pbstrAdditionalHeaders, ref bool bReload, ref bool bCancel);

        /// <summary>
        /// The response code is an input; only cancelDL goes back.
        /// </summary>
        void OnFileDLResponse(int dlUID, string bstrURL, int lHttpResponseCode, string bstrAdditionalHeaders, ref bool cancelDL);
    }

    /// <summary>
    /// Each delegate copies its sink method's parameter list exactly, ref modifiers included. If
    /// one side changes without the other, a handler no longer matches the call it answers.
    /// </summary>
    public delegate void _IcsDLManEvents_FileDownloadExEventHandler(int dlUID, string bstrURL, string bstrFileName, string bstrContentType, string bstrReferer, string bstrUserAgent, ref bool bCancelDefaultAction, ref bool bShowProgress, ref string pbstrNewFileName);

    public delegate void _IcsDLManEvents_OnFileDLProgressEventHandler(int dlUID, string bstrFileName, int curBytes, int totalBytes, ref bool cancelDL);

    public delegate void _IcsDLManEvents_OnFileDLEndDownloadEventHandler(int dlUID, string bstrLocalFile, string bstrURL);

    public delegate void _IcsDLManEvents_OnFileDLDownloadErrorEventHandler(int dlUID, string bstrURL, string bstrErrDesc);

    public delegate void _IcsDLManEvents_OnFileDLAuthenticateEventHandler(int dlUID, ref string bstrCurURL, ref string bstrRealm, ref bool bCancelDL);

    public delegate void _IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler(int dlUID, string bstrURL, string bstrReferer, ref string bstrAdditionalHeaders, ref bool bCancelDL);

    public delegate void _IcsDLManEvents_ProtocolHandlerOnResponseEventHandler(int dlUID, string bstrURL, string bstrHeaders, string bstrContentType, string bstrMimeType, ref bool bCancelDL);

    public delegate void _IcsDLManEvents_OnFileDLBeginningTransactionEventHandler(int dlUID, string bstrURL, string bstrReferrer, ref string pbstrAdditionalHeaders, ref bool bReload, ref bool bCancel);

    public delegate void _IcsDLManEvents_OnFileDLResponseEventHandler(int dlUID, string bstrURL, int lHttpResponseCode, string bstrAdditionalHeaders, ref bool cancelDL);

    /// <summary>
    /// Event interface of a manager object: the runtime hands each add_/remove_ call to the
    /// provider named here, which advises or unadvises a sink on the connection point.
    /// </summary>
    [ComEventInterface(typeof(_IcsDLManEvents), typeof(_IcsDLManEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IcsDLManEvents_Event
    {
        /// <summary>
        /// There is one add_/remove_ pair per sink method, each typed with that method's delegate.
        /// </summary>
        void add_FileDownloadEx(_IcsDLManEvents_FileDownloadExEventHandler handler);
        void remove_FileDownloadEx(_IcsDLManEvents_FileDownloadExEventHandler handler);
        void add_OnFileDLProgress(_IcsDLManEvents_OnFileDLProgressEventHandler handler);
        void remove_OnFileDLProgress(_IcsDLManEvents_OnFileDLProgressEventHandler handler);
        void add_OnFileDLEndDownload(_IcsDLManEvents_OnFileDLEndDownloadEventHandler handler);
        void remove_OnFileDLEndDownload(_IcsDLManEvents_OnFileDLEndDownloadEventHandler handler);
        void add_OnFileDLDownloadError(_IcsDLManEvents_OnFileDLDownloadErrorEventHandler handler);
        void remove_OnFileDLDownloadError(_IcsDLManEvents_OnFileDLDownloadErrorEventHandler handler);
        void add_OnFileDLAuthenticate(_IcsDLManEvents_OnFileDLAuthenticateEventHandler handler);
        void remove_OnFileDLAuthenticate(_IcsDLManEvents_OnFileDLAuthenticateEventHandler handler);
        void add_ProtocolHandlerOnBeginTransaction(_IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler handler);
        void remove_ProtocolHandlerOnBeginTransaction(_IcsDLManEvents_ProtocolHandlerOnBeginTransactionEventHandler handler);
        void add_ProtocolHandlerOnResponse(_IcsDLManEvents_ProtocolHandlerOnResponseEventHandler handler);
        void remove_ProtocolHandlerOnResponse(_IcsDLManEvents_ProtocolHandlerOnResponseEventHandler handler);
        void add_OnFileDLBeginningTransaction(_IcsDLManEvents_OnFileDLBeginningTransactionEventHandler handler);
        void remove_OnFileDLBeginningTransaction(_IcsDLManEvents_OnFileDLBeginningTransactionEventHandler handler);
        void add_OnFileDLResponse(_IcsDLManEvents_OnFileDLResponseEventHandler handler);
        void remove_OnFileDLResponse(_IcsDLManEvents_OnFileDLResponseEventHandler handler);
    }
}
