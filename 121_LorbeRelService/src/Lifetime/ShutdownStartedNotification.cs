/*
 * Before shutdown, publishes the ShuttingDown lifetime value to the state registry under the
 * service lifetime key.
 */
using LorbeRel.Core.Contracts.Interfaces.Startup;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.Extensions;
using LorbeRel.Service.Contracts.States;
using BrareVan.LorbeRel.Startup.Ordering;

namespace LorbeRel.Service.Lifetime;

internal class ShutdownStartedNotification : IBeforeShutdown, IOrderedStep
{
    private readonly IStateRegistry _stateRegistry;

    public ShutdownStartedNotification(IStateRegistry stateRegistry)
    {
        _stateRegistry = stateRegistry;
    }

    public int Weight => 170;

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        // StatesNotification writes Stopping to this same key during shutdown, so the value
        // readers see depends on which step runs last.
        _stateRegistry.SetValue("vpn.service.lifetime", ServiceLifetime.ShuttingDown, true);

        return Task.CompletedTask;
    }
}
