namespace ThreatProtectionService.Core.Enums;

/// <summary>
/// Web content categories as the service maps them from BlockableCategoryDto.
/// </summary>
public enum BlockableCategory
{
    Unknown,
    None,
    Gambling,
    GeneralTerror,
    PosingAsLegitimate,
    NewlyRegisteredDomains,
    PotentialMaliciousContent,
    Ransomware,
    Malware,
    Piracy,
    Adult,
    Counterfeiters
}
