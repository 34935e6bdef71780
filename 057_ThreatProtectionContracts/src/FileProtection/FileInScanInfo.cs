/*
 * Describes a file under scan: required path, optional origin, scan time, and a cancellation
 * source that JSON serialization skips.
 */
using System.Text.Json.Serialization;

namespace ThreatProtection.Contracts.FileProtection;
public class FileInScanInfo
{
    public Guid Id { get; set; }
    public required string FilePath { get; init; }
    public string? FileOrigin { get; init; }
    public DateTime ScanDate { get; set; }
    [JsonIgnore]
    public CancellationTokenSource CancellationTokenSource { get; set; }
}
