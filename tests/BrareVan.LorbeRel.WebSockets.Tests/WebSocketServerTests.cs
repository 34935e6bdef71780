using System.Net.WebSockets;
using System.Text;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.LorbeRel.WebSockets.Modules;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using Microsoft.Extensions.DependencyInjection;

public class WebSocketServerTests
{
    private static async Task<string> Receive(ClientWebSocket client)
    {
        var buffer = new byte[1024];
        var result = await client.ReceiveAsync(buffer, new CancellationTokenSource(5000).Token);
        return Encoding.UTF8.GetString(buffer, 0, result.Count);
    }

    [Test]
    public async Task ExtensionClientConnectsAndReceivesVersionAndPong()
    {
        var builder = new ContainerBuilder();
        builder.Populate(new ServiceCollection().AddLogging());
        builder.RegisterModule<WebSocketModule>();
        using var container = builder.Build();
        foreach (var step in container.Resolve<IEnumerable<IAfterInit>>())
        {
            await step.OnAfterInit();
        }

        using var client = new ClientWebSocket();
        client.Options.SetRequestHeader("Origin", "chrome-extension://fjoaledfpmneenckfbpdfhkmimnjocfa");
        await client.ConnectAsync(new Uri("ws://127.0.0.1:9247/v1"), CancellationToken.None);
        Assert.That(await Receive(client), Is.EqualTo("{\"version\":\"v1\"}"));

        await client.SendAsync(Encoding.UTF8.GetBytes("{\"event\":\"ping\",\"reqId\":7}"), WebSocketMessageType.Text, true, CancellationToken.None);
        Assert.That(await Receive(client), Is.EqualTo("{\"event\":\"pong\",\"reqId\":7}"));
    }

    [TestCase("https://example.org")]
    [TestCase(null)]
    public async Task ClientOfAnotherOriginIsClosed(string? origin)
    {
        var builder = new ContainerBuilder();
        builder.Populate(new ServiceCollection().AddLogging());
        builder.RegisterModule<WebSocketModule>();
        using var container = builder.Build();
        container.Resolve<BrareVan.LorbeRel.WebSockets.Server.IWebSocketServerInitializer>().StartServer();

        using var client = new ClientWebSocket();
        if (origin is not null)
            client.Options.SetRequestHeader("Origin", origin);
        await client.ConnectAsync(new Uri("ws://127.0.0.1:9247/v1"), CancellationToken.None);
        var result = await client.ReceiveAsync(new byte[64], new CancellationTokenSource(5000).Token);
        Assert.That(result.MessageType, Is.EqualTo(WebSocketMessageType.Close));
    }
}
