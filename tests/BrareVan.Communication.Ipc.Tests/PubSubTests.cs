using Autofac;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Discovery.Autofac;
using BrareVan.Communication.Ipc.Discovery.PubSub;

namespace BrareVan.Communication.Ipc.Tests;

public class PubSubTests
{
    [Test]
    public async Task PublishedEvent_AndQuery_ReachTheOtherHost()
    {
        var prefix = "test-pubsub-" + Guid.NewGuid().ToString("N")[..8];
        IpcOptions.Instance.PipesPattern = prefix + "*";
        await using var sender = Host(prefix + "-a");
        await using var receiver = Host(prefix + "-b");
        var received = new List<string>();
        receiver.Resolve<ISubscriber>().Subscribe<Ping>(ping => { received.Add(ping.Text); return Task.CompletedTask; });
        receiver.Resolve<ISubscriber>().RegisterQueryHandler<Ping, Ping>(ping => Task.FromResult(new Ping { Text = ping.Text + "!" }));

        var publisher = sender.Resolve<IPublisher>();
        await publisher.Publish(new Ping { Text = "hello" });
        var answer = await publisher.Query<Ping, Ping>(new Ping { Text = "hi" });

        Assert.That(received, Is.EqualTo(new[] { "hello" }));
        Assert.That(answer.Text, Is.EqualTo("hi!"));
        var error = Assert.ThrowsAsync<MelranexClientGrpcException>(() => publisher.Query<Ping, Ping>(new Ping(), "no-such-topic"));
        Assert.That(error!.Code, Is.EqualTo(ErrorCode.NotSupported));
    }

    private static IContainer Host(string pipe)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<IpcDiscoveryModule>();
        var container = builder.Build();
        container.Resolve<ISubscriber>().SetServer(pipe);
        return container;
    }

    public class Ping
    {
        public string Text { get; set; } = string.Empty;
    }
}
