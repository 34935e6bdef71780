using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Vpn.Contracts.Enums;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using BrareVan.LorbeRel.Vpn.Services.CalroRio;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Service.Contracts.Models.Settings;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Services.Retry;

/// <summary>
/// Retry of a connection the user started: rotates servers up to the configured count, keeping the protocol.
/// </summary>
internal class ContinuousWithoutProtocolRotationRetryStrategy : BaseRetryProtocolStrategy
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public ContinuousWithoutProtocolRotationRetryStrategy(
        ILastPickedServersRepository lastPickedServersRepository,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<ContinuousWithoutProtocolRotationRetryStrategy> logger)
        : base(lastPickedServersRepository, calroRioTransportRotator, logger)
    {
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    protected override int MaxServerRotationCount => _connectionFeatureConfig.CurrentValue.RetryStrategyWithoutProtocolRotation;

    public override bool SupportsStrategy(ConnectionRetryStrategy strategy)
        => strategy == ConnectionRetryStrategy.ContinuousWithoutProtocolRotation;

    public override bool IsWithProtocolRotationStrategy() => false;

    public override Task<VpnProtocol?> GetRetryProtocol(VpnProtocol? previousAttemptProtocol, VpnProtocol[]? serverSupportedProtocols,
        VpnProtocol[] connectionSupportedProtocols) => Task.FromResult<VpnProtocol?>(null);
}
