/*
 * Keeps two dedicated-server flags in the analytics context in step with the user's state. On each
 * DedicatedServerListUpdated event it re-reads subscription availability and connectable-server
 * status from the facade and writes both to the context.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Vpn.Contracts.Messages.DedicatedIp;
using LorbeRel.Core.Interfaces.DedicatedServer;

namespace BrareVan.LorbeRel.Vpn.Analytics;

public sealed class DedicatedServersContextSetter :
    IEventHandler<DedicatedServerListUpdated>
{
    private readonly IBridaLiaContext _context;
    private readonly IUserDedicatedServerFacade _userDedicatedServerFacade;

    public DedicatedServersContextSetter(
        IBridaLiaContext context,
        IUserDedicatedServerFacade userDedicatedServerFacade)
    {
        _context = context;
        _userDedicatedServerFacade = userDedicatedServerFacade;
    }

    /// <summary>
    /// Runs synchronously and returns an already completed task. The notification's contents and
    /// the token are never read, so both flags reflect the facade at the moment of the call.
    /// </summary>
    public Task Handle(DedicatedServerListUpdated notification, CancellationToken cancellationToken)
    {
        UpdateDedicatedServersContextStatus();
        return Task.CompletedTask;
    }

    private void UpdateDedicatedServersContextStatus()
    {
        _context.SetDedicatedServerEnabled(_userDedicatedServerFacade.IsDedicatedServerSubscriptionAvailable());
        _context.SetDedicatedServerIsActive(_userDedicatedServerFacade.HasConnectableServer());
    }
}
