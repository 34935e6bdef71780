using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes.Client;
using BrareVan.Communication.Pipes.Common;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Communication.Pipes.Server;

namespace BrareVan.Communication.Pipes.Tests;

public record DoIt(int X);
public record Ask(int N);
public record Answer(int N);
public record Node(string Name, Node? Parent);
public interface ITree { Task<Node> Root(); }
public sealed class Tree : ITree { public Task<Node> Root() => Task.FromResult(new Node("root", null)); }
public interface IWork { Task Fail(); }
public sealed class Work : IWork, IServe<IWork> { public async Task Fail() { await Task.Yield(); throw new InvalidOperationException("broken"); } }

// The endpoints share one key storage because they share this process.
public class PipeEndpointsTests
{
    private static readonly string Prefix = $"brarevan\\test\\{Guid.NewGuid():N}\\";
    private IKeyStorage _keys = null!;
    private CancellationTokenSource _stop = null!;

    [SetUp]
    public void SetUp()
    {
        _keys = new SecureKeyStorage(new SameUserProcessTrust());
        _stop = new CancellationTokenSource();
    }

    [TearDown]
    public void TearDown() => _stop.Cancel();

    private ServiceProvider Endpoint(string name, string observed) => PipeEndpoint.Create(_keys, Prefix + name, Prefix + observed)
        .BuildServiceProvider();

    [Test]
    public void Command_WithNoServer_Throws()
    {
        var client = Endpoint("lonely", "nobody");

        Assert.ThrowsAsync(Is.InstanceOf<Exception>(), () => client.GetRequiredService<ICommandSource>().Command(new DoIt(1), e => e.LastException));
    }

    [Test]
    public async Task Query_AnsweredTooLate_TimesOut()
    {
        var server = Endpoint("slow", "asker");
        var client = Endpoint("asker", "slow");
        server.GetRequiredService<IQuery>().TryRegister<Ask, Answer>(async a => { await Task.Delay(2000); return new Answer(a.N); });
        await server.GetRequiredService<PipeHost>().Start(_stop.Token);
        await client.GetRequiredService<PipeHost>().Start(_stop.Token);

        Assert.That(() => client.GetRequiredService<IQuery>()
                .Query<Ask, Answer>(new Ask(1), e => e.LastException, new QueryOptions(TimeSpan.FromMilliseconds(300))),
            Throws.TypeOf<PipeInvalidOperationException>().With.Message.StartsWith("Stopped waiting"));
    }

    [Test]
    public async Task Query_AnsweredWithNull_ReturnsNull()
    {
        var server = Endpoint("nulls", "nullasker");
        var client = Endpoint("nullasker", "nulls");
        server.GetRequiredService<IQuery>().TryRegister<Ask, Answer>(_ => Task.FromResult<Answer?>(null));
        await server.GetRequiredService<PipeHost>().Start(_stop.Token);
        await client.GetRequiredService<PipeHost>().Start(_stop.Token);

        var answer = await client.GetRequiredService<IQuery>().Query<Ask, Answer>(new Ask(1), e => e.LastException);

        Assert.That(answer, Is.Null);
    }

    [Test]
    public async Task PlainTaskCall_ThatFailsOnTheServer_ThrowsAtTheCaller()
    {
        var server = PipeEndpoint.Create(_keys, Prefix + "worker", Prefix + "caller").AddSingleton<IServeAny, Work>().BuildServiceProvider();
        var client = Endpoint("caller", "worker");
        await server.GetRequiredService<PipeHost>().Start(_stop.Token);
        var work = client.GetRequiredService<IClientStreamPool>().GetClient<IWork>(new PipePublicName(Prefix + "worker"), _stop.Token);

        Assert.That(() => work.Fail(), Throws.Exception.With.Message.Contains("broken"));
    }

    [Test]
    public async Task Read_PeerClosedMidMessage_ThrowsEndOfStream()
    {
        var name = $"eof{Guid.NewGuid():N}"[..12];
        using var server = new PipeServerStream(new System.IO.Pipes.NamedPipeServerStream(name, System.IO.Pipes.PipeDirection.InOut, 1,
            System.IO.Pipes.PipeTransmissionMode.Byte, System.IO.Pipes.PipeOptions.Asynchronous), name);
        var client = new System.IO.Pipes.NamedPipeClientStream(".", name, System.IO.Pipes.PipeDirection.InOut, System.IO.Pipes.PipeOptions.Asynchronous);
        var accepted = server.WaitForConnectionAsync(_stop.Token);
        await client.ConnectAsync(_stop.Token);
        await accepted;
        await client.WriteAsync(new byte[] { 0, 0 });
        client.Dispose();

        Assert.That(() => server.Read(4, new CancellationTokenSource(TimeSpan.FromSeconds(5)).Token), Throws.TypeOf<EndOfStreamException>());
    }

    [Test]
    public void SelfReferencingType_PassesTheSerializationChecks()
    {
        Assert.That(() => ServeIsValidImplementation.ThrowWhenNotCompatible(typeof(ITree), new Tree()), Throws.Nothing);
        Assert.That(() => PubSubTypeValidator.ThrowWhenTypeIsNotJsonSerializable(typeof(Node)), Throws.Nothing);
    }
}
