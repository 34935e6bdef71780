/*
 * Drives the meshnet intro screen: whether its pending-invitations section shows, plus two
 * learn-more links. The section flag is recomputed from the in-app notification service and is
 * true when any notification is a meshnet invitation. This recomputation runs on activation, on
 * every meshnet state event and on every invitation-list refresh. A ShowPendingInvitationsBlock
 * event instead forces the flag on without consulting the notifications. Each link logs a user
 * journey event, publishes a learn-more analytics event without awaiting it, then opens its
 * documentation page.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetIntroScreenViewModel : Screen, IEventHandler<MeshnetStateEvent>, IEventHandler<RefreshMeshnetInvitationList>, IEventHandler<ShowPendingInvitationsBlock>
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentationUrlsHandler;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<MeshnetIntroScreenViewModel> _logger;
    private bool _showInvitationPendingSection;

    public MeshnetIntroScreenViewModel(
        IInAppNotificationService inAppNotificationService,
        IMeshnetDocumentationUrlsHandler meshnetDocumentationUrlsHandler,
        IEventFacade eventFacade,
        ILogger<MeshnetIntroScreenViewModel> logger)
    {
        _inAppNotificationService = inAppNotificationService;
        _meshnetDocumentationUrlsHandler = meshnetDocumentationUrlsHandler;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Base activation runs first, then the flag is read fresh so the section reflects
        // notifications that arrived while the screen was inactive.
        await base.OnActivateAsync(ct);
        SetShowInvitationPendingSection();
    }

    public bool ShowInvitationPendingSection
    {
        get => _showInvitationPendingSection;
        set
        {
            // Skipping equal values keeps repeated recomputations from raising change
            // notifications.
            if (_showInvitationPendingSection == value)
            {
                return;
            }

            _showInvitationPendingSection = value;
            NotifyOfPropertyChange(nameof(ShowInvitationPendingSection));
        }
    }

    private void SetShowInvitationPendingSection()
    {
        ShowInvitationPendingSection = _inAppNotificationService.GetNotifications()
            .Any(notification => notification.InAppNotificationType == InAppNotificationEventType.MeshnetInvitation);
    }

    /// <summary>
    /// Any meshnet state change triggers a re-check; the event's contents are not read.
    /// </summary>
    public async Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
    {
        SetShowInvitationPendingSection();
    }

    public async Task OpenTrafficRoutingPage()
    {
        _logger.LogUserJourneyEvent("MeshnetTrafficRoutingHyperlinkClicked");
        // The card tag tells this link apart from the remote access one, which sends card1.
        _eventFacade.PublishAsync(new MeshnetLearnMoreClicked() { Value = "card2" }).SafeIgnore(logger: _logger);
        await _meshnetDocumentationUrlsHandler.OpenWhatTrafficRoutingPage();
    }

    public async Task OpenRemoteAccessPage()
    {
        _logger.LogUserJourneyEvent("MeshnetRemoteAccessHyperlinkClicked");
        _eventFacade.PublishAsync(new MeshnetLearnMoreClicked() { Value = "card1" }).SafeIgnore(logger: _logger);
        await _meshnetDocumentationUrlsHandler.OpenRemoteFilesAndMediaAccessPage();
    }

    public async Task Handle(RefreshMeshnetInvitationList notification, CancellationToken ct)
    {
        SetShowInvitationPendingSection();
    }

    public Task Handle(ShowPendingInvitationsBlock notification, CancellationToken ct)
    {
        // Sets the flag directly; the next state event, refresh or activation may turn it off
        // again if no invitation notification exists.
        ShowInvitationPendingSection = true;
        return Task.CompletedTask;
    }
}
