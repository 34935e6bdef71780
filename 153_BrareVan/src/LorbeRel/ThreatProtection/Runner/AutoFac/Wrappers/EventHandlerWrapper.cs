/*
 * Forwards each event to every IEventHandler<TEvent> resolved from the Autofac context at call
 * time, running them concurrently.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Autofac;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts.PubSub;

namespace BrareVan.LorbeRel.ThreatProtection.Runner.AutoFac.Wrappers;

internal class EventHandlerWrapper<TEvent> : IEventHandler<TEvent>
{
    private readonly IComponentContext _serviceProvider;

    public EventHandlerWrapper(IComponentContext serviceProvider)
    {
        _serviceProvider = serviceProvider;
    }

    /// <inheritdoc/>
    public async Task Handle(TEvent message)
    {
        // WhenAll completes at once when there are no handlers, and rethrows a handler's fault
        // only after all of them finish.
        await Task.WhenAll(_serviceProvider.Resolve<IEnumerable<IEventHandler<TEvent>>>()
            .Select(eventHandler => eventHandler.Handle(message))).ConfigureAwait(false);
    }
}
