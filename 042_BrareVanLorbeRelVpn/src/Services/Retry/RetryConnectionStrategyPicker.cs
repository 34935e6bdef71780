/*
 * Chooses the retry strategy for a connect attempt from three inputs: the stored connection
 * protocol, whether the attempt counts as auto-connect, and the server group of the connect
 * parameters. A special CalroRio server group leads to the transport-rotation strategies. Every
 * other case goes through a switch on the auto-connect flag and on whether the protocol is Auto.
 * Only the case with auto-connect off and the Auto protocol reads the A/B test settings, and it
 * reads them from the options monitor on each call.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.AbTesting.Models;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UiStates;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

internal class RetryConnectionStrategyPicker : IRetryConnectionStrategyPicker
{
    private readonly IConnectionConfigFacade _connectionFlowConfigStore;
    private readonly IAutoConnectResolver _autoConnectResolver;
    private readonly IOptionsMonitor<AbTestsFeatureConfig> _abTestsConfig;

    public RetryConnectionStrategyPicker(IConnectionConfigFacade connectionFlowConfigStore,
        IAutoConnectResolver autoConnectResolver,
        IOptionsMonitor<AbTestsFeatureConfig> abTestsConfig)
    {
        _connectionFlowConfigStore = connectionFlowConfigStore;
        _autoConnectResolver = autoConnectResolver;
        _abTestsConfig = abTestsConfig;
    }

    public async Task<ConnectionRetryStrategy> GetRetryStrategy(UiConnectParameters connectParameters)
    {
        var connectionProtocol = await _connectionFlowConfigStore.GetConnectionProtocol().ConfigureAwait(false);
        // Both values are fetched before the branch, so the auto-connect check, which may ask the
        // network resolver, runs even when the transport-rotation path is taken.
        var isAutoConnectFlow = await IsAutoConnectFlow(connectParameters).ConfigureAwait(false);
        if (IsObfuscatedCalroRioFlow(connectParameters, connectionProtocol))
        {
            return isAutoConnectFlow
                ? ConnectionRetryStrategy.WithTransportRotationInAutoConnect
                : ConnectionRetryStrategy.WithTransportRotation;
        }
        return GetRetryStrategy(isAutoConnectFlow, connectionProtocol == ConnectionProtocol.Auto);
    }

    /// <summary>
    /// Null parameters give a null group, which never equals the target group, so this returns
    /// false.
    /// </summary>
    private static bool IsObfuscatedCalroRioFlow(UiConnectParameters? connectParameters, ConnectionProtocol connectionProtocol)
        => connectParameters?.GetConnectionServerGroup(connectionProtocol) == ServerGroup.CalroRioObfuscated;

    /// <summary>
    /// When analytics data is present, it decides the result, and only an AutoReconnect origin
    /// counts. Without it, for example on null parameters, the resolver's answer for the current
    /// network is used.
    /// </summary>
    private async Task<bool> IsAutoConnectFlow(UiConnectParameters connectParameters)
        => connectParameters?.AnalyticsData is { } analyticsData
            ? analyticsData.Origin == ConnectOrigin.AutoReconnect
            : await _autoConnectResolver.IsNetworkAutoConnectable().ConfigureAwait(false);

    /// <summary>
    /// Example: auto-connect on with the Auto protocol gives WithProtocolRotationAndAutoServer.
    /// Auto-connect off with a fixed protocol gives Default.
    /// </summary>
    private ConnectionRetryStrategy GetRetryStrategy(bool isAutoConnectEnabled, bool isOnAutoProtocol)
        => (isAutoConnectEnabled, isOnAutoProtocol) switch
        {
            (true, true) => ConnectionRetryStrategy.WithProtocolRotationAndAutoServer,
            (true, false) => ConnectionRetryStrategy.AutoConnect,
            (false, true) => GetWithProtocolRotationStrategy(),
            (false, false) => ConnectionRetryStrategy.Default,
        };

    private ConnectionRetryStrategy GetWithProtocolRotationStrategy()
    {
        // If the server rotation test is off, or the test group is neither A nor B, the plain
        // WithProtocolRotation strategy is returned.
        if (!_abTestsConfig.CurrentValue.IsServerRotationTestEnabled)
        {
            return ConnectionRetryStrategy.WithProtocolRotation;
        }
        return _abTestsConfig.CurrentValue.GetServerRotationTestGroup() switch
        {
            AbTesting.AbGroup.A => ConnectionRetryStrategy.WithContinuousProtocolRotationGroupA,
            AbTesting.AbGroup.B => ConnectionRetryStrategy.WithContinuousProtocolRotationGroupB,
            _ => ConnectionRetryStrategy.WithProtocolRotation,
        };
    }
}
