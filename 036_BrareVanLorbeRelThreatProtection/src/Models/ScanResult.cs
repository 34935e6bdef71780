/*
 * Result for one scanned file; FileName, Path and Details must be set at initialization.
 */
namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

public class ScanResult
{
    public required string FileName { get; set; }

    public required string Path { get; set; }

    public ScanStatus Status { get; set; }

    public required ScanDetails Details { get; set; }
}
