using System.Net;
using System.Net.Sockets;
using MooseCore;

namespace MooseBridaLiaLite.Tests;

public class MooseTrackerTests
{
    [Test]
    public async Task EssentialEvent_IsPostedToEndpoint_NonEssentialDroppedAtEssentialConsent()
    {
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        var port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        using var listener = new HttpListener();
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var callbacks = new List<string[]>();
        var tracker = new MooseTracker($"http://127.0.0.1:{port}", "app-events", "test", 5, ConsentLevel.Essential,
            (_, headers) => callbacks.Add(headers));
        tracker.Start();

        var send = tracker.SendDebuggerLoggingLog("{\"a\":1}", []);
        var ctx = await listener.GetContextAsync();
        var body = await new StreamReader(ctx.Request.InputStream).ReadToEndAsync();
        ctx.Response.Close();
        await send;
        await tracker.SendUser_interfaceUi_itemsClick("ok", BridaLiaLiteUserInterfaceItemType.Button, "", "");
        await tracker.Stop();

        Assert.That(ctx.Request.Url!.AbsolutePath, Is.EqualTo("/app-events"));
        Assert.That(ctx.Request.UserAgent, Is.EqualTo("Moose/17.0.2 (null; windows null) () debugger/log"));
        Assert.That(body, Does.Contain("\"source\":\"bridalialite\"").And.Contain("\"parse_code\":0")
            .And.Contain("\"name\":\"log\"").And.Contain("\"environment\":\"test\""));
        Assert.That(callbacks, Has.Count.EqualTo(1));
    }
}
