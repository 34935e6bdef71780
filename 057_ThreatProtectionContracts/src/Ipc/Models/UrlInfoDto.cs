/*
 * One URL entry with its id, filter state and timestamp, held in ReferrerInfoDto.Urls.
 */
using System;

namespace ThreatProtection.Contracts.Ipc.Models;

public struct UrlInfoDto
{
    public int UrlId { get; set; }
    public string Url { get; set; }
    public FilterStateDto FilterState { get; set; }
    public DateTimeOffset Timestamp { get; set; }
}
