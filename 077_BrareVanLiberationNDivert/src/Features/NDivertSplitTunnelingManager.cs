/*
 * Configures the driver's split tunneling from a SplitTunnelingSettings value. Enable maps the
 * mode to the wrapper's boolean and converts the app list and whitelisted apps to
 * path-and-arguments records. It then runs one transaction that disables any active split before
 * enabling it with the local and VPN address configurations. Disable and IsEnabled each run one
 * wrapper call through the action builder.
 */
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Liberation.OS.Processing;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Models;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Liberation.Shared;
using System.Net.NetworkInformation;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Utils.Drivers;

namespace BrareVan.Liberation.NDivert.Features;
internal class NDivertSplitTunnelingManager(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder, ILogger<NDivertSplitTunnelingManager> logger)
    : INDivertSplitTunnelingManager
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;
    private readonly ILogger<NDivertSplitTunnelingManager> _logger = logger;

    /// <summary>
    /// Any mode other than the two listed throws ArgumentOutOfRangeException before the driver is
    /// touched.
    /// </summary>
    public void Enable(SplitTunnelingSettings settings)
    {
        // Apps listed are split off the tunnel in VpnDisabledForApps mode; in VpnEnabledForApps all
        // other apps are.
        bool splitForApps = settings.SplitTunnelingMode switch
        {
            SplitTunnelingMode.VpnDisabledForApps => true,
            SplitTunnelingMode.VpnEnabledForApps => false,
            _ => throw new ArgumentOutOfRangeException(nameof(settings), settings.SplitTunnelingMode, "Not a split tunneling mode"),
        };
        // ToArray fixes the converted lists before the transaction runs. For example,
        // VpnEnabledForApps with two entries in AppList gives splitForApps false and logs a count
        // of 2.
        var apps = settings.AppList.Select(ToPathArgs).ToArray();
        var whitelistedApps = settings.WhitelistedApps.Select(ToPathArgs).ToArray();
        _logger.LogInformation("Enabling split tunneling {mode} for {count} apps", settings.SplitTunnelingMode, apps.Length);

        _actionBuilder.CreateTransaction()
            .AddWhen(_nDivertWrapper.IsSplitEnabled, _nDivertWrapper.SplitDisable)
            .AddWithLogging(h => _nDivertWrapper.SplitEnable(
                h,
                settings.LocalIpAddressConfiguration,
                settings.VpnIpAddressConfiguration,
                splitForApps,
                apps,
                whitelistedApps))
            .Execute();
    }

    public void Disable() =>
        _actionBuilder.CreateTransaction().AddWithLogging(_nDivertWrapper.SplitDisable).Execute();

    public bool IsEnabled() => _actionBuilder.CreateAction().Execute<bool>(_nDivertWrapper.IsSplitEnabled);

    /// <summary>
    /// Keeps only the path and startup arguments of each app.
    /// </summary>
    private static NDivertPathCommandArgs ToPathArgs(AppInfo app) => new(app.Path, app.StartupArgs);
}
