namespace BrareVan.LorbeRel.Network.Contracts.AppCapabilities;

public enum WiFiAdapterAccessStatus
{
    /// <summary>
    /// Default for an access result that was never set.
    /// </summary>
    Unspecified = 0,

    /// <summary>
    /// Specified WLAN interface is allowed to access WLAN API
    /// When allowed, any WLAN API is available to use.
    /// </summary>
    Allowed = 1,

    /// <summary>
    /// Specified WLAN interface is not allowed to access WLAN API due to user not having authorized this access
    /// When denied by user, WLAN API access is prohibited till the end of the session. User can revoke this prohibition.
    /// </summary>
    DeniedByUser = 2,

    /// <summary>
    /// Specified WLAN interface is not allowed to access WLAN API due to service or driver limitations
    /// When denied by system, WLAN API access is prohibited till reboot.
    /// </summary>
    DeniedBySystem = 3
}
