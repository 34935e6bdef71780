using moose.worker;

namespace BrareVan.FendaTo.Worker.Tests;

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
    public void SendErrorsAndHeadersRoundTripThroughTheConverters()
    {
        var error = RoundTrip(FfiConverterOptionalTypeSendError.INSTANCE, new SendError(SendErrorCause.TIMEOUT, -1, "timed out"));
        var headers = RoundTrip(FfiConverterDictionaryStringString.INSTANCE, new Dictionary<string, string> { ["Content-Type"] = "application/json", ["X-Id"] = "7" });

        Assert.That(error, Is.EqualTo(new SendError(SendErrorCause.TIMEOUT, -1, "timed out")));
        Assert.That(RoundTrip(FfiConverterOptionalTypeSendError.INSTANCE, null), Is.Null);
        Assert.That(headers, Is.EqualTo(new Dictionary<string, string> { ["Content-Type"] = "application/json", ["X-Id"] = "7" }));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
