/*
 * Conductor for the meshnet screen. It keeps either the intro screen or the active main screen
 * active, switching on each MeshnetStateEvent. It routes ShowMeshnetDeviceDetails requests to the
 * device permissions page of the main screen. It keeps the learn-more expanded flag in the user
 * config, reading it on activation and writing it on deactivation. It can show an accept-invite
 * modal once meshnet turns on, and its link and button handlers open documentation pages and
 * publish analytics events.
 */
namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet;

using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Localization.Extensions;
using global::LorbeRel.Application.Extensions;
using global::LorbeRel.Core.Models.Notifications.Popups;
using global::LorbeRel.Core.Enums;
using global::LorbeRel.Core.Models.Notifications;
using global::LorbeRel.Core.Models.Settings;
using global::LorbeRel.Resources;
using global::LorbeRel.Shared;

internal class OldMeshnetViewModel : Conductor<Screen>.Collection.OneActive,
        IEventHandler<MeshnetStateEvent>,
        IEventHandler<ShowMeshnetDeviceDetails>,
        IBreadcrumb
{
    private readonly IEventFacade _eventFacade;
    private readonly OldMeshnetIntroScreenViewModel _meshnetIntroScreenViewModel;
    private readonly OldMeshnetTurnedOnViewModel _meshnetActiveMainScreenViewModel;
    private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentationUrlsHandler;
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly ILogger<OldMeshnetViewModel> _logger;
    /// <summary>
    /// Pending accept-invite state. The modal is shown only when this flag is set and both tuple
    /// parts are non-empty; ResetShowMeshnetAcceptInvite clears the flag and the tuple together.
    /// </summary>
    private bool _afterMeshnetEnabledShowAcceptInvite;
    private (string DomainName, string InviteCode) _acceptInviteInformation = (string.Empty, string.Empty);

    public OldMeshnetTurnedOnViewModel MeshnetActiveMainScreenViewModel => _meshnetActiveMainScreenViewModel;

    public MeshnetToggleComponentViewModel MeshnetToggleComponent { get; }

    public bool IsLearnMoreExpanded 
    { 
        get => field; 
        set
        {
            if (field == value)
                return;
            field = value;
            NotifyOfPropertyChange();
        }
    }

    public OldMeshnetViewModel(
        IEventFacade eventFacade,
        OldMeshnetIntroScreenViewModel meshnetIntroScreenViewModel,
        OldMeshnetTurnedOnViewModel meshnetActiveMainScreenViewModel,
        MeshnetToggleComponentViewModel meshnetToggleComponent,
        IMeshnetDocumentationUrlsHandler meshnetDocumentationUrlsHandler,
        IMeshnetUserConfigStore meshnetUserConfig,
        IMeshnetStateController meshnetStateController,
        ILogger<OldMeshnetViewModel> logger)
    {
        _eventFacade = eventFacade;
        _meshnetIntroScreenViewModel = meshnetIntroScreenViewModel;
        _meshnetActiveMainScreenViewModel = meshnetActiveMainScreenViewModel;
        _meshnetDocumentationUrlsHandler = meshnetDocumentationUrlsHandler;
        _meshnetUserConfig = meshnetUserConfig;
        _meshnetStateController = meshnetStateController;
        _logger = logger;

        MeshnetToggleComponent = meshnetToggleComponent;
        MeshnetToggleComponent.Subtitle = TranslationKeys.MeshnetUseAndSecureDevices;
        // ConductWith ties the toggle component's activation and deactivation to this conductor's.
        MeshnetToggleComponent.ConductWith(this);
        MeshnetToggleComponent.Parent = this;

        // Points the breadcrumbs of the nested linked-devices and device-details screens back to
        // this screen.
        _meshnetActiveMainScreenViewModel.MeshnetLinkedDevicesMain.ParentCrumb = this;
        _meshnetActiveMainScreenViewModel.OldMeshnetDeviceDetailsViewModel.ParentCrumb = this;

        // The intro screen stays active until a MeshnetStateEvent reports On.
        ActiveItem = _meshnetIntroScreenViewModel;

        this.EnableActiveItemSynchronization();
    }

    public async Task InviteDevice()
    {
        await _eventFacade.Publish(new ShowMeshnetInviteModal());
    }

    private async Task ShowAcceptInviteModalMaybe()
    {
        // Both parts must be present. Example: ("a", "") gives false, so nothing is shown and the
        // pending state is kept.
        bool hasAcceptInviteInformation = !_acceptInviteInformation.DomainName.IsNullOrEmpty() && !_acceptInviteInformation.InviteCode.IsNullOrEmpty();

        if (_afterMeshnetEnabledShowAcceptInvite && hasAcceptInviteInformation)
        {
            await _eventFacade.Publish(new ShowMeshnetAcceptInviteModal(_acceptInviteInformation.DomainName, _acceptInviteInformation.InviteCode));
            // Cleared after publishing, so a stored invite is shown at most once.
            ResetShowMeshnetAcceptInvite();
        }
    }

    public void ResetShowMeshnetAcceptInvite()
    {
        _afterMeshnetEnabledShowAcceptInvite = false;
        _acceptInviteInformation = (string.Empty, string.Empty);
    }
    public async Task Handle(MeshnetStateEvent message, CancellationToken cancellationToken)
    {
        // On shows any pending invite first, then activates the main screen; every other state
        // activates the intro screen.
        if (message.State == MeshnetState.On)
        {
            await ShowAcceptInviteModalMaybe();

            await ActivateItemAsync(_meshnetActiveMainScreenViewModel, cancellationToken);
        }
        else
        {
            await ActivateItemAsync(_meshnetIntroScreenViewModel, cancellationToken);
        }
        
        // Only On and Off republish the resubscribe notification; any other state switches screens
        // without it.
        if (message.State is MeshnetState.On or MeshnetState.Off)
        {
            await _eventFacade.Publish(new NotificationCenterResubscribed(), cancellationToken);
        }
    }

    public async Task Handle(ShowMeshnetDeviceDetails message, CancellationToken ct)
    {
        // The device is set before navigating, so the permissions page already holds it when
        // shown.
        _meshnetActiveMainScreenViewModel.OldMeshnetDeviceDetailsViewModel.SetDevice(message.Device);

        await _meshnetActiveMainScreenViewModel.Navigate(NavigationType.DevicePermissions);

        await _eventFacade.Publish(
            new MeshnetManageSettingsClicked(message.Device.IsLocal),
            ct);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // Read after base activation; the value persisted on the last deactivation is restored
        // here.
        IsLearnMoreExpanded = await _meshnetUserConfig.GetLearnMoreExpanded();
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);

        // Written after base deactivation, so the flag survives until the next OnActivateAsync.
        await _meshnetUserConfig.SetLearnMoreExpanded(IsLearnMoreExpanded);
    }

    public void OpenMoreAboutPage()
    {
        _meshnetDocumentationUrlsHandler.OpenMeshnetDocumentationPage();
        // Not awaited: SafeIgnore takes the publish task with the logger, and the void method
        // returns without waiting. FromReference is "meshnet_screen" only when the toggle
        // component reports On.
        _eventFacade.Publish(
            new MeshnetLearnMoreClicked
            {
                Value = "overview",
                FromReference = MeshnetToggleComponent.State == MeshnetState.On ? "meshnet_screen" : "meshnet_off_screen"
            })
                .SafeIgnore(_logger);
    }

    public void OpenMoreAboutRemoteAccess()
    {
        _meshnetDocumentationUrlsHandler.OpenRemoteFilesAndMediaAccessPage();
        // The three card links differ only in the documentation page they open and in the card
        // value card1, card2 or card3.
        _eventFacade.Publish(
            new AnalyticsEvent(UIAnalyticItemType.LinkButton, "learn_more", "meshnet_screen", "card1"))
            .SafeIgnore(_logger);
    }

    public void OpenMoreAboutRoutingTraffic()
    {
        _meshnetDocumentationUrlsHandler.OpenWhatTrafficRoutingPage();
        _eventFacade.Publish(
            new AnalyticsEvent(UIAnalyticItemType.LinkButton, "learn_more", "meshnet_screen", "card2"))
            .SafeIgnore(_logger);
    }

    public void OpenMoreAboutSharingFiles()
    {
        _meshnetDocumentationUrlsHandler.OpenHowToShareFilePage();
        _eventFacade.Publish(
            new AnalyticsEvent(UIAnalyticItemType.LinkButton, "learn_more", "meshnet_screen", "card3"))
            .SafeIgnore(_logger);
    }

    public IBreadcrumb ParentCrumb
    {
        get => field;
        set
        {
            if (Equals(field, value))
                return;
            field = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// The getter always returns the translated title. The setter stores nothing; a different
    /// string only raises a change notification.
    /// </summary>
    public string Title
    {
        get => TranslationKeys.MeshnetTitle.GetEnumValue()!;
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal)) return;
            NotifyOfPropertyChange();
        }
    }

    public async Task ToggleMeshnet()
    {
        // The analytics event is awaited before starting meshnet, with "meshnet_screen" passed to
        // Start as its source.
        await _eventFacade.Publish(new AnalyticsEvent(
            UIAnalyticItemType.Button,
            "on",
            "meshnet_off_screen_invite_pending"));
        await _meshnetStateController.Start(true, "meshnet_screen");
    }

    /// <summary>
    /// Fire-and-forget, like the link handlers; the caller supplies only the final analytics value.
    /// </summary>
    public void SendAnalytics(string analyticValue) =>
        _eventFacade.Publish(new AnalyticsEvent(
            UIAnalyticItemType.Button,
            "more_info",
            "meshnet_screen",
            analyticValue)).SafeIgnore(_logger);

    /// <summary>
    /// These three handlers only log a user-journey event named after the method itself, via
    /// nameof.
    /// </summary>
    public void MeshnetDetailsAccessRemotelyLearnMoreHyperlinkClicked() =>
        _logger.LogUserJourneyEvent(nameof(MeshnetDetailsAccessRemotelyLearnMoreHyperlinkClicked));

    public void MeshnetDetailsVpnServersLearnMoreHyperlinkClicked() =>
        _logger.LogUserJourneyEvent(nameof(MeshnetDetailsVpnServersLearnMoreHyperlinkClicked));

    public void MeshnetDetailsTransferFilesLearnMoreHyperlinkClicked() =>
        _logger.LogUserJourneyEvent(nameof(MeshnetDetailsTransferFilesLearnMoreHyperlinkClicked));
}
