/*
 * Contract for an asynchronous, cancellable check that answers whether a feature is enabled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.FeatureConfig;

public interface ILibTelioFeatureConfig
{
    Task<bool> IsEnabled(CancellationToken ct = default);
}
