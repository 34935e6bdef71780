/*
 * Answers IsTcpCompatibleWithThreatProtection queries on a query target by asking the connection
 * feature config, registering the handler on construction and removing it on disposal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Connection.Contracts.Requests;
using LorbeRel.Core.Interfaces.FeatureConfig;

#nullable enable
namespace BrareVan.LorbeRel.Vpn.Services;

internal class ConnectionFeatureConfigValues : IDisposable
{
    private readonly IConnectionFeatureConfig _connectionFeatureConfig;
    private readonly IQueryTarget _queryTarget;

    public ConnectionFeatureConfigValues(IConnectionFeatureConfig connectionFeatureConfig, IQueryTarget queryTarget)
    {
        _connectionFeatureConfig = connectionFeatureConfig;
        _queryTarget = queryTarget;

        // The handler ignores its second argument, so queries reach the feature config from
        // construction until Dispose.
        _queryTarget.Add<IsTcpCompatibleWithThreatProtection, bool>((c, _) => IsTcpCompatibleWithThreatProtectionEnabled(c));
    }

    private Task<bool> IsTcpCompatibleWithThreatProtectionEnabled(IsTcpCompatibleWithThreatProtection c)
    {
        // CancellationToken.None means a running lookup cannot be cancelled from the query side.
        return _connectionFeatureConfig.IsTcpCompatibleWithThreatProtection(CancellationToken.None);
    }

    public void Dispose()
    {
        // Unregisters by the same request and response type pair used in Add.
        _queryTarget.Remove<IsTcpCompatibleWithThreatProtection, bool>();
    }
}
