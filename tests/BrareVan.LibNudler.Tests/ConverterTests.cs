using uniffi.nudler;

namespace BrareVan.LibNudler.Tests;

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
    public void DomainListsRoundTripAndErrorBuffersLiftToTheirVariant()
    {
        Assert.That(RoundTrip(FfiConverterSequenceString.INSTANCE, ["a.example", "b.example", ""]), Is.EqualTo(new[] { "a.example", "b.example", "" }));

        var memory = new MemoryStream();
        var stream = new BigEndianStream(memory);
        stream.WriteInt(3);
        FfiConverterString.INSTANCE.Write("no answer", stream);
        var error = FfiConverterTypeNudlerException.INSTANCE.Read(new BigEndianStream(new MemoryStream(memory.ToArray())));

        Assert.That(error, Is.TypeOf<NudlerException.DnsRequestFailure>().With.Message.EqualTo("no answer"));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
