using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class NetTests
{
    public class Point { public int X { get; set; } public string Name { get; set; } }

    static int FreePort()
    {
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int port = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    static void SendRaw(IPAddress ip, int port, string text, int pauseMs = 0)
    {
        using (var c = new TcpClient())
        {
            c.Connect(ip, port);
            Thread.Sleep(pauseMs);
            var b = Encoding.UTF8.GetBytes(text);
            c.GetStream().Write(b, 0, b.Length);
        }
    }

    [Fact]
    public void GetIPv4_GivesTheIPv4AddressOfAHost() =>
        Assert.Equal(IPAddress.Loopback, System.Net.Net.GetIPv4("localhost"));

    // Job 2: the mails reach the server's Maildir over TLS; the array overload sends one mail per
    // address and gives Any when only some are sent.
    [Fact]
    public void SendMail_DeliversEachOverloadThroughTheServer()
    {
        string cert = new System.Security.Cryptography.X509Certificates.X509Certificate(Environment.GetEnvironmentVariable("SMTP_CERT")).GetCertHashString();
        ServicePointManager.ServerCertificateValidationCallback = (s, c, chain, errors) => c.GetCertHashString() == cert;
        var mail = new SendMail("127.0.0.1", int.Parse(Environment.GetEnvironmentVariable("SMTP_PORT")), "user", "secret");
        string tag = Guid.NewGuid().ToString("N");
        Assert.Equal(MailSendStatus.OK, mail.Send("a@example.org", "b@example.org", "Plain " + tag, "text"));
        Assert.Equal(MailSendStatus.OK, mail.Send(new MailAddress("a@example.org"), new MailAddress("b@example.org"), "Html " + tag, "<b>x</b>"));
        Assert.Equal(MailSendStatus.OK, mail.Send("a@example.org", new[] { "c@example.org", "d@example.org" }, "Many " + tag, "text"));
        Assert.Equal(MailSendStatus.Any, mail.Send("a@example.org", new[] { "no address", "e@example.org" }, "Some " + tag, "text"));

        string dir = Path.Combine(Environment.GetEnvironmentVariable("SMTP_MAILDIR"), "new");
        string[] got = new string[0];
        for (int i = 0; i < 50 && got.Length < 5; i++, Thread.Sleep(100))
            got = Directory.Exists(dir) ? Directory.GetFiles(dir).Select(File.ReadAllText).Where(m => m.Contains(tag)).ToArray() : got;
        Assert.Equal(5, got.Length);
        Assert.Contains("text/html", got.Single(m => m.Contains("Html " + tag)));
        Assert.Contains(got, m => m.Contains("To: c@example.org"));
        Assert.Contains(got, m => m.Contains("To: d@example.org"));
    }

    [Fact]
    public void SendMail_NoServerGivesFail()
    {
        var mail = new SendMail("127.0.0.1", FreePort(), "user", "secret");
        Assert.Equal(MailSendStatus.Fail, mail.Send(new MailMessage("a@example.org", "b@example.org", "s", "b")));
        Assert.Equal(MailSendStatus.Fail, mail.Send(new MailAddress("a@example.org"), new MailAddress("b@example.org"), "s", "b"));
        Assert.Equal(MailSendStatus.Fail, mail.Send("a@example.org", new[] { "c@example.org", "d@example.org" }, "s", "b"));
    }

    // Job 8. The pipe listens on the address of this machine's host name; BroadCast leaves out
    // that name (not its address). A '|' in the data is plain data. Stop ends the pipe quietly.
    [Fact]
    public void NetPipe_SendsAndBroadCastsTypedData()
    {
        var pipe = new NetPipe<Point>(FreePort());
        var got = new BlockingCollection<NetPipeEventArgs<Point>>();
        pipe.DataReceived += (s, e) => got.Add(e);
        pipe.Start();
        try
        {
            // A client that stays connected keeps no one else waiting.
            var idle = new TcpClient();
            idle.Connect(System.Net.Net.GetIPv4(Dns.GetHostName()), pipe.Port);
            pipe.Send(Dns.GetHostName(), new Point { X = 3, Name = "a|b" });
            Assert.True(got.TryTake(out var e, 5000));
            Assert.Equal(3, e.Data.X);
            Assert.Equal("a|b", e.Data.Name);
            Assert.Equal(Dns.GetHostName(), e.Host);

            pipe.BroadCast(new Point { X = 4 }, Dns.GetHostName(), System.Net.Net.GetIPv4(Dns.GetHostName()).ToString());
            Assert.True(got.TryTake(out e, 5000));
            Assert.Equal(4, e.Data.X);
            Assert.False(got.TryTake(out e, 500));
            idle.Close();
        }
        finally { pipe.Stop(); }
        Thread.Sleep(300);
    }

    [Fact]
    public void NetPipe_ErrorsReachErrorInterception()
    {
        var pipe = new NetPipe<Point>(FreePort());
        var errors = new BlockingCollection<Exception>();
        pipe.ErrorInterception += (s, e) => errors.Add(e.Ex);
        pipe.Send("localhost", new Point());
        Assert.True(errors.TryTake(out _, 5000));
        pipe.BroadCast(new Point(), "localhost");
        Assert.True(errors.TryTake(out _, 5000));

        pipe.Start();
        var old = SynchronizationContext.Current;
        var context = new QueueContext();
        SynchronizationContext.SetSynchronizationContext(context);
        try
        {
            SendRaw(System.Net.Net.GetIPv4(Dns.GetHostName()), pipe.Port, "not a pipe message");
            Assert.True(errors.TryTake(out _, 5000));
            // A pipe whose port is taken cannot listen: its Start ends without an error.
            var taken = new TcpListener(System.Net.Net.GetIPv4(Dns.GetHostName()), 0);
            taken.Start();
            new NetPipe<Point>(((IPEndPoint)taken.LocalEndpoint).Port).Start();
            for (int i = 0; i < 20; i++) context.Pump();
            taken.Stop();
        }
        finally
        {
            pipe.Stop();
            SynchronizationContext.SetSynchronizationContext(old);
        }
    }

    // Stands for a UI thread's context: what is posted to it runs when that thread pumps.
    // (Mono's WindowsFormsSynchronizationContext posts to the first thread that made one.)
    class QueueContext : SynchronizationContext
    {
        readonly BlockingCollection<Action> posted = new BlockingCollection<Action>();
        public override void Post(SendOrPostCallback d, object state) => posted.Add(() => d(state));
        public void Pump() { if (posted.TryTake(out var run, 10)) run(); }
    }

    // Job 9; made on a UI thread, it raises DataReceived there. A sender that writes a moment
    // after connecting is heard as well. Stop ends it quietly.
    [Fact]
    public void NetStreamPipe_RaisesDataReceivedWithTheTextOnTheUIThread()
    {
        int port = FreePort();
        var old = SynchronizationContext.Current;
        var context = new QueueContext();
        SynchronizationContext.SetSynchronizationContext(context);
        var ui = Thread.CurrentThread;
        var pipe = new NetStreamPipe("127.0.0.1", port);
        var got = new BlockingCollection<string>();
        pipe.DataReceived += (s, e) => got.Add(Thread.CurrentThread == ui ? e.Data : "off the UI thread");
        pipe.Start();
        Func<string> take = () =>
        {
            string text = null;
            for (var end = DateTime.Now.AddSeconds(5); text == null && DateTime.Now < end; context.Pump())
                got.TryTake(out text);
            return text;
        };
        try
        {
            using (var idle = new TcpClient())
            {
                // A client that stays connected keeps no one else waiting.
                idle.Connect(IPAddress.Loopback, port);
                SendRaw(IPAddress.Loopback, port, "App|Log|<a>ä</a>");
                Assert.Equal("App|Log|<a>ä</a>", take());
            }
            SendRaw(IPAddress.Loopback, port, "late", 300);
            Assert.Equal("late", take());
        }
        finally
        {
            pipe.Stop();
            SynchronizationContext.SetSynchronizationContext(old);
        }
        Thread.Sleep(300);
    }
}
