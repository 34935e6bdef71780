using moose.debuggerapp;

namespace BrareVan.FendaTo.AlriTra.Tests;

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
    public void DebuggerEnumsAndOptionalsRoundTripThroughTheConverters()
    {
        Assert.That(RoundTrip(FfiConverterTypeInitResult.INSTANCE, InitResult.ErrSqLite), Is.EqualTo(InitResult.ErrSqLite));
        Assert.That(RoundTrip(FfiConverterTypeTrackerError.INSTANCE, TrackerError.Send), Is.EqualTo(TrackerError.Send));
        Assert.That(RoundTrip(FfiConverterOptionalString.INSTANCE, null), Is.Null);
        Assert.That(RoundTrip(FfiConverterSequenceString.INSTANCE, ["ctx.a", "ctx.b"]), Is.EqualTo(new[] { "ctx.a", "ctx.b" }));
        Assert.That(() => FfiConverterTypeInitResult.INSTANCE.Read(new BigEndianStream(new MemoryStream([0, 0, 0, 9]))), Throws.InstanceOf<InternalException>());
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
