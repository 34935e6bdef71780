/*
 * Keeps the current received and sent Meshnet invitation lists and reloads them when a
 * MeshnetStateEvent reports the On state or a RefreshMeshnetInvitationList message arrives. Both
 * handlers go through LoadInvites. LoadInvites checks the live Meshnet state again, fetches both
 * lists from the invites service and publishes MeshnetUpdateInvitations. It then has the invites
 * service drop notifications for invitations that are no longer received.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;

namespace BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;

internal class LinkedDevicesService : ILinkedDevicesService, IEventHandler<MeshnetStateEvent>, IEventHandler<RefreshMeshnetInvitationList>
{
    private readonly IMeshnetServiceInvites _serviceInvites;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<LinkedDevicesService> _logger;
    private readonly IMeshnetService _meshnetService;

    public LinkedDevicesService(
        IMeshnetServiceInvites serviceInvites,
        IEventFacade eventFacade,
        ILogger<LinkedDevicesService> logger,
        IMeshnetService meshnetService)
    {
        _serviceInvites = serviceInvites;
        _eventFacade = eventFacade;
        _logger = logger;
        _meshnetService = meshnetService;

        // Both lists start empty rather than null, so readers see empty arrays until the first
        // successful load.
        ReceivedInvites = [];
        SentInvites = [];
    }

    public MeshnetInvitation[] ReceivedInvites { get; private set; }

    public MeshnetInvitation[] SentInvites { get; private set; }

    /// <summary>
    /// Upon establishing Meshnet connection, receive list of sent and received invites
    /// </summary>
    public async Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Meshnet state at the time of trying to loading invites: {State}", message.State);

        if (message.State != MeshnetState.On)
        {
            return;
        }

        _logger.LogInformation("Meshnet state at the time of loading invites: {State}", message.State);

        await LoadInvites(nameof(MeshnetStateEvent));
    }

    public async Task Handle(RefreshMeshnetInvitationList notification, CancellationToken ct)
    {
        await LoadInvites(nameof(RefreshMeshnetInvitationList));
    }

    private async Task LoadInvites(string calledBy)
    {
        // The live state is queried here because the refresh handler supplies no state; when it is
        // not On, both lists keep their previous values.
        if (await _meshnetService.GetMeshnetState() != MeshnetState.On)
        {
            return;
        }

        _logger.LogInformation("Loading invitations from {Message}", calledBy);

        ReceivedInvites = await _serviceInvites.GetReceivedInvites();
        SentInvites = await _serviceInvites.GetSentInvites();

        // The update is published before the notification sync, so listeners already see the new
        // arrays. With the MeshnetServiceInvites implementation, a failed fetch yields an empty
        // array, and an empty received list makes the sync clear every invitation notification
        // that carries a token.
        await _eventFacade.Publish(new MeshnetUpdateInvitations());
        _serviceInvites.SyncNotificationWithReceivedInvites(ReceivedInvites.ToArray());
    }
}
