/*
 * Shows the invitations this user has sent as a tab with a count badge, and lets the user cancel
 * one after confirming in a yes/no dialog. The list is rebuilt in full whenever a
 * MeshnetUpdateInvitations message arrives: Handle copies ILinkedDevicesService.SentInvites into
 * SentInviteModels and derives the badge count and visibility from it. A CollectionChanged handler
 * keeps IsListEmpty in step with the collection, and a language-change subscription re-announces
 * the tab label. Cancelling does not remove the item itself. After a successful service call it
 * publishes RefreshMeshnetInvitationList, and the tab changes only when Handle runs again.
 */
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.ErrorInformer;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.Lists.LinkDevices;

internal class OldMeshnetSentInvitationsListViewModel : Screen, ITabItemWithNumberBadge, IUiEventHandler<MeshnetUpdateInvitations>, IDisposable
{
    private readonly IMeshnetServiceInvites _meshnetServiceInvites;
    private readonly ITranslationProvider _translationProvider;
    private readonly IMessageBoxesHandler _messageBoxesHandler;
    private readonly IMeshnetErrorInformer _meshnetErrorInformer;
    private readonly IEventFacade _eventFacade;
    private readonly ILinkedDevicesService _linkedDevicesService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<OldMeshnetSentInvitationsListViewModel> _logger;
    private bool showIcon;
    private IconTypes iconType;
    /// <summary>
    /// Starts true to match the empty collection, because the CollectionChanged handler only runs
    /// once items are added or cleared.
    /// </summary>
    private bool isListEmpty = true;
    private bool isListLoaded;
    private string toolTipText = string.Empty;
    private State badgeState = State.Default;
    private bool badgeIsHidden;
    private int badgeValue;
    private bool hideBadge;

    public string AutomationId => "MeshnetSentInvitesTab";

