/*
 * Mutable value type for one detected URL and its category.
 */
using System;

namespace ThreatProtection.Contracts.Ipc.Models;

public struct DetectedUrlDto
{
    public int Id { get; set; }
    public BlockableCategory ThreatCategory { get; set; }
    /// <summary>
    /// Marked required, so every object initializer must set Url.
    /// </summary>
    public required string Url { get; set; }
    public bool IsAllowlisted { get; set; }
    public DateTimeOffset TimeStamp { get; set; }
    public int ReferrerId { get; set; }
}
