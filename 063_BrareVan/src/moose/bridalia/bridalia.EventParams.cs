#pragma warning disable 105
using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using BrareVan.FendaTo.Core;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Text.Json.Nodes;
using BrareVan.Liberation.OS;
#pragma warning restore 105

namespace moose.bridalia;



/// <summary>
/// Field order here sets the constructor argument order that Read relies on, so reordering
/// parameters also changes which stream value lands in which field.
/// </summary>
public record EventParams(
    int eventDuration, 
    BridaliaEventStatus eventStatus, 
    BridaliaEventTrigger eventTrigger
);

/// <summary>
/// Serializes EventParams as an Int32 duration followed by the status and trigger, each encoded by
/// its own converter.
/// </summary>
class FfiConverterTypeEventParams : FfiConverterRustBuffer<EventParams> {
    /// <summary>
    /// Shared instance used by the other converters; it is a mutable public static field, so the
    /// code reaches it by name rather than creating new converters.
    /// </summary>
    public static FfiConverterTypeEventParams INSTANCE = new FfiConverterTypeEventParams();

    /// <summary>
    /// C# evaluates constructor arguments left to right, so the three reads consume the stream in
    /// the order Write produced them.
    /// </summary>
    public override EventParams Read(BigEndianStream stream) {
        return new EventParams(
            FfiConverterInt32.INSTANCE.Read(stream),
            FfiConverterTypeBridaliaEventStatus.INSTANCE.Read(stream),
            FfiConverterTypeBridaliaEventTrigger.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// Returns the byte count Write will emit, found by adding each field's converter size for the
    /// same three fields Write serializes.
    /// </summary>
    public override int AllocationSize(EventParams value) {
        return (
            FfiConverterInt32.INSTANCE.AllocationSize(value.eventDuration) +
            FfiConverterTypeBridaliaEventStatus.INSTANCE.AllocationSize(value.eventStatus) +
            FfiConverterTypeBridaliaEventTrigger.INSTANCE.AllocationSize(value.eventTrigger)
        );
    }

    /// <summary>
    /// Writes the fields in the same order Read consumes them; a mismatch would shift every later
    /// field.
    /// </summary>
    public override void Write(EventParams value, BigEndianStream stream) {
        FfiConverterInt32.INSTANCE.Write(value.eventDuration, stream);
        FfiConverterTypeBridaliaEventStatus.INSTANCE.Write(value.eventStatus, stream);
        FfiConverterTypeBridaliaEventTrigger.INSTANCE.Write(value.eventTrigger, stream);
    }
}


/// <summary>
/// Pairs CPU usage (float) and memory usage (int) for two components, in the field order the
/// converter follows.
/// </summary>
public record MemoryUsageParams(
    float threatprotectionCpuUsage, 
    int threatprotectionMemoryUsage, 
    float vpnCpuUsage, 
    int vpnMemoryUsage
);

/// <summary>
/// Stream layout is float, int, float, int, matching the record's field order.
/// </summary>
class FfiConverterTypeMemoryUsageParams : FfiConverterRustBuffer<MemoryUsageParams> {
    public static FfiConverterTypeMemoryUsageParams INSTANCE = new FfiConverterTypeMemoryUsageParams();

    /// <summary>
    /// The two float reads and two int reads alternate; swapping them would read float bytes as an
    /// int.
    /// </summary>
    public override MemoryUsageParams Read(BigEndianStream stream) {
        return new MemoryUsageParams(
            FfiConverterFloat.INSTANCE.Read(stream),
            FfiConverterInt32.INSTANCE.Read(stream),
            FfiConverterFloat.INSTANCE.Read(stream),
            FfiConverterInt32.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The sum covers all four fields in the same order and with the same converters that Write
    /// uses.
    /// </summary>
    public override int AllocationSize(MemoryUsageParams value) {
        return (
            FfiConverterFloat.INSTANCE.AllocationSize(value.threatprotectionCpuUsage) +
            FfiConverterInt32.INSTANCE.AllocationSize(value.threatprotectionMemoryUsage) +
            FfiConverterFloat.INSTANCE.AllocationSize(value.vpnCpuUsage) +
            FfiConverterInt32.INSTANCE.AllocationSize(value.vpnMemoryUsage)
        );
    }

    public override void Write(MemoryUsageParams value, BigEndianStream stream) {
        FfiConverterFloat.INSTANCE.Write(value.threatprotectionCpuUsage, stream);
        FfiConverterInt32.INSTANCE.Write(value.threatprotectionMemoryUsage, stream);
        FfiConverterFloat.INSTANCE.Write(value.vpnCpuUsage, stream);
        FfiConverterInt32.INSTANCE.Write(value.vpnMemoryUsage, stream);
    }
}


/// <summary>
/// The detection method and type are nullable, while the duration, signal strength and status are
/// always present.
/// </summary>
public record NoNetParams(
    int eventDuration, 
    int networkSignalStrength, 
    BridaliaNoNetDetectionMethod? noNetDetectionMethod, 
    BridaliaNoNetDetectionType? noNetDetectionType, 
    BridaliaNoNetStatus noNetStatus
);

/// <summary>
/// Uses the optional converters for the two nullable fields, so how a missing value is encoded is
/// left to those converters.
/// </summary>
class FfiConverterTypeNoNetParams : FfiConverterRustBuffer<NoNetParams> {
    public static FfiConverterTypeNoNetParams INSTANCE = new FfiConverterTypeNoNetParams();

    /// <summary>
    /// The two plain Int32 reads come first, then the two optional values, then the required
    /// status.
    /// </summary>
    public override NoNetParams Read(BigEndianStream stream) {
        return new NoNetParams(
            FfiConverterInt32.INSTANCE.Read(stream),
            FfiConverterInt32.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaNoNetDetectionMethod.INSTANCE.Read(stream),
            FfiConverterOptionalTypeBridaliaNoNetDetectionType.INSTANCE.Read(stream),
            FfiConverterTypeBridaliaNoNetStatus.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// The optional converters report the size for null or non-null values themselves, so this sum
    /// tracks what Write actually emits.
    /// </summary>
    public override int AllocationSize(NoNetParams value) {
        return (
            FfiConverterInt32.INSTANCE.AllocationSize(value.eventDuration) +
            FfiConverterInt32.INSTANCE.AllocationSize(value.networkSignalStrength) +
            FfiConverterOptionalTypeBridaliaNoNetDetectionMethod.INSTANCE.AllocationSize(value.noNetDetectionMethod) +
            FfiConverterOptionalTypeBridaliaNoNetDetectionType.INSTANCE.AllocationSize(value.noNetDetectionType) +
            FfiConverterTypeBridaliaNoNetStatus.INSTANCE.AllocationSize(value.noNetStatus)
        );
    }

    public override void Write(NoNetParams value, BigEndianStream stream) {
        FfiConverterInt32.INSTANCE.Write(value.eventDuration, stream);
        FfiConverterInt32.INSTANCE.Write(value.networkSignalStrength, stream);
        FfiConverterOptionalTypeBridaliaNoNetDetectionMethod.INSTANCE.Write(value.noNetDetectionMethod, stream);
        FfiConverterOptionalTypeBridaliaNoNetDetectionType.INSTANCE.Write(value.noNetDetectionType, stream);
        FfiConverterTypeBridaliaNoNetStatus.INSTANCE.Write(value.noNetStatus, stream);
    }
}


/// <summary>
/// A category plus a name and value string, all required.
/// </summary>
public record NotificationParams(
    BridaliaNotificationCategory itemCategory, 
    string itemName, 
    string itemValue
);

/// <summary>
/// Encodes the category first, then the two strings through the string converter.
/// </summary>
class FfiConverterTypeNotificationParams : FfiConverterRustBuffer<NotificationParams> {
    public static FfiConverterTypeNotificationParams INSTANCE = new FfiConverterTypeNotificationParams();

    /// <summary>
    /// itemName is read before itemValue; both use the same converter, so only their order tells
    /// them apart.
    /// </summary>
    public override NotificationParams Read(BigEndianStream stream) {
        return new NotificationParams(
            FfiConverterTypeBridaliaNotificationCategory.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream),
            FfiConverterString.INSTANCE.Read(stream)
        );
    }

    /// <summary>
    /// String sizes depend on content, so this total changes with each value and is not fixed per
    /// type.
    /// </summary>
    public override int AllocationSize(NotificationParams value) {
        return (
            FfiConverterTypeBridaliaNotificationCategory.INSTANCE.AllocationSize(value.itemCategory) +
            FfiConverterString.INSTANCE.AllocationSize(value.itemName) +
            FfiConverterString.INSTANCE.AllocationSize(value.itemValue)
        );
    }

    /// <summary>
    /// Name must be written before value to match Read, because the stream does not label the two
    /// strings.
    /// </summary>
    public override void Write(NotificationParams value, BigEndianStream stream) {
        FfiConverterTypeBridaliaNotificationCategory.INSTANCE.Write(value.itemCategory, stream);
        FfiConverterString.INSTANCE.Write(value.itemName, stream);
        FfiConverterString.INSTANCE.Write(value.itemValue, stream);
    }
}
