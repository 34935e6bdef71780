namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.LeapOnboarding;

/// <summary>
/// Placeholder to allow for future expansion, as currently no zone view or view model uses them.
/// </summary>
public readonly struct LeapOnboardingZoneProperties
{
    /// <summary>
    /// Default instance; every zone created by the factory gets this value.
    /// </summary>
    public static readonly LeapOnboardingZoneProperties Empty = new();
}
