using Autofac;
using BrareVan.MelranexDrop.AutoFacRegister;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Utilities;
using uniffi.dalrofen;

namespace BrareVan.MelranexDrop.Tests;

public class MelranexDropTests
{
    private string _dir = "";

    [SetUp]
    public void SetUp() => Directory.CreateDirectory(_dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()));

    [TearDown]
    public void TearDown() => Directory.Delete(_dir, true);

    private async Task<(IMelranexDropManagerClient Client, ITransfersEntities Transfers, DalrofenResult Started)> StartProgram(string ip)
    {
        var builder = new ContainerBuilder();
        builder.RegisterModule<MelranexDropModule>();
        var container = builder.Build();
        var client = container.Resolve<IMelranexDropManagerClient>();
        client.SetStartupConfig(ip, new MelranexDropConfig { StoragePath = _dir }, _dir);
        return (client, container.Resolve<ITransfersEntities>(), await client.StartAsync());
    }

    private sealed class Peer : EventCallback, Logger
    {
        public readonly List<EventKind> Events = new();
        public void OnEvent(Event @event) { lock (Events) Events.Add(@event.kind); }
        public void OnLog(LogLevel level, string msg) { }
        public LogLevel Level() => LogLevel.Info;
    }

    private static async Task<T> WaitFor<T>(Func<T?> probe)
    {
        for (var i = 0; i < 100; i++)
        {
            if (probe() is { } value) return value;
            await Task.Delay(50);
        }
        throw new TimeoutException();
    }

    [Test]
    public async Task A_file_a_peer_sends_is_accepted_and_its_bytes_copied()
    {
        var program = await StartProgram("127.0.0.12");
        var peer = new Peer();
        using var engine = new StandInDalroFen(peer, null!, peer);
        engine.Start("127.0.0.11", new Config(5, 1000, "", false, _dir, 0, 0, 3, 1000));
        var source = Path.Combine(_dir, "report.txt");
        await File.WriteAllTextAsync(source, "meshnet file");

        var id = Guid.Parse(engine.NewTransfer("127.0.0.12", [new TransferDescriptor.Path(source)]));
        var incoming = await WaitFor(() => program.Transfers.GetAllPendingSessions().FirstOrDefault(s => s.SessionId == id));
        var downloads = Path.Combine(_dir, "downloads");
        await program.Transfers.AcceptTransfersAsync([new AcceptTransferInfo(id, incoming.GetFiles().Select(f => f.Id).ToArray())], downloads);

        await WaitFor(() => { lock (peer.Events) return peer.Events.OfType<EventKind.FileUploaded>().FirstOrDefault(); });
        Assert.That(incoming.Peer, Is.EqualTo("127.0.0.11"));
        Assert.That(await File.ReadAllTextAsync(Path.Combine(downloads, "report.txt")), Is.EqualTo("meshnet file"));
        await program.Client.StopAsync();
    }

    [Test]
    public async Task A_dispatcher_stopped_past_its_timeout_fails_queued_work_instead_of_running_it_beside_the_stuck_item()
    {
        var dispatcher = new AsyncDispatcher("test", true);
        var release = new TaskCompletionSource();
        var stuckStarted = new TaskCompletionSource();
        var stuck = dispatcher.InvokeAsync(async () => { stuckStarted.SetResult(); await release.Task; return 1; });
        var queuedRan = false;
        var queued = dispatcher.InvokeAsync(() => queuedRan = true);
        await stuckStarted.Task;

        dispatcher.Stop(TimeSpan.FromMilliseconds(50));

        Assert.That(await Task.WhenAny(queued, Task.Delay(5000)), Is.SameAs(queued));
        Assert.That(queued.IsFaulted, Is.True);
        Assert.That(queuedRan, Is.False);
        release.SetResult();
        Assert.That(await stuck, Is.EqualTo(1));
    }

    [Test]
    public async Task A_second_engine_on_a_taken_address_reports_it_in_use()
    {
        var peer = new Peer();
        using var engine = new StandInDalroFen(peer, null!, peer);
        engine.Start("127.0.0.13", new Config(5, 1000, "", false, _dir, 0, 0, 3, 1000));

        var program = await StartProgram("127.0.0.13");

        Assert.That(program.Started, Is.EqualTo(DalrofenResult.ResAddrInUse));
        await program.Client.StopAsync();
    }
}
