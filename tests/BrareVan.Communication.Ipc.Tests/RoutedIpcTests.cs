using Autofac;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.AutoFac;
using BrareVan.Communication.Ipc.Routing.Client;
using BrareVan.Communication.Ipc.Routing.Server;
using BrareVan.Communication.Ipc.Routing.Utils;

namespace BrareVan.Communication.Ipc.Tests;

/// <summary>A service registered the way the service host does it (163), called through a client router.</summary>
public class RoutedIpcTests
{
    [Test]
    public async Task RegisteredService_AnswersRoutedCalls_AndServerErrorsReachTheCaller()
    {
        var channel = "test-routed-" + Guid.NewGuid().ToString("N");
        var builder = new ContainerBuilder();
        builder.RegisterGrpcServiceType<Calculator>();
        builder.BuildIpcServer(channel, capabilities: "calc");
        await using var container = builder.Build();
        container.Resolve<MelranexGrpcServerRouter>();

        var client = new MelranexGrpcClientRouter(channel).Get<ICalculator>();

        Assert.That(await client.Add(2, 3), Is.EqualTo(5));
        Assert.That(await client.Name(null), Is.EqualTo("none"));
        Assert.That(await ClientUtilities.PingChannel(channel), Is.True);
        var error = Assert.ThrowsAsync<MelranexClientGrpcException>(() => client.Add(-1, 0));
        Assert.That(error!.Code, Is.EqualTo(ErrorCode.InvalidArgument));
        Assert.That(error.Message, Does.Contain("negative"));
    }

    [Test]
    public void NoServer_PingIsFalse_AndCallsFail()
    {
        var channel = "test-nobody-" + Guid.NewGuid().ToString("N");
        Assert.That(ClientUtilities.PingChannel(channel).Result, Is.False);
        Assert.ThrowsAsync<MelranexClientGrpcException>(() => new MelranexGrpcClientRouter(channel).Get<ICalculator>().Add(1, 1));
    }

    public interface ICalculator
    {
        Task<int> Add(int a, int b);

        Task<string> Name(string? name);
    }

    public class Calculator : IGrpcService<ICalculator>, IGrpcServiceBuilder, ICalculator
    {
        public Task<int> Add(int a, int b) => a < 0
            ? throw new MelranexClientGrpcException("negative operand", ErrorCode.InvalidArgument)
            : Task.FromResult(a + b);

        public Task<string> Name(string? name) => Task.FromResult(name ?? "none");
    }
}
