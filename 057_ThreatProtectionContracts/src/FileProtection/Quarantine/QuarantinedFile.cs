/*
 * Quarantine record pairing stored and original file names, both empty rather than null by
 * default, with state and timestamp.
 */
using ThreatProtection.Contracts.Ipc.Models;

namespace ThreatProtection.Contracts.FileProtection.Quarantine;
public class QuarantinedFile
{
    public string QuarantinedFileName { get; set; } = string.Empty;
    public string OriginalFileName { get; set; } = string.Empty;
    public QuarantinedFileState State { get; set; }
    public long Timestamp { get; set; }
}
