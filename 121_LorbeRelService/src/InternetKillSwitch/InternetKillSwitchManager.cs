/*
 * Sends kill switch requests to one of two implementations, persistent or driver-based, chosen
 * from a feature flag read at the time of each call. Under a lock it remembers the last whitelist,
 * the incoming-connection flag and the mode used. When the flag flips at runtime, the options
 * change callback can then move an active kill switch from one implementation to the other.
 * EnableInternet turns both implementations off and clears that memory, so flag changes are
 * ignored until DisableInternet runs again.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Shared;
using System;
using System.Net.NetworkInformation;

namespace LorbeRel.Service.InternetKillSwitch;

/// <summary>
/// Used to manage KillSwitch actions
/// </summary>
public class InternetKillSwitchManager : IInternetKillSwitchManager, IDisposable
{
    private readonly IDriverBasedKillSwitchManager _driverBasedKillSwitchManager;
    private readonly IPersistentKillSwitchManager _persistentKillSwitchManager;
    private readonly ILogger<InternetKillSwitchManager> _logger;
    private readonly IOptionsMonitor<KillSwitchFeatureConfig> _killSwitchFeatureConfig;
    /// <summary>
    /// Subscription returned by OnChange. Dispose releases it, which stops KillSwitchConfigChanged
    /// from being called.
    /// </summary>
    private readonly IDisposable _optionsChangeHandler;
    /// <summary>
    /// Guards the five fields below. Store and Clear write them together, and GetSettings reads
    /// them together, so the change callback sees one consistent snapshot.
    /// </summary>
    private readonly object _syncRoot = new();

    /// <summary>
    /// Set by StoreSettings and cleared by ClearSettings. It is true only between a DisableInternet
    /// call and the next EnableInternet call.
    /// </summary>
    private bool _processingKillSwitchChanges;
    private string[] _whitelistedApps;
    private NetworkInterface[] _whitelistedInterfaces;
    private bool _disallowIncomingConnection;
    /// <summary>
    /// The mode last applied, or the config value at construction or clear. It is compared with
    /// each new config to detect a flip.
    /// </summary>
    private bool _isPersistentKillSwitchAvailable;

    public InternetKillSwitchManager(
        IDriverBasedKillSwitchManager driverBasedKillSwitchManager,
        IPersistentKillSwitchManager persistentKillSwitchManager,
        IOptionsMonitor<KillSwitchFeatureConfig> killSwitchFeatureConfig,
        ILogger<InternetKillSwitchManager> logger)
    {
        _persistentKillSwitchManager = persistentKillSwitchManager;
        _logger = logger;
        _driverBasedKillSwitchManager = driverBasedKillSwitchManager;
        _killSwitchFeatureConfig = killSwitchFeatureConfig;
        // OnChange callbacks run on the options provider's notification thread, not the caller's,
        // hence the lock around shared state.
        _optionsChangeHandler = killSwitchFeatureConfig.OnChange(KillSwitchConfigChanged);
        // Gives the first change callback a baseline to compare against.
        _isPersistentKillSwitchAvailable = _killSwitchFeatureConfig.CurrentValue
            .IsPersistentKillSwitchAvailable;
    }

    public void DisableInternet(string[] appsToWhitelist,
                                NetworkInterface[] interfacesToWhitelist,
                                bool forceUpdateKillSwitch,
                                bool disableAllowIncomingConnection,
                                InternetKillSwitchOperationSource source)
    {
        // The driver path takes adapter descriptions, while the persistent path takes the
        // NetworkInterface objects. The descriptions are built either way.
        var interfacesDescription = interfacesToWhitelist
            .SelectToArray(itf => itf.Description);
        // The flag is read once, so the same value picks the branch and is stored.
        var isPersistentKillSwitchAvailable = _killSwitchFeatureConfig.CurrentValue
            .IsPersistentKillSwitchAvailable;
        _logger.LogDebug("Disabling internet via KillSwitch, source: {source}. Use Persistent KillSwitch: {isPersistentKillSwitchAvailable}",
                         source,
                         isPersistentKillSwitchAvailable);

        if (isPersistentKillSwitchAvailable)
        {
            _persistentKillSwitchManager.Enable(
                appsToWhitelist,
                interfacesToWhitelist,
                disableAllowIncomingConnection);
        }
        else
        {
            // forceUpdateKillSwitch reaches only the driver path, because the persistent Enable
            // takes no such flag.
            _driverBasedKillSwitchManager.Enable(
                appsToWhitelist,
                interfacesDescription,
                forceUpdateKillSwitch,
                disableAllowIncomingConnection);
        }

        // Saving the inputs lets a later flag flip reapply the same whitelist without a new
        // request.
        StoreSettings(appsToWhitelist, interfacesToWhitelist, disableAllowIncomingConnection, isPersistentKillSwitchAvailable);
    }

    public void EnableInternet(InternetKillSwitchOperationSource source)
    {
        _logger.LogDebug("Enabling internet via KillSwitch, source: {source}.", source);

        // Both implementations are disabled whichever mode was last used.
        _driverBasedKillSwitchManager.Disable();
        _persistentKillSwitchManager.Disable();

        // Resets _processingKillSwitchChanges, so flag flips after this only log and return.
        ClearSettings();
    }

    private void KillSwitchConfigChanged(KillSwitchFeatureConfig newConfig)
    {
        // Snapshot taken under the lock. The rest of the method works on these copies.
        GetSettings(out bool processChanges, out var whitelistedApps, out var whitelistedInterfaces,
            out bool disableAllowIncomingConnection, out bool isPersistentKillSwitchAvailable);

        // Only a change in IsPersistentKillSwitchAvailable matters. Other config edits end here.
        if (isPersistentKillSwitchAvailable == newConfig.IsPersistentKillSwitchAvailable)
        {
            return;
        }

        _logger.LogInformation("KillSwitch FC changes detected: {oldValue} -> {newValue}. Is KillSwitch changes processing enabled: {isProcessingEnabled}.",
            isPersistentKillSwitchAvailable, newConfig.IsPersistentKillSwitchAvailable, processChanges);

        if (!processChanges)
        {
            // KillSwitch changes will be loaded later when the service is ready
            return;
        }

        // Both arrays are set together by StoreSettings, so a null here means no whitelist was
        // ever stored.
        if (whitelistedApps == null
            || whitelistedInterfaces == null)
        {
            _logger.LogWarning("No whitelisted apps or interfaces stored, KillSwitch is likely not enabled properly.");
            return;
        }

        // Switching from persistent to driver-based: the driver switch is force-enabled before the
        // persistent one is disabled, so the two overlap instead of leaving a gap. For example,
        // stored true and new false enables the driver, disables persistent, then stores false.
        if (isPersistentKillSwitchAvailable && !newConfig.IsPersistentKillSwitchAvailable)
        {
            var interfacesDescription = whitelistedInterfaces
                .SelectToArray(itf => itf.Description);
            _driverBasedKillSwitchManager.Enable(
                whitelistedApps,
                interfacesDescription,
                true,
                disableAllowIncomingConnection);
            _persistentKillSwitchManager.Disable();
        }

        // Switching from driver-based to persistent uses the same order: the new one is enabled
        // first, then the old one is disabled.
        if (!isPersistentKillSwitchAvailable && newConfig.IsPersistentKillSwitchAvailable)
        {
            _persistentKillSwitchManager.Enable(
                whitelistedApps,
                whitelistedInterfaces,
                disableAllowIncomingConnection);
            _driverBasedKillSwitchManager.Disable();
        }

        // Records the new mode, so a repeat callback with the same value returns at the comparison
        // above.
        StoreSettings(whitelistedApps, whitelistedInterfaces, disableAllowIncomingConnection, newConfig.IsPersistentKillSwitchAvailable);
    }

    private void GetSettings(
        out bool processKillSwitchChanges,
        out string[] whitelistedApps,
        out NetworkInterface[] whitelistedInterfaces,
        out bool disableAllowIncomingConnection,
        out bool isPersistentKillSwitchAvailable)
    {
        lock (_syncRoot)
        {
            processKillSwitchChanges = _processingKillSwitchChanges;
            whitelistedApps = _whitelistedApps;
            whitelistedInterfaces = _whitelistedInterfaces;
            disableAllowIncomingConnection = _disallowIncomingConnection;
            isPersistentKillSwitchAvailable = _isPersistentKillSwitchAvailable;
        }
    }

    private void StoreSettings(
        string[] whitelistedApps,
        NetworkInterface[] whitelistedInterfaces,
        bool disableAllowIncomingConnection,
        bool isPersistentKillSwitchAvailable)
    {
        lock (_syncRoot)
        {
            _processingKillSwitchChanges = true;
            _whitelistedApps = whitelistedApps;
            _whitelistedInterfaces = whitelistedInterfaces;
            _disallowIncomingConnection = disableAllowIncomingConnection;
            _isPersistentKillSwitchAvailable = isPersistentKillSwitchAvailable;
        }
    }

    private void ClearSettings()
    {
        lock (_syncRoot)
        {
            _processingKillSwitchChanges = false;
            _whitelistedApps = null;
            _whitelistedInterfaces = null;
            _disallowIncomingConnection = false;
            // The baseline is reset to the current config. A later flip is then logged against the
            // value in effect when the kill switch was turned off.
            _isPersistentKillSwitchAvailable = _killSwitchFeatureConfig.CurrentValue.IsPersistentKillSwitchAvailable;
        }
    }

    public void Dispose()
    {
        _optionsChangeHandler?.Dispose();
    }
}
