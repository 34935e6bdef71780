/*
 * Value type with one referrer's filter state, counters and detected URLs;
 * IWebProtectionIpc.GetReferrers returns an array of these.
 */
using System;
using System.Collections.Generic;

namespace ThreatProtection.Contracts.Ipc.Models;

public struct ReferrerDto
{
    public string ReferrerName { get; set; }
    public int ReferrerId { get; set; }
    public FilterStateDto FilterState { get; set; }
    public int BlockedCount { get; set; }
    public int AllowedCount { get; set; }
    public int StatsBlockCount { get; set; }
    public DateTimeOffset Timestamp { get; set; }
    public bool IsBlocked { get; set; }
    /// <summary>
    /// A struct copy shares this list reference, and a default instance leaves it null.
    /// </summary>
    public List<DetectedUrlDto> DetectedTrackers { get; set; }
}
