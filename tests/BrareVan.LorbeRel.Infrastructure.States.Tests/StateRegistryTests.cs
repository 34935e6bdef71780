using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.LorbeRel.Infrastructure.States.RegisterIoc;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.States.Tests;

// The endpoints share one key storage because they share this process.
public class StateRegistryTests
{
    private static readonly string Prefix = $"brarevan\\states\\{Guid.NewGuid():N}\\";
    private readonly IKeyStorage _keys = new SecureKeyStorage(new SameUserProcessTrust());
    private readonly CancellationTokenSource _stop = new();

    [OneTimeTearDown]
    public void TearDown() => _stop.Cancel();

    private async Task<IStateRegistry> Endpoint(string name, string observed)
    {
        var provider = PipeEndpoint.Create(_keys, Prefix + name, Prefix + observed)
            .AddStateRegistry()
            .BuildServiceProvider();
        var registry = provider.GetRequiredService<IStateRegistry>();
        await provider.GetRequiredService<PipeHost>().Start(_stop.Token);
        return registry;
    }

    [Test]
    public async Task ValueSetInOneEndpoint_ReachesTheOther()
    {
        var app = await Endpoint("app", "service");
        var service = await Endpoint("service", "app");
        var changed = new TaskCompletionSource<string>();
        service.Subscribe("vpn.state", key => Task.FromResult(changed.TrySetResult(service[key]!)));

        app["vpn.state"] = "connected";

        Assert.That(await changed.Task.WaitAsync(TimeSpan.FromSeconds(5)), Is.EqualTo("connected"));
        Assert.That(service["vpn.state"], Is.EqualTo("connected"));
        service["vpn.state"] = "disconnected";
        for (var i = 0; i < 100 && app["vpn.state"] != "disconnected"; i++) await Task.Delay(50);
        Assert.That(app.States["vpn.state"], Is.EqualTo("disconnected"));
    }

    [Test]
    public async Task KeyWithoutPrefix_IsRejected()
    {
        var app = await Endpoint("lonely", "nobody");

        Assert.Throws<ArgumentException>(() => app.Set("state", "x"));
    }
}
