using Autofac;
using Autofac.Extensions.DependencyInjection;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess.Autofac;
using BrareVan.Communication.InProcess.Configuration;
using BrareVan.Communication.InProcess.Legacy;

namespace BrareVan.Communication.InProcess.Tests;

public record Ping(int N) : IBaseEvent;

public class Handler : IEventHandler<Ping>, IUiEventHandler<Ping>, INotificationHandler<Ping>
{
    public readonly TaskCompletionSource<int> Background = new();
    public readonly TaskCompletionSource<int> Ui = new();
    public int Calls;
    public int FailFirst;

    Task IEventHandler<Ping>.Handle(Ping message, CancellationToken token)
    {
        if (Interlocked.Increment(ref Calls) <= FailFirst)
            throw new InvalidOperationException("failing on purpose");
        Background.TrySetResult(message.N);
        return Task.CompletedTask;
    }

    Task IUiEventHandler<Ping>.Handle(Ping message, CancellationToken token) => Task.FromResult(Ui.TrySetResult(message.N));

    Task INotificationHandler<Ping>.Handle(Ping notification, CancellationToken cancellationToken) => ((IEventHandler<Ping>)this).Handle(notification, cancellationToken);
}

public class RecordingContext : SynchronizationContext
{
    public int Posts;

    public override void Post(SendOrPostCallback d, object? state)
    {
        Interlocked.Increment(ref Posts);
        base.Post(d, state);
    }
}

public class EventBusTests
{
    private static (IServiceProvider, Handler) Bus(Action<MessagingConfigurationBuilder> configure, Handler handler)
    {
        var provider = new ServiceCollection()
            .AddLogging()
            .AddEventBus(configure)
            .AddSingleton<IEventHandler<Ping>>(handler)
            .AddSingleton<IUiEventHandler<Ping>>(handler)
            .BuildServiceProvider();
        provider.GetRequiredService<IEventBusInitializer>().Start(CancellationToken.None);
        return (provider, handler);
    }

    [Test]
    public async Task Publish_RunsHandlersOnTheirQueues()
    {
        var ui = new RecordingContext();
        var (provider, handler) = Bus(b => b.AddDefaultQueue().AddUiQueue(() => ui), new Handler());

        await provider.GetRequiredService<IEventFacade>().Publish(new Ping(5));

        Assert.That(await handler.Background.Task.WaitAsync(TimeSpan.FromSeconds(5)), Is.EqualTo(5));
        Assert.That(await handler.Ui.Task.WaitAsync(TimeSpan.FromSeconds(5)), Is.EqualTo(5));
        Assert.That(ui.Posts, Is.EqualTo(1));
    }

    [Test]
    public async Task FailingHandler_IsRetried_OnlyAsConfigured()
    {
        var (provider, handler) = Bus(b => b.AddQueue(new MessageQueueConfiguration
        {
            Name = "Retrying",
            Processors = 1,
            Retries = new RetryConfiguration { Retries = 2, Delay = TimeSpan.FromMilliseconds(10) }
        }), new Handler { FailFirst = 2 });

        await provider.GetRequiredService<IEventFacade>().Publish(new Ping(3));

        Assert.That(await handler.Background.Task.WaitAsync(TimeSpan.FromSeconds(5)), Is.EqualTo(3));
        Assert.That(handler.Calls, Is.EqualTo(3));
    }

    [Test]
    public void Publish_ToUnknownTopic_Throws()
    {
        var (provider, _) = Bus(b => b.AddDefaultQueue(), new Handler());

        Assert.ThrowsAsync<InvalidOperationException>(() =>
            provider.GetRequiredService<IEventFacade>().Publish(new Ping(1), new PublishOptions("nowhere"), CancellationToken.None));
    }

    [Test]
    public async Task AutofacModule_PublishLegacy_ReachesNotificationHandler()
    {
        var handler = new Handler();
        var builder = new ContainerBuilder();
        builder.Populate(new ServiceCollection().AddLogging());
        builder.RegisterModule(new InProcessMessagingModule(new InProcessMessagingConfiguration { SynchronizationContextAccessor = () => new SynchronizationContext() }));
        builder.RegisterInstance(handler).As<INotificationHandler<Ping>>();
        await using var container = builder.Build();

#pragma warning disable CS0618 // the legacy facade is the module's job
        await container.Resolve<ILegacyEventFacade>().PublishLegacy(new Ping(8), CancellationToken.None);
#pragma warning restore CS0618

        Assert.That(await handler.Background.Task.WaitAsync(TimeSpan.FromSeconds(5)), Is.EqualTo(8));
    }
}
