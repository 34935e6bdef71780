using System.Net;
using BrareVan.Drivers.NDivert.Wrapper;
using BrareVan.Liberation.NDivert.Actions;
using BrareVan.Liberation.NDivert.Features.Interfaces;
using Microsoft.Extensions.Logging;

namespace BrareVan.Liberation.NDivert.Features;

internal class NDivertKillSwitchManager(INDivertWrapper nDivertWrapper, IActionBuilder actionBuilder, ILogger<NDivertKillSwitchManager> logger)
    : INDivertKillSwitchManager
{
    private readonly INDivertWrapper _nDivertWrapper = nDivertWrapper;
    private readonly IActionBuilder _actionBuilder = actionBuilder;
    private readonly ILogger<NDivertKillSwitchManager> _logger = logger;

    public void Enable(
        string[] whitelistedAppsExecutables,
        string[] whitelistedInterfacesInfo,
        IPAddress[] whitelistedIps,
        bool allowIncomingConnections = false)
    {
        _logger.LogInformation("Enabling kill switch. Whitelisted interfaces: {interfaces}, {ips} IPs",
            string.Join(",", whitelistedInterfacesInfo), whitelistedIps.Length);
        // A kill switch already on is replaced inside the same transaction.
        _actionBuilder.CreateTransaction()
            .AddWhen(_nDivertWrapper.IsKillSwitchEnabled, _nDivertWrapper.KillSwitchDisable)
            .AddWithLogging(h => _nDivertWrapper.KillSwitchEnable(
                h,
                _nDivertWrapper.GetLocallyUniqueIds(whitelistedInterfacesInfo),
                whitelistedAppsExecutables,
                whitelistedIps.ToUintArray(),
                allowIncomingConnections))
            .Execute();
    }

    public void Disable() =>
        _actionBuilder.CreateTransaction().AddWithLogging(_nDivertWrapper.KillSwitchDisable).Execute();

    public bool IsEnabled() => _actionBuilder.CreateAction().Execute<bool>(_nDivertWrapper.IsKillSwitchEnabled);
}
