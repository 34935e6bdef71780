/*
 * Pairs a category name with URL entries; GetReferrerInfo returns these.
 */
namespace ThreatProtection.Contracts.Ipc.Models;

public struct ReferrerInfoDto
{
    public string Category { get; set; }
    public UrlInfoDto[] Urls { get; set; }
}
