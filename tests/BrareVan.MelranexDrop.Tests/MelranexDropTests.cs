using System.IO;
using Autofac;
using BrareVan.MelranexDrop;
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

        await WaitFor(() => peer.Events.OfType<EventKind.FileUploaded>().FirstOrDefault());
        Assert.That(incoming.Peer, Is.EqualTo("127.0.0.11"));
        Assert.That(await File.ReadAllTextAsync(Path.Combine(downloads, "report.txt")), Is.EqualTo("meshnet file"));
        await program.Client.StopAsync();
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

    [Test]
    public void Events_and_transfers_round_trip_through_the_byte_buffers()
    {
        var @event = new Event(1700000000000, new EventKind.RequestReceived("peer", "t1", [new ReceivedFile("f1", "a/b.txt", 12)]));
        var transfer = new TransferInfo("t1", 5, "peer", [new TransferState(6, new TransferStateKind.Failed(StatusCode.IoError))],
            new TransferKind.Incoming([new IncomingPath("f1", "b.txt", 12, 3, [new IncomingPathState(7, new IncomingPathStateKind.Completed("/tmp/b.txt"))])]));

        Assert.That(RoundTrip(FfiConverterTypeEvent.INSTANCE, @event) is { timestamp: 1700000000000, kind: EventKind.RequestReceived { files: [{ path: "a/b.txt", size: 12 }] } });
        Assert.That(RoundTrip(FfiConverterTypeTransferInfo.INSTANCE, transfer) is
        {
            states: [{ kind: TransferStateKind.Failed { status: StatusCode.IoError } }],
            kind: TransferKind.Incoming { paths: [{ bytesReceived: 3, states: [{ kind: IncomingPathStateKind.Completed { finalPath: "/tmp/b.txt" } }] }] }
        });
    }

    private static T RoundTrip<T>(FfiConverterRustBuffer<T> converter, T value)
    {
        var stream = new MemoryStream();
        converter.Write(value, new BigEndianStream(stream));
        Assert.That(stream.Length, Is.EqualTo(converter.AllocationSize(value)));
        stream.Position = 0;
        return converter.Read(new BigEndianStream(stream));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(uniffi.dalrofen.BigEndianStream)), Is.GreaterThan(0));
}
