using uniffi.telio;

namespace BrareVan.LibTelio.Tests;

public class ConverterTests
{
    private static byte[] Write<T, F>(FfiConverter<T, F> converter, T value)
    {
        var memory = new MemoryStream();
        converter.Write(value, new BigEndianStream(memory));
        Assert.That(memory.Length, Is.LessThanOrEqualTo(converter.AllocationSize(value)));
        return memory.ToArray();
    }

    // Writes, reads back, and writes again: the bytes must match and nothing may be left over.
    private static T RoundTrip<T, F>(FfiConverter<T, F> converter, T value)
    {
        var bytes = Write(converter, value);
        var stream = new BigEndianStream(new MemoryStream(bytes));
        var back = converter.Read(stream);
        Assert.That(stream.HasRemaining(), Is.False);
        Assert.That(Write(converter, back), Is.EqualTo(bytes));
        return back;
    }

    [Test]
    public void MeshnetConfigNodeEventsAndLogLevelsRoundTrip()
    {
        var config = RoundTrip(FfiConverterTypeConfig.INSTANCE,
            new Config(new PeerBase("id", "pk=", "host.example", ["100.64.0.1"], null), null, null, ["1.1.1.1"]));
        Assert.That(config.@this.hostname, Is.EqualTo("host.example"));
        Assert.That(config.dnsServers, Is.EqualTo(new[] { "1.1.1.1" }));
        Assert.That(config.peers, Is.Null);

        var node = new TelioNode("id", "pk=", "nick", NodeState.Connected, LinkState.Up, true, false, ["100.64.0.2"],
            ["0.0.0.0/0"], "10.0.0.1:51820", null, true, false, false, true, PathType.Direct, false, false, null);
        var @event = RoundTrip(FfiConverterTypeEvent.INSTANCE, new Event.Node(node));
        Assert.That(@event, Is.TypeOf<Event.Node>());
        var body = ((Event.Node)@event).body;
        Assert.That((body.state, body.linkState, body.path, body.hostname, body.endpoint),
            Is.EqualTo((NodeState.Connected, (LinkState?)LinkState.Up, PathType.Direct, (string?)null, "10.0.0.1:51820")));

        foreach (var level in Enum.GetValues<TelioLogLevel>())
            Assert.That(RoundTrip(FfiConverterTypeTelioLogLevel.INSTANCE, level), Is.EqualTo(level));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
