using System.Collections.Generic;

namespace ThreatProtection.Contracts.FileProtection.Quarantine;

/// <summary>
/// Results that were Quarantined.
/// </summary>
public class QuarantinedFiles
{
    /// <summary>
    /// Result of Quarantined request.
    /// </summary>
    public Result Result { get; set; }

    /// <summary>
    /// Quarantined items.
    /// </summary>
    public List<QuarantinedFile> Data { get; set; } = [];
}
