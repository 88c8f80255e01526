/*
 * Tests a download manager through its COM-style event interface. Each test registers handlers
 * that append event names to a shared list, starts one asynchronous download, and blocks until the
 * end or error handler signals `finished`, then checks the files, headers and exact event order.
 * `savedFile` and `error` carry the last end-download path and error reason back to the test
 * thread. Handlers must be added before `Download` runs, and `finished` must be reset before a
 * second download in the same test.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using CSEXWBDLMANLib;
using CSEXWBDLMANLib.Stubs;
using Xunit;

// The stand-in is the COM object; handlers go through the library's own event provider and sink
// helper, as the runtime joins them for a COM object's events.
public class DownloadTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test gets its own manager, event list
    /// and signal.
    /// </summary>
    readonly DLManStandIn manager = new DLManStandIn();
    /// <summary>
    /// Handlers may run on another thread, so `Record` appends under a lock; tests read the list
    /// only after `finished` or a sleep.
    /// </summary>
    readonly List<string> events = new List<string>();
    readonly ManualResetEventSlim finished = new ManualResetEventSlim();
    string savedFile, error;

    /// <summary>
    /// Every handler is added and removed through this interface view of the manager, never on the
    /// manager directly.
    /// </summary>
    _IcsDLManEvents_Event Events => manager;

    void Record(string what) { lock (events) events.Add(what); }

    /// <summary>
    /// Registers one recorder per event; tests add extra handlers afterwards, and those run
    /// alongside these recorders.
    /// </summary>
    void HandleAll()
    {
        Events.add_FileDownloadEx((int id, string url, string name, string type, string referer, string agent, ref bool cancel, ref bool progress, ref string newName) => Record("FileDownloadEx"));
        Events.add_OnFileDLBeginningTransaction((int id, string url, string referrer, ref string headers, ref bool reload, ref bool cancel) => Record("BeginningTransaction"));
        Events.add_ProtocolHandlerOnBeginTransaction((int id, string url, string referer, ref string headers, ref bool cancel) => Record("ProtocolBegin"));
        Events.add_OnFileDLAuthenticate((int id, ref string url, ref string realm, ref bool cancel) => Record("Authenticate " + realm));
        Events.add_ProtocolHandlerOnResponse((int id, string url, string headers, string type, string mime, ref bool cancel) => Record("ProtocolResponse " + mime));
        Events.add_OnFileDLResponse((int id, string url, int code, string headers, ref bool cancel) => Record("Response " + code));
        Events.add_OnFileDLProgress((int id, string name, int current, int total, ref bool cancel) => Record("Progress"));
        // The path is stored before `Set`, so `savedFile` is already filled when the waiting test
        // wakes.
        Events.add_OnFileDLEndDownload((id, local, url) => { savedFile = local; Record("End"); finished.Set(); });
        Events.add_OnFileDLDownloadError((id, url, reason) => { error = reason; Record("Error"); finished.Set(); });
    }

    /// <summary>
    /// Seeding with the size makes the bytes repeatable, so `LocalFile(20000)` always writes the
    /// same 20000 bytes.
    /// </summary>
    static string LocalFile(int size)
    {
        var path = Path.GetTempFileName();
        var data = new byte[size];
        new Random(size).NextBytes(data);
        File.WriteAllBytes(path, data);
        return path;
    }

    /// <summary>
    /// Port 0 makes the system choose an unused port, which is then released. A request to it with
    /// no server behind it is refused.
    /// </summary>
    static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    // An http server on a free loopback port that answers one request; gives its address.
    static string Serve(Action<HttpListenerContext> answer, out HttpListener server)
    {
        string address = "http://127.0.0.1:" + FreePort() + "/";
        var http = server = new HttpListener();
        server.Prefixes.Add(address);
        server.Start();
        // Only one `BeginGetContext` is issued, so only the first request is answered. `http`
        // copies `server` because a lambda cannot capture an out parameter.
        server.BeginGetContext(result => { var context = http.EndGetContext(result); answer(context); context.Response.Close(); }, null);
        return address;
    }

    /// <summary>
    /// The id comes back through `uid`; the wait fails the test if neither the end nor the error
    /// handler fires within 20 seconds.
    /// </summary>
    int Download(string url)
    {
        int uid = 0;
        manager.DownloadUrlAsync(url, ref uid);
        Assert.True(finished.Wait(TimeSpan.FromSeconds(20)), "the download did not finish");
        return uid;
    }

    [Fact]
    public void DownloadsLocalFile_RaisingEventsInOrder()
    {
        var source = LocalFile(20000);
        HandleAll();
        string renamed = Path.GetTempFileName();
        // This handler runs along with the recorder, and the `newName` it sets becomes the saved
        // path checked below.
        Events.add_FileDownloadEx((int id, string url, string name, string type, string referer, string agent, ref bool cancel, ref bool progress, ref string newName) => newName = renamed);
        Assert.True(Download(new Uri(source).AbsoluteUri) > 0);
        Assert.Equal(renamed, savedFile);
        Assert.Equal(File.ReadAllBytes(source), File.ReadAllBytes(savedFile));
        // Three Progress events are expected for this 20000-byte file before End.
        Assert.Equal(new[] { "FileDownloadEx", "BeginningTransaction", "Response 200", "Progress", "Progress", "Progress", "End" }, events);
    }

    [Fact]
    public void DownloadsOverHttp()
    {
        string sent = null;
        string address = Serve(context =>
        {
            sent = context.Request.Headers["X-Tienda"];
            context.Response.ContentType = "text/plain; charset=utf-8";
            var body = System.Text.Encoding.ASCII.GetBytes("hola");
            context.Response.OutputStream.Write(body, 0, body.Length);
        }, out var server);
        HandleAll();
        // The appended header line reaches the server, which reads `X-Tienda` into `sent`.
        Events.add_ProtocolHandlerOnBeginTransaction((int id, string url, string referer, ref string headers, ref bool cancel) => headers += "X-Tienda: uno\r\n");
        Download(address + "saludo.txt");
        server.Close();
        Assert.Null(error);
        Assert.Equal("hola", File.ReadAllText(savedFile));
        Assert.Equal("uno", sent);
        // The recorded mime is `text/plain` even though the server sent `text/plain;
        // charset=utf-8`.
        Assert.Equal(new[] { "FileDownloadEx", "BeginningTransaction", "ProtocolBegin", "ProtocolResponse text/plain", "Response 200", "Progress", "End" }, events);
    }

    [Fact]
    public void MissingFileOrRefusedUrl_RaisesError()
    {
        HandleAll();
        // A fresh GUID under the temp folder names a file that does not exist.
        Download(new Uri(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).AbsoluteUri);
        Assert.NotNull(error);
        Assert.Equal(new[] { "FileDownloadEx", "BeginningTransaction", "Error" }, events);

        // Without this reset, the earlier `Set` would let the next `Download` return at once.
        // `events` keeps the first run's entries until it is cleared before the third download.
        finished.Reset();
        error = null;
        Download("http://127.0.0.1:" + FreePort() + "/x");
        Assert.NotNull(error);

        string address = Serve(context =>
        {
            // A 401 carrying realm `tienda` must raise Authenticate with that realm, then Error
            // with a reason containing 401.
            context.Response.StatusCode = 401;
            context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"tienda\"");
        }, out var server);
        finished.Reset();
        events.Clear();
        Download(address + "privado");
        server.Close();
        Assert.Contains("401", error);
        Assert.Equal(new[] { "FileDownloadEx", "BeginningTransaction", "ProtocolBegin", "Authenticate tienda", "Error" }, events);
    }

    [Fact]
    public void CancelFromFileDownloadEx_StopsEverything()
    {
        var asked = new ManualResetEventSlim();
        HandleAll();
        // Canceling here must stop the download before any transaction starts; the sleep leaves
        // time for a stray later event to show up.
        Events.add_FileDownloadEx((int id, string url, string name, string type, string referer, string agent, ref bool cancel, ref bool progress, ref string newName) => { cancel = true; asked.Set(); });
        int uid = 0;
        manager.DownloadUrlAsync(new Uri(LocalFile(100)).AbsoluteUri, ref uid);
        Assert.True(asked.Wait(TimeSpan.FromSeconds(20)));
        Thread.Sleep(500);
        Assert.Equal(new[] { "FileDownloadEx" }, events);
    }

    [Fact]
    public void CancelFileDownload_StopsRunningDownload()
    {
        HandleAll();
        string target = Path.GetTempFileName();
        Events.add_FileDownloadEx((int id, string url, string name, string type, string referer, string agent, ref bool cancel, ref bool progress, ref string newName) => newName = target);
        // Canceling on the first progress must yield exactly one Progress, end with Error, and
        // leave no file at the chosen target.
        Events.add_OnFileDLProgress((int id, string name, int current, int total, ref bool cancel) => manager.CancelFileDownload(id));
        Download(new Uri(LocalFile(100000)).AbsoluteUri);
        Assert.Single(events.FindAll(e => e == "Progress"));
        Assert.Equal("Error", events[events.Count - 1]);
        Assert.False(File.Exists(target));
    }

    [Fact]
    public void Handlers_TwoCalled_AddedTwiceRunsTwice_RemovedOneNot()
    {
        int first = 0, second = 0;
        _IcsDLManEvents_OnFileDLEndDownloadEventHandler one = (id, local, url) => first++;
        _IcsDLManEvents_OnFileDLEndDownloadEventHandler two = (id, local, url) => second++;
        // `one` is added twice and `two` once, so one download gives `first` 2 and `second` 1.
        Events.add_OnFileDLEndDownload(one);
        Events.add_OnFileDLEndDownload(one);
        Events.add_OnFileDLEndDownload(two);
        HandleAll();
        Download(new Uri(LocalFile(10)).AbsoluteUri);
        Assert.Equal(2, first);
        Assert.Equal(1, second);

        // After `two` is removed, a second download raises `first` to 4 and leaves `second` at 1.
        Events.remove_OnFileDLEndDownload(two);
        finished.Reset();
        Download(new Uri(LocalFile(10)).AbsoluteUri);
        Assert.Equal(4, first);
        Assert.Equal(1, second);
    }

    [Fact]
    public void RemovingLastHandlerOrDisposing_UnadvisesBeforeMonoRefusesRelease()
    {
        int removed = 0, disposed = 0;
        _IcsDLManEvents_OnFileDLProgressEventHandler handler = (int id, string name, int current, int total, ref bool cancel) => removed++;
        Events.add_OnFileDLProgress(handler);
        // With no COM, Mono refuses Marshal.ReleaseComObject on the managed connection point.
        Assert.ThrowsAny<ArgumentException>(() => Events.remove_OnFileDLProgress(handler));
        // A second provider on the same manager, made as the runtime makes one.
        var attribute = (ComEventInterfaceAttribute)typeof(_IcsDLManEvents_Event).GetCustomAttributes(typeof(ComEventInterfaceAttribute), false)[0];
        // The provider type comes from the interface's `ComEventInterfaceAttribute`; its
        // constructor is non-public and takes the manager.
        var provider = (_IcsDLManEvents_Event)Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { manager }, null);
        provider.add_OnFileDLProgress((int id, string name, int current, int total, ref bool cancel) => disposed++);
        provider.add_OnFileDLEndDownload((id, local, url) => disposed++);
        Assert.ThrowsAny<ArgumentException>(() => ((IDisposable)provider).Dispose());
        HandleAll();
        Download(new Uri(LocalFile(10)).AbsoluteUri);
        Assert.Contains("Progress", events);
        Assert.Equal(0, removed);
        // Both counters stay 0, so the handlers were detached even though removal and `Dispose`
        // threw.
        Assert.Equal(0, disposed);
    }
}
