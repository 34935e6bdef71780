/*
 * Contracts for a named feature-configuration store: synchronize with a source, read typed values
 * with a fallback, switch channel, snapshot all values, and schedule periodic refresh.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace FeatureConfig.Abstractions;

public interface IFeatureConfig
{
    Task<bool> Synchronize(CancellationToken ct);

    Task<T?> GetValue<T>(string feature, CancellationToken ct, T? defaultValue);
    void UpdateChannel(string channel);

    IReadOnlyDictionary<string, object> GetAll();

    void StartPeriodicRefresh(TimeSpan refreshInterval);
}

public interface IFeatureConfigFactory
{
    IFeatureConfig Create(string configName);
}
