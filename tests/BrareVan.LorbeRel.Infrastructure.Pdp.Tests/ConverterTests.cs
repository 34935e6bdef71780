using uniffi.vinis;

namespace BrareVan.LorbeRel.Infrastructure.Pdp.Tests;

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
    public void PinRecordsRoundTripThroughTheConverters()
    {
        var pins = RoundTrip(FfiConverterTypePins.INSTANCE, new Pins(
            new Dictionary<string, Pin> { ["api.example"] = new Pin([[1, 2, 3], []], 1_700_000_000UL, uniffi.vinis.PinSource.SqliteCache) },
            [new VinisFailureInfo.ClientFailureHttp(503, "pdp"), new VinisFailureInfo.Other("offline", "")]));
        var response = RoundTrip(FfiConverterTypeCacheEntry.INSTANCE, new CacheEntry(
            [new PdpResponse("hash", "2030-01-01", "sig", "ed25519", [new PdpPin(["api.example"], ["ab"])], null)], ["x.example"], true));

        Assert.That(pins.domains["api.example"].source, Is.EqualTo(uniffi.vinis.PinSource.SqliteCache));
        Assert.That(pins.warnings[0], Is.EqualTo(new VinisFailureInfo.ClientFailureHttp(503, "pdp")));
        Assert.That(response.responses[0].source, Is.Null);
        Assert.That(RoundTrip(FfiConverterTypeMelranexAgent.INSTANCE, new MelranexAgent("app", "windows", "1.0", "10", "", "", "ua")),
            Is.EqualTo(new MelranexAgent("app", "windows", "1.0", "10", "", "", "ua")));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
