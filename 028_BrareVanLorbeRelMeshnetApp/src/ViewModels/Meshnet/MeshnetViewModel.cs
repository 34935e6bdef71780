/*
 * Top-level Meshnet screen that starts on an intro screen and switches between that screen and
 * MeshnetTurnedOnViewModel according to Meshnet state events. It owns a toggle component that is
 * conducted alongside it. It also sets itself as the parent breadcrumb of the linked-devices and
 * device-details screens and forwards device-detail requests to the turned-on screen's navigation.
 * The learn-more expansion state is read from the user config store on each activation and written
 * back on each deactivation. The remaining public methods open documentation pages and either
 * publish analytics events or log user-journey events.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications;
using BrareVan.LorbeRel.Meshnet.App.Models.Notifications.ManagingDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Messages;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.MeshnetShared;
using BrareVan.LorbeRel.Meshnet.Contracts.Interfaces;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Localization.Extensions;
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Popups;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Shared;
using MeshnetState = BrareVan.LorbeRel.Meshnet.Contracts.Models.MeshnetState;
using UIAnalyticItemType = LorbeRel.Core.Enums.UIAnalyticItemType;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet;

internal class MeshnetViewModel : Conductor<Screen>.Collection.OneActive,
    IEventHandler<MeshnetStateEvent>,
    IEventHandler<ShowMeshnetDeviceDetails>,
    IBreadcrumb
{
    private readonly IEventFacade _eventFacade;
    private readonly MeshnetIntroScreenViewModel _meshnetIntroScreenViewModel;
    private readonly MeshnetTurnedOnViewModel _meshnetActiveMainScreenViewModel;
    private readonly IMeshnetDocumentationUrlsHandler _meshnetDocumentationUrlsHandler;
    private readonly IMeshnetUserConfigStore _meshnetUserConfig;
    private readonly IMeshnetStateController _meshnetStateController;
    private readonly ILogger<MeshnetViewModel> _logger;

    /// <summary>
    /// When this is set and both the invite and the Meshnet id are non-empty, an accept-invite
    /// modal is published the next time a MeshnetStateEvent reports On.
    /// </summary>
    private bool _afterMeshnetEnabledShowAcceptInvite;
    private bool _isLearnMoreExpanded;

    /// <summary>
    /// Both parts start empty. ShowAcceptInviteModalMaybe treats an empty or null part as meaning
    /// no invite is pending.
    /// </summary>
    private (string invite, string meshnetId) _acceptInviteInformation = (string.Empty, string.Empty);
    private IBreadcrumb? _parentCrumb;

    public MeshnetTurnedOnViewModel MeshnetActiveMainScreenViewModel => _meshnetActiveMainScreenViewModel;

    public MeshnetToggleComponentViewModel MeshnetToggleComponent { get; }

    public bool IsLearnMoreExpanded
    {
        get => _isLearnMoreExpanded;
        set
        {
            if (_isLearnMoreExpanded == value)
            {
                return;
            }

            _isLearnMoreExpanded = value;
            NotifyOfPropertyChange();
        }
    }

    public MeshnetViewModel(
        IEventFacade eventFacade,
        MeshnetIntroScreenViewModel meshnetIntroScreenViewModel,
        MeshnetTurnedOnViewModel meshnetActiveMainScreenViewModel,
        MeshnetToggleComponentViewModel meshnetToggleComponent,
        IMeshnetDocumentationUrlsHandler meshnetDocumentationUrlsHandler,
        IMeshnetUserConfigStore meshnetUserConfig,
        IMeshnetStateController meshnetStateController,
        ILogger<MeshnetViewModel> logger)
    {
        _eventFacade = eventFacade;
        _meshnetIntroScreenViewModel = meshnetIntroScreenViewModel;
        _meshnetActiveMainScreenViewModel = meshnetActiveMainScreenViewModel;
        _meshnetDocumentationUrlsHandler = meshnetDocumentationUrlsHandler;
        _meshnetUserConfig = meshnetUserConfig;
        _meshnetStateController = meshnetStateController;
        _logger = logger;

        MeshnetToggleComponent = meshnetToggleComponent;
        MeshnetToggleComponent.Subtitle = TranslationKeys.MeshnetPrivateNetworkWithinYourNetworks;
        // ConductWith ties the toggle component's activation and deactivation to this view model's
        // lifecycle, even though the component is not one of the conducted Items.
        meshnetToggleComponent.ConductWith(this);
        MeshnetToggleComponent.Parent = this;

        // The linked-devices and device-details screens point their ParentCrumb at this view
        // model, so their breadcrumb trail leads back to the Meshnet screen.
        _meshnetActiveMainScreenViewModel.MeshnetLinkedDevicesMain.ParentCrumb = this;
        _meshnetActiveMainScreenViewModel.MeshnetDeviceDetailsViewModel.ParentCrumb = this;

        // Assigning ActiveItem directly makes the intro screen the initial child before any
        // MeshnetStateEvent arrives.
        ActiveItem = _meshnetIntroScreenViewModel;

        this.EnableActiveItemSynchronization();
    }

    public async Task InviteDevice()
    {
        await _eventFacade.PublishAsync(new ShowMeshnetInviteModal());
    }

    private async Task ShowAcceptInviteModalMaybe()
    {
        // Example: invite "abc" with meshnetId "" gives false, so no modal is published and the
        // stored values are kept for a later attempt.
        bool acceptInviteInfoExists =
            !_acceptInviteInformation.invite.IsNullOrEmpty()
            && !_acceptInviteInformation.meshnetId.IsNullOrEmpty();

        if (_afterMeshnetEnabledShowAcceptInvite && acceptInviteInfoExists)
        {
            await _eventFacade.PublishAsync(new ShowMeshnetAcceptInviteModal(_acceptInviteInformation.invite, _acceptInviteInformation.meshnetId));
            // Resetting after publishing makes the modal appear at most once per stored invite;
            // later On events find the flag cleared and both strings empty.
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
        // The modal is published before the turned-on screen is activated. Any state other than On
        // shows the intro screen.
        if (message.State == MeshnetState.On)
        {
            await ShowAcceptInviteModalMaybe();
            await ActivateItemAsync(_meshnetActiveMainScreenViewModel, cancellationToken);
        }
        else
        {
            await ActivateItemAsync(_meshnetIntroScreenViewModel, cancellationToken);
        }

        // Notification center resubscription is requested only for Off and On. Other MeshnetState
        // values still switch screens above but publish nothing here.
        if (message.State is MeshnetState.Off or MeshnetState.On)
        {
            _eventFacade.PublishAndForget(new NotificationCenterResubscribed(), cancellationToken);
        }
    }

    public async Task Handle(ShowMeshnetDeviceDetails message, CancellationToken ct)
    {
        // The device must be set before navigating, so the details screen already holds it when
        // Navigate announces its breadcrumb and activates it.
        _meshnetActiveMainScreenViewModel.MeshnetDeviceDetailsViewModel.SetDevice(message.Device);
        await _meshnetActiveMainScreenViewModel.Navigate(NavigationType.DevicePermissions);

        // The analytics message carries whether the device is the local one and is published
        // without awaiting.
        _eventFacade.PublishAndForget(new MeshnetManageSettingsClicked(message.Device.IsLocal), ct);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // The base activation runs first; the stored learn-more state is then loaded and replaces
        // whatever value the property held.
        await base.OnActivateAsync(cancellationToken);
        IsLearnMoreExpanded = await _meshnetUserConfig.GetLearnMoreExpanded();
    }

    protected override async Task OnDeactivateAsync(bool close, CancellationToken cancellationToken)
    {
        await base.OnDeactivateAsync(close, cancellationToken);
        // Persisting after the base deactivation keeps the expansion choice for the next
        // activation, where OnActivateAsync reads it back.
        await _meshnetUserConfig.SetLearnMoreExpanded(IsLearnMoreExpanded);
    }

    public void OpenMoreAboutPage()
    {
        _meshnetDocumentationUrlsHandler.OpenMeshnetDocumentationPage();
        _eventFacade.PublishAndForget(new MeshnetLearnMoreClicked
        {
            Value = "overview",
            FromReference = MeshnetToggleComponent.State == MeshnetState.On
                ? "meshnet_screen"
                : "meshnet_off_screen"
        });
    }

    /// <summary>
    /// This method and the next two differ only in the page opened and the card label (card1 to
    /// card3) sent with the analytics event.
    /// </summary>
    public void OpenMoreAboutRemoteAccess()
    {
        _meshnetDocumentationUrlsHandler.OpenRemoteFilesAndMediaAccessPage();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Info, "learn_more", "meshnet_screen", "card1"));
    }

    public void OpenMoreAboutRoutingTraffic()
    {
        _meshnetDocumentationUrlsHandler.OpenWhatTrafficRoutingPage();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Info, "learn_more", "meshnet_screen", "card2"));
    }

    public void OpenMoreAboutSharingFiles()
    {
        _meshnetDocumentationUrlsHandler.OpenHowToShareFilePage();
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Info, "learn_more", "meshnet_screen", "card3"));
    }

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange();
        }
    }

    /// <summary>
    /// The getter always returns the translated Meshnet key. The setter stores nothing and only
    /// raises a change notification when given a different string, which prompts bindings to
    /// re-read that fixed value.
    /// </summary>
    public string Title
    {
        get => TranslationKeys.MeshnetMeshnet.GetEnumValue();
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    public async Task ToggleMeshnet()
    {
        // The analytics event is published without waiting, and then Meshnet is started through
        // the state controller, whose task is awaited.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button,
            "on", "meshnet_off_screen_invite_pending", null));
        await _meshnetStateController.Start(true, "meshnet_screen");
    }

    /// <summary>
    /// The caller supplies the analytic value, which is sent as the last field of a more_info
    /// button event.
    /// </summary>
    public void SendAnalytics(string analyticValue)
    {
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button, "more_info", "meshnet_screen", analyticValue));
    }

    /// <summary>
    /// The three hyperlink handlers log their own method name as the user-journey event through
    /// nameof, so renaming one of these methods changes the logged event name.
    /// </summary>
    public void MeshnetDetailsAccessRemotelyLearnMoreHyperlinkClicked()
    {
        _logger.LogUserJourneyEvent(nameof(MeshnetDetailsAccessRemotelyLearnMoreHyperlinkClicked));
    }

    public void MeshnetDetailsVpnServersLearnMoreHyperlinkClicked()
    {
        _logger.LogUserJourneyEvent(nameof(MeshnetDetailsVpnServersLearnMoreHyperlinkClicked));
    }

    public void MeshnetDetailsTransferFilesLearnMoreHyperlinkClicked()
    {
        _logger.LogUserJourneyEvent(nameof(MeshnetDetailsTransferFilesLearnMoreHyperlinkClicked));
    }
}
