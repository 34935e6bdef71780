/*
 * Backs the screen shown while Meshnet is off: a turn-on command, four learn-more commands that
 * open documentation pages, and a pending-invitation alert. The alert is recomputed from in-app
 * notifications on activation, on Meshnet state events and on invitation-list refreshes, and
 * ShowPendingInvitationsBlock forces it on. Each command first reports a click through the UI
 * events interface, then does its work.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Notifications.Contracts;
using BrareVan.UI.Commands;
using LorbeRel.Core.Models.NotificationCenter.Contracts;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetOffViewModel
    : Screen,
        IEventHandler<MeshnetStateEvent>,
        IEventHandler<RefreshMeshnetInvitationList>,
        IEventHandler<ShowPendingInvitationsBlock>
{
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly IInAppNotificationService _inAppNotificationService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<MeshnetOffViewModel> _logger;

    public MeshnetOffViewModel(
        IBridaLiaUiEvents uiEvents,
        IMeshnetStateController meshnetStateController,
        IInAppNotificationService inAppNotificationService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<MeshnetOffViewModel> logger)
    {
        _uiEvents = uiEvents;
        _meshnetStateController = meshnetStateController;
        _inAppNotificationService = inAppNotificationService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;

        // Each learn-more command passes its own analytics value and documentation opener to
        // OpenInfoCard; the cancellation token is ignored.
        TurnOnCommand = commandFactory.Create("TurnOnCommand", TurnOn);
        OpenWhatIsMeshnetCommand = commandFactory.Create(
            "OpenWhatIsMeshnetCommand",
            (CancellationToken _) => OpenInfoCard("overview", _documentationUrlsHandler.OpenMeshnetDocumentationPage));
        OpenAccessFilesCommand = commandFactory.Create(
            "OpenAccessFilesCommand",
            (CancellationToken _) => OpenInfoCard("card1", _documentationUrlsHandler.OpenRemoteFilesAndMediaAccessPage));
        OpenVpnServersCommand = commandFactory.Create(
            "OpenVpnServersCommand",
            (CancellationToken _) => OpenInfoCard("card2", _documentationUrlsHandler.OpenWhatTrafficRoutingPage));
        OpenTransferFilesCommand = commandFactory.Create(
            "OpenTransferFilesCommand",
            (CancellationToken _) => OpenInfoCard("card3", _documentationUrlsHandler.OpenBenefitsOfSharingFilesPage));
    }

    /// <summary>
    /// Shown when any in-app notification is a Meshnet invitation; notification fires only when the
    /// value changes.
    /// </summary>
    public bool ShowInvitationPendingAlert
    {
        get;
        private set
        {
            if (field == value)
            {
                return;
            }

            field = value;
            NotifyOfPropertyChange(nameof(ShowInvitationPendingAlert));
        }
    }

    public IAsyncRelayCommand TurnOnCommand { get; }

    public IAsyncRelayCommand OpenWhatIsMeshnetCommand { get; }

    public IAsyncRelayCommand OpenAccessFilesCommand { get; }

    public IAsyncRelayCommand OpenVpnServersCommand { get; }

    public IAsyncRelayCommand OpenTransferFilesCommand { get; }

    public Task Handle(MeshnetStateEvent message, CancellationToken ct)
    {
        UpdateInvitationPendingAlert();

        return Task.CompletedTask;
    }

    public Task Handle(RefreshMeshnetInvitationList message, CancellationToken ct)
    {
        UpdateInvitationPendingAlert();

        return Task.CompletedTask;
    }

    /// <summary>
    /// Sets the alert without looking at notifications, so the next state event, refresh or
    /// activation recomputes it and may hide it again.
    /// </summary>
    public Task Handle(ShowPendingInvitationsBlock message, CancellationToken ct)
    {
        ShowInvitationPendingAlert = true;

        return Task.CompletedTask;
    }

    protected override async Task OnActivateAsync(CancellationToken ct)
    {
        // Base activation runs first; the alert then reflects the notifications present at that
        // moment.
        await base.OnActivateAsync(ct);

        UpdateInvitationPendingAlert();
    }

    private void UpdateInvitationPendingAlert()
    {
        // With an empty notification list, Any returns false and the alert is hidden.
        ShowInvitationPendingAlert = _inAppNotificationService.GetNotifications()
            .Any(notification => notification.InAppNotificationType == InAppNotificationEventType.MeshnetInvitation);
    }

    /// <summary>
    /// Records the click, then runs Start on the thread pool; the token can only stop the work
    /// before it starts, not Start once running.
    /// </summary>
    private async Task TurnOn(CancellationToken ct)
    {
        _uiEvents.ItemClicked("meshnet_screen", "on", UIItemType.Button, string.Empty);

        await Task.Run(() => _meshnetStateController.Start(true, "meshnet_screen"), ct);
    }

    /// <summary>
    /// Example: OpenAccessFilesCommand reports learn_more with value card1 under
    /// meshnet_off_screen, then returns the task from OpenRemoteFilesAndMediaAccessPage.
    /// </summary>
    private Task OpenInfoCard(string analyticsValue, Func<Task> openPage)
    {
        _uiEvents.ItemClicked("meshnet_off_screen", "learn_more", UIItemType.Link, analyticsValue);

        return openPage.Invoke();
    }
}
