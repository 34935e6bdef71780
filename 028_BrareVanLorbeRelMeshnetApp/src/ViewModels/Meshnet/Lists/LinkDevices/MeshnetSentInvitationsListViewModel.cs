/*
 * Backs the sent-invitations tab: it shows the invitations this user has sent, derives the badge
 * count and empty flag from that list, and lets the user cancel an invitation after a confirmation
 * prompt. The list is replaced from the linked devices service's SentInvites each time a
 * MeshnetUpdateInvitations event arrives. Cancelling runs from analytics and journey logging
 * through a yes/no dialog to the invites service, and on success it publishes a request to refresh
 * the invitation list. The translated tab name is refreshed on language changes through a handler
 * that Dispose unregisters.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Icons;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.ErrorInformer;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.UI.Commands;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using LorbeRel.Shared;
using State = RalsaFen.Controls.Controls.State;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists.LinkDevices
{
    internal class MeshnetSentInvitationsListViewModel :
        Screen,
        ITabItemWithNumberBadge,
        IUiEventHandler<MeshnetUpdateInvitations>,
        IDisposable
    {
        private readonly IMeshnetServiceInvites _meshnetServiceInvites;
        private readonly ITranslationProvider _translationProvider;
        private readonly IMessageBoxesHandler _messageBoxesHandler;
        private readonly IMeshnetErrorInformer _meshnetErrorInformer;
        private readonly IEventFacade _eventFacade;
        private readonly ILinkedDevicesService _linkedDevicesService;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly ICommandFactory _commandFactory;
        private readonly ILogger<MeshnetSentInvitationsListViewModel> _logger;

        public string AutomationId => "MeshnetSentInvitesTab";

        /// <summary>
        /// The name is read from a translation key on each access, so the setter stores nothing. It
        /// only notifies bindings when given a different value.
        /// </summary>
        public new string Name
        {
            get => TranslationKeys.MeshnetSentInvitesTabName.GetEnumValue();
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

        /// <summary>
        /// Starts true because the list starts empty; InviteModelsOnCollectionChanged keeps it in
        /// step afterwards.
        /// </summary>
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

        public ObservableCollection<MeshnetInvitation> SentInviteModels { get; } = new();
        /// <summary>
        /// Created in the constructor around CancelInvite; its parameter is the invitation to
        /// cancel.
        /// </summary>
        public IAsyncRelayCommand CancelInviteCommand { get; }

        public bool IsListLoading
        {
            get => isListLoading;
            set
            {
                if (isListLoading == value)
                {
                    return;
                }

                isListLoading = value;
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

        /// <summary>
        /// Starts as State.Inactive, and no member here changes it.
        /// </summary>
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

        private bool showIcon;
        private IconTypes iconType;
        private bool isListLoading;
        private bool badgeIsHidden;
        private int badgeValue;
        private bool hideBadge;
        private bool isListEmpty = true;
        private string toolTipText = string.Empty;
        private State badgeState = State.Inactive;

        public MeshnetSentInvitationsListViewModel(
            IMeshnetServiceInvites meshnetServiceInvites,
            ITranslationProvider translationProvider,
            IMessageBoxesHandler messageBoxesHandler,
            IMeshnetErrorInformer meshnetErrorInformer,
            IEventFacade eventFacade,
            ILinkedDevicesService linkedDevicesService,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            ICommandFactory commandFactory,
            ILogger<MeshnetSentInvitationsListViewModel> logger)
        {
            _meshnetServiceInvites = meshnetServiceInvites;
            _translationProvider = translationProvider;
            _messageBoxesHandler = messageBoxesHandler;
            _meshnetErrorInformer = meshnetErrorInformer;
            _eventFacade = eventFacade;
            _linkedDevicesService = linkedDevicesService;
            _documentationUrlsHandler = documentationUrlsHandler;
            _commandFactory = commandFactory;
            _logger = logger;
            // Attached before any item is added, so the empty flag tracks every later clear and
            // refill.
            SentInviteModels.CollectionChanged += InviteModelsOnCollectionChanged;
            // Dispose removes this same method group. Delegates built from the same method on the
            // same instance compare equal, so the removal matches this registration.
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

            // With the list still empty, BadgeValue is 0 and HideBadge is true until the first
            // update event fills the list.
            BadgeValue = SentInvitesCount;
            HideBadge = BadgeValue == 0;

            // The factory receives the command's name and CancelInvite. CancelInvite's second
            // parameter is the cancellation token that it hands to its analytics publishes.
            CancelInviteCommand = _commandFactory.Create<MeshnetInvitation>(
                nameof(CancelInviteCommand),
                CancelInvite);
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }

        public async Task OpenLinkingExternalDevicesPage()
        {
            _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.SentInvitationLinkExternalDeviceHyperlinkClicked));
            await _documentationUrlsHandler.OpenLinkingExternalDevicesPage();
        }

        /// <summary>
        /// Every path logs a journey event and publishes analytics. Only a confirming answer
        /// reaches the service, and only a successful status leads to a list refresh.
        /// </summary>
        public async Task CancelInvite(MeshnetInvitation model, CancellationToken ct)
        {
            _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.SentInvitationCancelClicked));
            // The prompt view is recorded before the dialog opens, so it is counted even when the
            // user keeps the invitation.
            await _eventFacade.PublishAsync(
                new AnalyticsEvent(
                    UIAnalyticItemType.CancelInvitePromptScreenView,
                    "cancel_invitation_prompt",
                    "link_devices_screen"),
                ct);

            // A false result is treated as keeping the invitation: the keep analytics event and
            // journey log are sent, then the method returns without calling the service.
            if (!await _messageBoxesHandler.ShowYesNoDialog(
                TranslationKeys.MeshnetCancelInvitePromptTitle.GetEnumValue(),
                TranslationKeys.MeshnetCancelInvitePromptMessage.GetEnumValue(),
                TranslationKeys.MeshnetCancel.GetEnumValue(),
                TranslationKeys.MeshnetKeepInvite.GetEnumValue(),
                true))
            {
                await _eventFacade.PublishAsync(
                    new AnalyticsEvent(
                        UIAnalyticItemType.ButtonClick,
                        "keep_invitation",
                        "cancel_invitation_prompt"),
                    ct);
                _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.MeshnetCancelInvitationKeepButtonClicked));
                return;
            }

            await _eventFacade.PublishAsync(
                new AnalyticsEvent(
                    UIAnalyticItemType.ButtonClick,
                    "cancel_invitation",
                    "cancel_invitation_prompt"),
                ct);
            _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.MeshnetCancelInvitationButtonClicked));
            // The service identifies the invitation only by its token.
            MeshnetReturnStatus status = await _meshnetServiceInvites.CancelInvite(model.Token);

            // The error informer decides whether the status counts as success for
            // FailedToCancelInvitation. On failure nothing more happens here, and the list stays
            // as it is.
            if (_meshnetErrorInformer.ValidateIfSuccess(
                status,
                MeshnetErrorType.FailedToCancelInvitation,
                true))
            {
                // The list is not edited locally; the cancelled invitation disappears only when
                // SentInviteModels is refilled by a later update.
                await _eventFacade.PublishAsync(new RefreshMeshnetInvitationList(), ct);
            }
        }

        public Task Handle(MeshnetUpdateInvitations message, CancellationToken cancellationToken)
        {
            // The list is cleared first, so invitations the service no longer lists drop out; it
            // is then refilled and recounted. For example, two sent invitations give BadgeValue 2
            // and HideBadge false, while an empty result gives 0 and true.
            IsListLoading = true;
            SentInviteModels.Clear();
            SentInviteModels.AddRange(_linkedDevicesService.SentInvites);
            BadgeValue = SentInvitesCount;
            HideBadge = BadgeValue == 0;
            IsListLoading = false;
            return Task.CompletedTask;
        }

        private void InviteModelsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            IsListEmpty = SentInviteModels.Count == 0;
        }

        /// <summary>
        /// Counts the displayed collection, which after Handle matches the number copied from the
        /// service.
        /// </summary>
        private int SentInvitesCount => SentInviteModels.Count;

        /// <summary>
        /// Raising the notification for Name is enough because its getter re-reads the translation
        /// each time.
        /// </summary>
        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Name));
        }
    }
}
