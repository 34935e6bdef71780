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
/// Retry of a connection the user started: rotates servers up to the configured count and protocols in the base order.
/// </summary>
internal class ContinuousWithProtocolRotationRetryStrategy : BaseRetryProtocolStrategy
{
    private readonly IOptionsMonitor<ConnectionFeatureConfig> _connectionFeatureConfig;

    public ContinuousWithProtocolRotationRetryStrategy(
        ILastPickedServersRepository lastPickedServersRepository,
        IOptionsMonitor<ConnectionFeatureConfig> connectionFeatureConfig,
        ICalroRioTransportRotator calroRioTransportRotator,
        ILogger<ContinuousWithProtocolRotationRetryStrategy> logger)
        : base(lastPickedServersRepository, calroRioTransportRotator, logger)
    {
        _connectionFeatureConfig = connectionFeatureConfig;
    }

    protected override int MaxServerRotationCount => _connectionFeatureConfig.CurrentValue.RetryStrategyWithProtocolRotation;

    public override bool SupportsStrategy(ConnectionRetryStrategy strategy)
        => strategy == ConnectionRetryStrategy.ContinuousWithProtocolRotation;
}
