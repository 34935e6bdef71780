using uniffi.quench;

namespace BrareVan.CalroRio.Tests;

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
    public void TunnelRecordsEnumsAndErrorsRoundTripThroughTheConverters()
    {
        Assert.That(RoundTrip(FfiConverterOptionalTypeCredentials.INSTANCE, new Credentials("user", "pässword")), Is.EqualTo(new Credentials("user", "pässword")));
        Assert.That(RoundTrip(FfiConverterOptionalTypeCredentials.INSTANCE, null), Is.Null);
        Assert.That(RoundTrip(FfiConverterTypeVnicInfo.INSTANCE, new VnicInfo(ulong.MaxValue, 17)), Is.EqualTo(new VnicInfo(ulong.MaxValue, 17)));
        Assert.That(RoundTrip(FfiConverterTypeDisconnectReason.INSTANCE, DisconnectReason.TlsFailure), Is.EqualTo(DisconnectReason.TlsFailure));

        var memory = new MemoryStream();
        var stream = new BigEndianStream(memory);
        stream.WriteInt(3);
        FfiConverterString.INSTANCE.Write("bad uri", stream);
        var error = FfiConverterTypeConnectErr.INSTANCE.Read(new BigEndianStream(new MemoryStream(memory.ToArray())));
        Assert.That(error, Is.TypeOf<ConnectErr.InvalidServerUri>().With.Message.EqualTo("bad uri"));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
