/*
 * Contract for asynchronously answering a TQuery with a TResult.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;

/// <summary>
/// Only TQuery is contravariant; TResult must match exactly.
/// </summary>
public interface IQueryHandler<in TQuery, TResult>
{
    Task<TResult> Query(TQuery query);
}