    public string Name
    {
        // The label is always read from the translation key. HandleLanguageChanged notifies on
        // Name so the view re-reads it in the new language, and the setter only raises that same
        // notification.
        get => TranslationKeys.TabLabelSent.GetEnumValue();
        set
        {
            if (string.Equals(Name, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange(nameof(Name));
        }
    }

    public bool ShowIcon
    {
        get => showIcon;
        set
        {
            // Like every setter in this class, it returns early on an equal value so bindings see
            // no redundant change notifications.
            if (showIcon == value)
            {
                return;
            }

            showIcon = value;
            NotifyOfPropertyChange(nameof(ShowIcon));
        }
    }

    public IconTypes IconType
    {
        get => iconType;
        set
        {
            if (iconType == value)
            {
                return;
            }

            iconType = value;
            NotifyOfPropertyChange(nameof(IconType));
        }
    }

    public bool IsListEmpty
    {
        get => isListEmpty;
        set
        {
            if (isListEmpty == value)
            {
                return;
            }

            isListEmpty = value;
            NotifyOfPropertyChange(nameof(IsListEmpty));
        }
    }

    public bool IsListLoading
    {
        get => isListLoaded;
        set
        {
            if (isListLoaded == value)
            {
                return;
            }

            isListLoaded = value;
            NotifyOfPropertyChange(nameof(IsListLoading));
        }
    }

    public string ToolTipText
    {
        get => toolTipText;
        set
        {
            if (string.Equals(toolTipText, value, StringComparison.Ordinal))
            {
                return;
            }

            toolTipText = value;
            NotifyOfPropertyChange(nameof(ToolTipText));
        }
    }

    public State BadgeState
    {
        get => badgeState;
        set
        {
            if (badgeState == value)
            {
                return;
            }

            badgeState = value;
            NotifyOfPropertyChange(nameof(BadgeState));
        }
    }

    public bool BadgeIsHidden
    {
        get => badgeIsHidden;
        set
        {
            if (badgeIsHidden == value)
            {
                return;
            }

            badgeIsHidden = value;
            NotifyOfPropertyChange(nameof(BadgeIsHidden));
        }
    }

    public int BadgeValue
    {
        get => badgeValue;
        set
        {
            if (badgeValue == value)
            {
                return;
            }

            badgeValue = value;
            NotifyOfPropertyChange(nameof(BadgeValue));
        }
    }

    public bool HideBadge
    {
        get => hideBadge;
        set
        {
            if (hideBadge == value)
            {
                return;
            }

            hideBadge = value;
            NotifyOfPropertyChange(nameof(HideBadge));
        }
    }

    public IAsyncRelayCommand CancelInviteCommand { get; }

    public ObservableCollection<MeshnetInvitation> SentInviteModels { get; } = new();

    public OldMeshnetSentInvitationsListViewModel(
        IMeshnetServiceInvites meshnetServiceInvites,
        ITranslationProvider translationProvider,
        IMessageBoxesHandler messageBoxesHandler,
        IMeshnetErrorInformer meshnetErrorInformer,
        IEventFacade eventFacade,
        ILinkedDevicesService linkedDevicesService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ICommandFactory commandFactory,
        ILogger<OldMeshnetSentInvitationsListViewModel> logger)
    {
        _meshnetServiceInvites = meshnetServiceInvites;
        _translationProvider = translationProvider;
        _messageBoxesHandler = messageBoxesHandler;
        _meshnetErrorInformer = meshnetErrorInformer;
        _eventFacade = eventFacade;
        _linkedDevicesService = linkedDevicesService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;
        // Subscribed before any items exist, so every later Clear or Add updates IsListEmpty.
        SentInviteModels.CollectionChanged += InviteModelsOnCollectionChanged;

        // Paired with StopExecutingOnLanguageChanged in Dispose. The same method group is passed
        // to both, and delegates to the same method on the same instance compare equal, so the
        // provider can match the handler.
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // The collection is still empty here, so the badge starts at 0 and is hidden.
        BadgeValue = SentInvitesCount;
        HideBadge = BadgeValue == 0;

        // The factory wraps CancelInvite as an async command whose parameter is passed through as
        // the MeshnetInvitation to cancel.
        CancelInviteCommand = commandFactory.Create<MeshnetInvitation>(
            nameof(CancelInviteCommand),
            CancelInvite);
    }

    public void Dispose()
    {
        // Releases the language subscription so the provider no longer references this view model
        // through HandleLanguageChanged.
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }

    public async Task OpenLinkingExternalDevicesPage()
    {
        _logger.LogUserJourneyEvent(nameof(UserJourney.SentInvitationLinkExternalDeviceHyperlinkClicked));
        await _documentationUrlsHandler.OpenLinkingExternalDevicesPage();
    }

    public async Task CancelInvite(MeshnetInvitation model, CancellationToken ct)
    {
        _logger.LogUserJourneyEvent(nameof(UserJourney.SentInvitationCancelClicked));
        // The token reaches the analytics and refresh publishes only. The dialog and the
        // CancelInvite service call do not receive it.
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Popup, "cancel_invitation_prompt", "link_devices_screen", null), ct);
        var cancelButtonPressed = await _messageBoxesHandler.ShowYesNoDialog(
            TranslationKeys.CancelInviteModalTitle.GetEnumValue(),
            TranslationKeys.CancelInviteModalMessage.GetEnumValue(),
            TranslationKeys.Cancel.GetEnumValue(),
            TranslationKeys.KeepInvite.GetEnumValue());
        // A false result, the Keep Invite choice, records the keep events and returns without
        // calling the service.
        if (!cancelButtonPressed)
        {
            await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "keep_invitation", "cancel_invitation_prompt", null), ct);
            _logger.LogUserJourneyEvent(nameof(UserJourney.MeshnetCancelInvitationKeepButtonClicked));
            return;
        }
        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "cancel_invitation", "cancel_invitation_prompt", null), ct);
        _logger.LogUserJourneyEvent(nameof(UserJourney.MeshnetCancelInvitationButtonClicked));

        // The invitation is identified to the service by its Token alone.
        var res = await _meshnetServiceInvites.CancelInvite(model.Token);
        // When ValidateIfSuccess reports failure for the FailedToCancelInvitation error type, no
        // refresh is published and the list stays as it was.
        if (!_meshnetErrorInformer.ValidateIfSuccess(res, MeshnetErrorType.FailedToCancelInvitation))
        {
            return;
        }

        // The collection is not edited here; it changes only when Handle refills it.
        await _eventFacade.Publish(new RefreshMeshnetInvitationList(), ct);
    }

    public Task Handle(MeshnetUpdateInvitations message, CancellationToken cancellationToken)
    {
        // The loading flag is raised and lowered within this one synchronous call.
        IsListLoading = true;

        // Clear then AddRange replaces the whole list rather than merging, so entries from earlier
        // updates never remain. Clear alone sets IsListEmpty to true through the collection
        // handler.
        SentInviteModels.Clear();
        SentInviteModels.AddRange(_linkedDevicesService.SentInvites);

        // Example: three sent invites give BadgeValue 3 and HideBadge false. An empty SentInvites
        // gives 0, hides the badge and leaves IsListEmpty true.
        BadgeValue = SentInvitesCount;
        HideBadge = BadgeValue == 0;
        IsListLoading = false;

        return Task.CompletedTask;
    }

    private void InviteModelsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
    {
        // Recomputed from Count on every change, whatever the action, so Reset, Add and Remove
        // events all leave it correct.
        IsListEmpty = SentInviteModels.Count == 0;
    }

    private int SentInvitesCount => SentInviteModels.Count;

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        NotifyOfPropertyChange(nameof(Name));
    }
}
