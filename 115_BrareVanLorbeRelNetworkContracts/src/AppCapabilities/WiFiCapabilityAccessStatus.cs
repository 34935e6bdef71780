namespace BrareVan.LorbeRel.Network.Contracts.AppCapabilities;

/// <summary>
/// Describes a WiFi capability access status.
/// </summary>
public enum WiFiCapabilityAccessStatus
{
    /// <summary>
    /// Capability access was denied for some other reason.
    /// </summary>
    DeniedBySystem = 0,

    /// <summary>
    /// Capability is not declared in the app manifest
    /// </summary>
    NotDeclaredByApp = 1,

    /// <summary>
    /// Capability access was denied for current user
    /// </summary>
    DeniedByUser = 2,

    /// <summary>
    /// Capability access was not requested yet by default. App needs to call <see cref="IWiFiCapabilityFacade.RequestAccessAsync"/> to request access.
    /// </summary>
    UserPromptRequired = 3,

    /// <summary>
    /// Capability can be used
    /// </summary>
    Allowed = 4,

    Unspecified = 5
}
