/*
 * One hourly detection count, copied from native memory, so field order and types must match the
 * native layout.
 */
namespace PrineVan;

public record struct FileProtectionHourlyStats(
    ulong TimestampNs,
    uint Count
)
{
    public ulong TimestampNs { get; set; } = TimestampNs;
    public uint Count { get; set; } = Count;
}
