/*
 * Holds a scan's state and counters and converts them to and from JSON, with the State enum
 * written by name.
 */
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace ThreatProtection.Contracts.FileProtection;

public sealed record SystemScanStatus
{
    /// <summary>
    /// Serialize and TryParse share these options so both use the same enum-as-string format.
    /// </summary>
    private static readonly JsonSerializerOptions _serializerOptions = new()
    {
        Converters = { new JsonStringEnumConverter() }
    };

    public SystemScanState State { get; init; }
    public bool FinishedOnItsOwn { get; init; }
    public ulong FilesScanned { get; init; }
    public ulong FilesSkipped { get; init; }

    public ulong MalwareFound { get; init; }
    public ulong Errors { get; init; }

    public string Serialize() => JsonSerializer.Serialize(this, _serializerOptions);
    public static bool TryParse(string value, [NotNullWhen(true)] out SystemScanStatus? status)
    {
        status = null;

        // Null, empty or whitespace input returns false before the deserializer is called.
        if (string.IsNullOrWhiteSpace(value))
            return false;

        try
        {
            status = JsonSerializer.Deserialize<SystemScanStatus>(value, _serializerOptions)!;
        }
        catch (JsonException)
        {
            return false;
        }

        // The JSON literal null deserializes without throwing, so that case returns false here.
        return status is not null;
    }
}
