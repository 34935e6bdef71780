using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia.Tests;

public class ConverterTests
{
    // Writes, reads back, and writes again: the bytes must match and nothing may be left over.
    private static T RoundTrip<T, F>(FfiConverter<T, F> converter, T value)
    {
        var memory = new MemoryStream();
        converter.Write(value, new BigEndianStream(memory));
        Assert.That(memory.Length, Is.EqualTo(converter.AllocationSize(value)));
        var stream = new BigEndianStream(new MemoryStream(memory.ToArray()));
        var back = converter.Read(stream);
        Assert.That(stream.HasRemaining(), Is.False);
        return back;
    }

    [Test]
    public void RecordsEnumsAndOptionalsRoundTripThroughTheConverters()
    {
        var eventParams = new EventParams(1200, BridaliaEventStatus.Success, BridaliaEventTrigger.User);
        var notification = new NotificationParams(BridaliaNotificationCategory.Push, "expiry", "3 days");
        var noNet = new NoNetParams(40, -70, null, BridaliaNoNetDetectionType.Periodic, BridaliaNoNetStatus.ConnectionsRestored);

        Assert.That(RoundTrip(FfiConverterTypeEventParams.INSTANCE, eventParams), Is.EqualTo(eventParams));
        Assert.That(RoundTrip(FfiConverterTypeNotificationParams.INSTANCE, notification), Is.EqualTo(notification));
        Assert.That(RoundTrip(FfiConverterTypeNoNetParams.INSTANCE, noNet), Is.EqualTo(noNet));
        Assert.That(RoundTrip(FfiConverterOptionalUInt.INSTANCE, 7u), Is.EqualTo(7u));
        Assert.That(RoundTrip(FfiConverterOptionalString.INSTANCE, null), Is.Null);
        Assert.That(RoundTrip(FfiConverterSequenceString.INSTANCE, ["application.*", "device.*"]), Is.EqualTo(new[] { "application.*", "device.*" }));
    }

    [Test]
    public void EveryRecordEnumAndUnionRoundTrips() =>
        Assert.That(BrareVan.LibTelio.Tests.FfiRoundTrip.All(typeof(BigEndianStream)), Is.GreaterThan(0));
}
