/*
 * Holds two extension lists, PE and non-PE, each starting as an empty array rather than null.
 */
using System;
using BrareVan.ThreatProtection.Contracts.FileMonitor;
using ThreatProtectionService.Infrastructure;
using ThreatProtectionService.Infrastructure.FileScanner;

namespace ThreatProtection.Wrapper.Contracts.FileScanner;

public class HashProtectionCloud
{
    public string[] Pe_extensions { get; set; } = Array.Empty<string>();

    public string[] Non_Pe_extensions { get; set; } = Array.Empty<string>();
}
