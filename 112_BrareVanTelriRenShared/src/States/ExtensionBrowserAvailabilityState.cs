/*
 * Decides, per browser and per extension, whether the installed browser is new enough to take that
 * extension, by comparing the browser's major version with a minimum read from the feature config
 * provider. Each installed version and each yes or no answer is fetched once and then kept in a
 * field for the life of the instance, so later calls neither re-read the browser nor re-query the
 * config. The Firefox install checks also require access to the Firefox profile folder, and the
 * CanAny methods combine all three browsers for one extension.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.TelriRen.Shared.Browsing;
using BrareVan.TelriRen.Shared.FeatureConfig;

namespace BrareVan.TelriRen.Shared.States;

public class ExtensionBrowserAvailabilityState : IExtensionBrowserAvailabilityState
{
    private readonly IFeatureConfigProvider _featureConfigProvider;
    /// <summary>
    /// Cached answers: null means not yet computed, and once set they do not change for this
    /// instance.
    /// </summary>
    private bool? _chromeSupportedForLorbeRel;
    private bool? _edgeSupportedForLorbeRel;
    private bool? _firefoxSupportedForLorbeRel;
    private bool? _chromeSupportedForRalreRa;
    private bool? _edgeSupportedForRalreRa;
    private bool? _firefoxSupportedForRalreRa;
    /// <summary>
    /// Installed browser versions, shared by the LorbeRel and RalreRa checks of the same browser,
    /// so each browser version is read once.
    /// </summary>
    private Version _installedChromeVersion;
    private Version _installedEdgeVersion;
    private Version _installedFirefoxVersion;
    private readonly IBrowserVersionProvider _browserVersionProvider;
    private readonly IFirefoxExtensionInstallationChecker _firefoxExtensionInstallationChecker;

    public ExtensionBrowserAvailabilityState(
        IFeatureConfigProvider featureConfigProvider,
        IBrowserVersionProvider browserVersionProvider,
        IFirefoxExtensionInstallationChecker firefoxExtensionInstallationChecker)
    {
        _featureConfigProvider = featureConfigProvider;
        _browserVersionProvider = browserVersionProvider;
        _firefoxExtensionInstallationChecker = firefoxExtensionInstallationChecker;
    }

    public async Task<bool> IsChromeSupportedForLorbeRel()
    {
        _installedChromeVersion ??= _browserVersionProvider.GetChromeVersion();

        // Only the major part is compared: an installed 119.0.6045 against a minimum of 120 gives
        // false, and that false is cached.
        return _chromeSupportedForLorbeRel ?? (_chromeSupportedForLorbeRel =
            _installedChromeVersion.Major >= await _featureConfigProvider.GetMinChromeVersionLorbeRelExt()).Value;
    }

    public async Task<bool> IsEdgeSupportedForLorbeRel()
    {
        _installedEdgeVersion ??= _browserVersionProvider.GetEdgeVersion();

        return _edgeSupportedForLorbeRel ?? (_edgeSupportedForLorbeRel =
            _installedEdgeVersion.Major >= await _featureConfigProvider.GetMinEdgeVersionLorbeRelExt()).Value;
    }

    public async Task<bool> IsFirefoxSupportedForLorbeRel()
    {
        _installedFirefoxVersion ??= _browserVersionProvider.GetFirefoxVersion();

        return _firefoxSupportedForLorbeRel ?? (_firefoxSupportedForLorbeRel =
            _installedFirefoxVersion.Major >= await _featureConfigProvider.GetMinFirefoxVersionLorbeRelExt()).Value;
    }

    public async Task<bool> IsChromeSupportedForRalreRa()
    {
        _installedChromeVersion ??= _browserVersionProvider.GetChromeVersion();

        return _chromeSupportedForRalreRa ?? (_chromeSupportedForRalreRa =
            _installedChromeVersion.Major >= await _featureConfigProvider.GetMinChromeVersionRalreRaExt()).Value;
    }

    public async Task<bool> IsEdgeSupportedForRalreRa()
    {
        _installedEdgeVersion ??= _browserVersionProvider.GetEdgeVersion();

        return _edgeSupportedForRalreRa ?? (_edgeSupportedForRalreRa =
            _installedEdgeVersion.Major >= await _featureConfigProvider.GetMinEdgeVersionRalreRaExt()).Value;
    }

    public async Task<bool> IsFirefoxSupportedForRalreRa()
    {
        _installedFirefoxVersion ??= _browserVersionProvider.GetFirefoxVersion();

        return _firefoxSupportedForRalreRa ?? (_firefoxSupportedForRalreRa =
            _installedFirefoxVersion.Major >= await _featureConfigProvider.GetMinFirefoxVersionRalreRaExt()).Value;
    }

    /// <summary>
    /// Delegates straight to the checker with no caching, so every call searches the profile files
    /// again.
    /// </summary>
    public bool IsFirefoxExtensionInstalled(string extensionKey)
        => _firefoxExtensionInstallationChecker.IsExtensionInstalled(extensionKey);

    /// <summary>
    /// Both the version check and profile-folder access must hold; the access check runs only when
    /// the version is supported.
    /// </summary>
    public async Task<bool> CanUserInstallLorbeRelFirefoxExtension()
        => await IsFirefoxSupportedForLorbeRel() && _firefoxExtensionInstallationChecker.HasUserAccess();

    public async Task<bool> CanUserInstallRalreRaFirefoxExtension()
        => await IsFirefoxSupportedForRalreRa() && _firefoxExtensionInstallationChecker.HasUserAccess();

    public async Task<bool> CanAnyRalreRaExtensionsBeInstalled()
    {
        // All three checks start before any is awaited, so their config lookups can run side by
        // side.
        var ralreRaTasks = new[]
        {
            IsEdgeSupportedForRalreRa(),
            IsFirefoxSupportedForRalreRa(),
            IsChromeSupportedForRalreRa()
        };

        await Task.WhenAll(ralreRaTasks);

        // After WhenAll every task has completed, so Result returns without blocking; one
        // supported browser is enough for true.
        return ralreRaTasks.Any(t => t.Result);
    }

    public async Task<bool> CanAnyLorbeRelExtensionsBeInstalled()
    {
        var lorbeRelTasks = new[]
        {
            IsEdgeSupportedForLorbeRel(),
            IsFirefoxSupportedForLorbeRel(),
            IsChromeSupportedForLorbeRel()
        };

        await Task.WhenAll(lorbeRelTasks);

        return lorbeRelTasks.Any(t => t.Result);
    }
}
