/*
 * Enables and disables the driver's VPN adapter rebind. Enable uses an action-builder transaction
 * that first disables any active rebind, then enables it with the adapter address, permitted apps
 * and whitelisted remote addresses. Disable calls the wrapper's disable unconditionally, and
 * IsEnabled reads the state through a single action.
 */
using BrareVan.Drivers.NDivert.Models;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using BrareVan.Liberation.NDivert.Models;
using Microsoft.Extensions.Logging;
using BrareVan.Liberation.NDivert.DriverManagement;
using BrareVan.Drivers.NDivert.Exceptions;
using BrareVan.Utils.Drivers;

namespace BrareVan.Liberation.NDivert.Features;
internal class NDivertVpnAdapterRebindManager(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder, ILogger<NDivertVpnAdapterRebindManager> logger) : INDivertVpnAdapterRebindManager
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;
    private readonly ILogger<NDivertVpnAdapterRebindManager> _logger = logger;

    public void Enable(VpnAdapterRebindSettings settings)
    {
        // Converted eagerly with ToArray, so the lambda sees a fixed array;
        // WhitelistedRemoteAddresses is passed through unconverted.
        var permittedApps = settings.PermittedApps
            .Select(app => new NDivertPathCommandArgs(app.Path, app.StartupArgs))
            .ToArray();
        _logger.LogInformation("Rebinding to VPN adapter {address}", settings.VpnAdapterAddress);

        _actionBuilder.CreateTransaction()
            .AddWhen(_nDivertWrapper.IsVpnAdapterRebindEnabled, _nDivertWrapper.VpnAdapterRebindDisable)
            .AddWithLogging(h => _nDivertWrapper.VpnAdapterRebindEnable(
                h,
                settings.VpnAdapterAddress,
                permittedApps,
                settings.WhitelistedRemoteAddresses))
            .Execute();
    }

    public void Disable() =>
        _actionBuilder.CreateTransaction().AddWithLogging(_nDivertWrapper.VpnAdapterRebindDisable).Execute();

    public bool IsEnabled() => _actionBuilder.CreateAction().Execute<bool>(_nDivertWrapper.IsVpnAdapterRebindEnabled);
}
