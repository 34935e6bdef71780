namespace LorbeRel.Core.Interfaces.FeatureConfig;

public interface IConnectionFeatureConfig
{
    Task<bool> IsTcpCompatibleWithThreatProtection(CancellationToken ct = default);
}
