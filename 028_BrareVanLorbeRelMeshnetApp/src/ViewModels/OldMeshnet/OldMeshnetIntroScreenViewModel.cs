/*
 * Drives the Meshnet intro screen, which shows a pending-invitation block and opens two
 * documentation pages. ShowInvitationPendingSection is recomputed from the in-app notification
 * list on activation, on each MeshnetStateEvent and on each RefreshMeshnetInvitationList.
 * ShowPendingInvitationsBlock instead forces the block on without reading that list. Each Open
 * method logs a journey event, publishes a learn-more analytics event without awaiting it, and
 * then awaits the matching documentation page.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Notifications.Contracts;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;

internal class OldMeshnetIntroScreenViewModel : Screen,
    IEventHandler<MeshnetStateEvent>,
    IEventHandler<RefreshMeshnetInvitationList>,
    IEventHandler<ShowPendingInvitationsBlock>
{
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentationUrlsHandler;
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<OldMeshnetIntroScreenViewModel> _logger;

    public OldMeshnetIntroScreenViewModel(
        IInAppNotificationService inAppNotificationService,
        IMeshnetDocumentationUrlsHandler meshnetDocumentationUrlsHandler,
        IEventFacade eventFacade,
        ILogger<OldMeshnetIntroScreenViewModel> logger)
    {
        _inAppNotificationService = inAppNotificationService;
        _meshnetDocumentationUrlsHandler = meshnetDocumentationUrlsHandler;
        _eventFacade = eventFacade;
        _logger = logger;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        await base.OnActivateAsync(ct);
        // Recomputed on activation so the flag matches the notification list as it stands when the
        // screen is shown.
        SetShowInvitationPendingSection();
    }

    private bool _showInvitationPendingSection;

    public bool ShowInvitationPendingSection
    {
        get => _showInvitationPendingSection;
        set
        {
            // Equal values return early, so bindings are only notified when the visibility
            // actually flips.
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
                // True when at least one notification is a Meshnet invitation; an empty list gives
                // false and hides the block.
                ShowInvitationPendingSection = _inAppNotificationService.GetNotifications()
            .Any(notification => notification.InAppNotificationType == InAppNotificationEventType.MeshnetInvitation);
    }

    public async Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
    {
        SetShowInvitationPendingSection();
    }

    public async Task OpenTrafficRoutingPage()
    {
        _logger.LogUserJourneyEvent(nameof(MeshnetJourneys.MeshnetTrafficRoutingHyperlinkClicked));
        // The publish task is passed to SafeIgnore with the logger instead of being awaited, so
        // opening the page does not wait on event delivery.
        _eventFacade.Publish(new MeshnetLearnMoreClicked
            {
                Value = "card2",
            })
            .SafeIgnore(_logger);
        await _meshnetDocumentationUrlsHandler.OpenWhatTrafficRoutingPage();
    }

    public async Task OpenRemoteAccessPage()
    {
        _logger.LogUserJourneyEvent(nameof(MeshnetJourneys.MeshnetRemoteAccessHyperlinkClicked));
        // Same sequence as OpenTrafficRoutingPage, differing only in the journey name, the
        // published Value and the page that is opened.
        _eventFacade.Publish(new MeshnetLearnMoreClicked
            {
                Value = "card1",
            })
            .SafeIgnore(_logger);
        await _meshnetDocumentationUrlsHandler.OpenRemoteFilesAndMediaAccessPage();
    }

    public async Task Handle(RefreshMeshnetInvitationList notification, CancellationToken ct)
    {
        SetShowInvitationPendingSection();
    }

    public Task Handle(ShowPendingInvitationsBlock notification, CancellationToken ct)
    {
        // Set directly instead of reading the notification list, so the block shows even if no
        // invitation notification exists yet; a later refresh or state event can hide it again.
        ShowInvitationPendingSection = true;

        return Task.CompletedTask;
    }
}
