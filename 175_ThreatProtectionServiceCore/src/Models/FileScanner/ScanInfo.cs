/*
 * Pairs a required, fixed file path with a settable Guid scan id.
 */
using System;

namespace ThreatProtectionService.Core.Models.FileScanner;

public class ScanInfo
{
    public required string FilePath { get; init; }
    public Guid AppScanId { get; set; }
}
