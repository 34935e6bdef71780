namespace ThreatProtectionService.Core.Models.WebProtection;

/// <summary>
/// The engine's user filter state of a referrer or URL (engine values 1-4).
/// </summary>
public enum ReferrerFilterState
{
    DOFL_DEFAULT = 1,
    DOFL_ALLOW = 2,
    DOFL_BLOCK = 3,
    DOFL_REVIEW = 4
}
