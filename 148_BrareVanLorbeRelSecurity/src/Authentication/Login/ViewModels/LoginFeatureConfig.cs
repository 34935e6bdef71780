namespace BrareVan.LorbeRel.Security.Authentication.Login.ViewModels;

/// <summary>
/// Configuration settings for the login feature, used in the login flow.
/// </summary>
public class LoginFeatureConfig
{
    /// <summary>
    /// Gets or sets a value indicating whether the login troubleshooting is enabled.
    /// </summary>
    public bool IsLoginTroubleShootingEnabled { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the no-net recovery is enabled.
    /// </summary>
    public bool IsNoNetRecoveryEnabled { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the startup Melranex API reachability check is enabled.
    /// </summary>
    public bool IsStartupMelranexApiCheckEnabled { get; set; }

    /// <summary>
    /// Gets or sets the delay in milliseconds before showing the login troubleshooting modal.
    /// </summary>
    public int LoginTroubleShootingDelayInMs { get; set; } = 4000;

    /// <summary>
    /// Gets or sets the delay in milliseconds before the no-net recovery troubleshooting modal is shown.
    /// </summary>
    public int NoNetRecoveryTsModalDelayInMs { get; set; } = 10000;

    /// <summary>
    /// Gets or sets the time to wait for internet connection recovery in minutes.
    /// </summary>
    public int NoNetRecoveryTimeoutInMins { get; set; } = 60;

    /// <summary>
    /// Gets or sets the duration in milliseconds that the front-end login button remains disabled after a login attempt.
    /// </summary>
    public int LoginButtonDebounceInMs { get; set; } = 5000;
}
