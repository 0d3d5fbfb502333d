/*
 * Runs Client.F updown transfers against a FileServer process that xUnit starts once for the whole
 * class, then waits for the updown5 table to report each one as ended. FileServerRun picks a free
 * loopback port and starts the server with that port and a new temp root. It waits for the
 * server's first output line, then points AppState.netAddress at the server. Dispose kills the
 * process. Each test puts files in the server root or under AppState.path and sends a request with
 * ty, ph and sp fields. After ended returns, it compares the bytes on the other side.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using belmeza.client;
using Xunit;

/// <summary>
/// The FileServer stand-in on a free loopback port, the client's server address pointing at it.
/// </summary>
public class FileServerRun : IDisposable
{
    public readonly string root = Path.Combine(Path.GetTempPath(), "fileserver-" + Guid.NewGuid().ToString("N"));
    readonly Process p;

    public FileServerRun()
    {
        // Port 0 makes the OS pick a free port. The listener is stopped so the server process can
        // bind that port itself.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        p = Process.Start(new ProcessStartInfo("mono", "FileServer.exe " + port + " " + root) { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory });
        // Blocks until the server has written one line, before any test sends a request.
        p.StandardOutput.ReadLine();
        AppState.netAddress = "http://127.0.0.1:" + port + "/";
    }

    public void Dispose()
    {
        p.Kill();
    }
}

public class UpdownTests : IClassFixture<FileServerRun>
{
    readonly FileServerRun server;

    public UpdownTests(FileServerRun server)
    {
        this.server = server;
    }

    byte[] bytes(int n)
    {
        var b = new byte[n];
        // Seeding with n makes the content depend only on the length, so equal sizes give equal
        // bytes.
        new Random(n).NextBytes(b);
        return b;
    }

    // The record of the transfer with that server path, once it has ended.
    static string ended(string sp)
    {
        // Polls up to 600 times, 200 ms apart, which is about two minutes. An st of 3 counts as
        // done and 43 as failed. A timeout returns an empty string, so the caller's st assert
        // fails.
        for (int n = 0; n < 600; n++)
        {
            // Reads the table again on each pass and picks the record whose sp field equals the
            // given path.
            string r = RecordFields.gt3ss(TextStore.w("`22tb`dbupdown5`"), "sp" + sp);
            string st = RecordFields.Gt3(r, "st");
            if (st == "3" || st == "43") return r;
            Thread.Sleep(200);
        }
        return "";
    }

    [Fact]
    public void DownloadInChunksAndOnceForTheSameRequest()
    {
        byte[] b = bytes(750000);
        Directory.CreateDirectory(server.root);
        File.WriteAllBytes(server.root + "/big.bin", b);
        string g = "`11updown`ty3`ph" + AppState.path + "down/big.bin`sp/big.bin";
        // The call only returns `xx1, so the outcome is read from the transfer record through
        // ended.
        Assert.Equal("`xx1", Client.F.w(g));
        Assert.Equal("3", RecordFields.Gt3(ended("/big.bin"), "st"));
        Assert.Equal(b, File.ReadAllBytes(AppState.path + "down/big.bin"));
        Client.F.w(g);
        string id = RecordFields.Gt3(ended("/big.bin"), "@i");
        // Repeating the same request must still leave exactly one record for this path.
        Assert.Single(TextStore.w("`22tb`dbupdown5`").Split('^').Where(r => r.Contains("`sp/big.bin")));
        // The file changed on the server, and a longer .tmp of an earlier download has the same id.
        File.WriteAllBytes(AppState.path + "5b/updown/" + id + ".tmp", bytes(900000));
        // New 700000-byte content on the server must end up downloaded exactly, despite the longer
        // .tmp.
        b = bytes(700000);
        File.WriteAllBytes(server.root + "/big.bin", b);
        Client.F.w(g);
        Assert.Equal("3", RecordFields.Gt3(ended("/big.bin"), "st"));
        Assert.Equal(b, File.ReadAllBytes(AppState.path + "down/big.bin"));
    }

    [Fact]
    public void UploadLeavesTheSameBytesOnTheServer()
    {
        byte[] b = bytes(600000);
        // Client.Put gives the local path that the upload source is written to.
        string ph = Client.Put("up/a.bin", "");
        File.WriteAllBytes(ph, b);
        Client.F.w("`11updown`ty1`ph" + ph + "`sp/in/a.bin");
        Assert.Equal("3", RecordFields.Gt3(ended("/in/a.bin"), "st"));
        Assert.Equal(b, File.ReadAllBytes(server.root + "/in/a.bin"));
    }

    [Fact]
    public void DownloadOfAMissingFileFails()
    {
        Client.F.w("`11updown`ty3`ph" + AppState.path + "down/none.bin`sp/none.bin");
        string r = ended("/none.bin");
        Assert.Equal("43", RecordFields.Gt3(r, "st"));
        // A failed transfer ends in st 43 with a non-empty es field.
        Assert.NotEqual("", RecordFields.Gt3(r, "es"));
        // A server that answers a page with no size.
        Client.F.w("`11updown`ty3`ph" + AppState.path + "down/page.bin`sp/page.bin`sv" + webserver.address + "?");
        Assert.Equal("43", RecordFields.Gt3(ended("/page.bin"), "st"));
    }

    [Fact]
    public void FourDownloadsAllEnd()
    {
        Directory.CreateDirectory(server.root + "/four");
        // File sizes 1000 to 1003 make each file's content different. All four requests are sent
        // before any is waited on, so the transfers can overlap.
        for (int n = 0; n < 4; n++)
        {
            File.WriteAllBytes(server.root + "/four/" + n, bytes(1000 + n));
            Client.F.w("`11updown`ty3`ph" + AppState.path + "four/" + n + "`sp/four/" + n);
        }
        for (int n = 0; n < 4; n++)
        {
            Assert.Equal("3", RecordFields.Gt3(ended("/four/" + n), "st"));
        }
    }
}
