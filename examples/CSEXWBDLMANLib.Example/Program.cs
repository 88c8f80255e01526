using System;
using System.Threading;
using CSEXWBDLMANLib;
using CSEXWBDLMANLib.Stubs;

// Downloads one URL through the download manager and prints each event as it arrives.
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.Error.WriteLine("usage: CSEXWBDLMANLib.Example.exe URL");
            return 2;
        }
        var manager = new DLManStandIn();
        // Calls go through the event interface, so each add_ reaches DLManStandIn's forwarding
        // members.
        _IcsDLManEvents_Event events = manager;
        var finished = new ManualResetEvent(false);
        // This starts at 1 and only the end handler sets it to 0, so an error event leaves the
        // exit code at 1.
        int result = 1;
        events.add_FileDownloadEx((int id, string url, string name, string type, string referer, string agent, ref bool cancel, ref bool progress, ref string newName) =>
            Console.WriteLine("FileDownloadEx {0} {1} -> {2}", id, url, newName));
        events.add_OnFileDLBeginningTransaction((int id, string url, string referrer, ref string headers, ref bool reload, ref bool cancel) =>
            Console.WriteLine("OnFileDLBeginningTransaction {0} {1}", id, url));
        events.add_ProtocolHandlerOnBeginTransaction((int id, string url, string referer, ref string headers, ref bool cancel) =>
            Console.WriteLine("ProtocolHandlerOnBeginTransaction {0} {1}", id, url));
        events.add_OnFileDLAuthenticate((int id, ref string url, ref string realm, ref bool cancel) =>
            Console.WriteLine("OnFileDLAuthenticate {0} {1} realm {2}", id, url, realm));
        events.add_ProtocolHandlerOnResponse((int id, string url, string headers, string type, string mime, ref bool cancel) =>
            Console.WriteLine("ProtocolHandlerOnResponse {0} {1}", id, mime));
        events.add_OnFileDLResponse((int id, string url, int code, string headers, ref bool cancel) =>
            Console.WriteLine("OnFileDLResponse {0} {1}", id, code));
        events.add_OnFileDLProgress((int id, string name, int current, int total, ref bool cancel) =>
            Console.WriteLine("OnFileDLProgress {0} {1}/{2}", id, current, total));
        events.add_OnFileDLEndDownload((id, local, url) => { Console.WriteLine("OnFileDLEndDownload {0} {1}", id, local); result = 0; finished.Set(); });
        events.add_OnFileDLDownloadError((id, url, reason) => { Console.WriteLine("OnFileDLDownloadError {0} {1}", id, reason); finished.Set(); });
        int uid = 0;
        // uid receives the new download's id. The work runs on a background thread, so without the
        // wait below Main would return at once.
        manager.DownloadUrlAsync(args[0], ref uid);
        // There is no timeout: if neither the end nor the error event fires, this never returns.
        finished.WaitOne();
        return result;
    }
}
