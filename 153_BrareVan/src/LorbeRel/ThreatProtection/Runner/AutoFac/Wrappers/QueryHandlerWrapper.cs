/*
 * Forwards each query to one IQueryHandler<TQuery, TResult> resolved from the Autofac context per
 * call, returning its result.
 */
using System.Threading.Tasks;
using Autofac;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers;

internal class QueryHandlerWrapper<TQuery, TResult> : IQueryHandler<TQuery, TResult>
{
    private readonly IComponentContext _serviceProvider;

    public QueryHandlerWrapper(IComponentContext serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <inheritdoc/>
    public async Task<TResult> Query(TQuery query)
    {
        // Resolve throws when none is registered; with several, Autofac returns the last one.
        return await _serviceProvider.Resolve<IQueryHandler<TQuery, TResult>>()
            .Query(query)
            .ConfigureAwait(false);
    }
}
