using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Audit.Events;
using BrareVan.Infrastructure.Logging.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace BrareVan.Infrastructure.Logging.Tests;

public class UserJourneyEventsTests
{
    private static readonly string Prefix = $"brarevan\\test\\{Guid.NewGuid():N}\\";

    [Test]
    public async Task MarkedEvent_ReachesLogService_ByName()
    {
        var keys = new SecureKeyStorage(new SameUserProcessTrust());
        using var stop = new CancellationTokenSource();
        var logService = PipeEndpoint.Create(keys, Prefix + "logsvc", Prefix + "app").BuildServiceProvider();
        var app = PipeEndpoint.Create(keys, Prefix + "app", Prefix + "logsvc")
            .AddLogging(b => b.AddLorbeRel(c => c.IncludeUserJourneyEvents())).BuildServiceProvider();
        var received = new TaskCompletionSource<string>();
        logService.GetRequiredService<IEventTarget>().Subscribe<UserJourneyInteractionGenerated>(e => Task.FromResult(received.TrySetResult(e.EventName)));
        await logService.GetRequiredService<PipeHost>().Start(stop.Token);
        await app.GetRequiredService<PipeHost>().Start(stop.Token);

        var logger = app.GetRequiredService<ILogger<UserJourneyEventsTests>>();
        logger.LogInformation("not a journey event");
        logger.LogUserJourneyEvent("SettingsClicked");

        Assert.That(await received.Task.WaitAsync(TimeSpan.FromSeconds(10)), Is.EqualTo("SettingsClicked"));
        stop.Cancel();
    }
}
