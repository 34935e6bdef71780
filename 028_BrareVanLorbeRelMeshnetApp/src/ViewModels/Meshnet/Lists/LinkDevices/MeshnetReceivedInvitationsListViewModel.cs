/*
 * Backs the received-invitations tab: it keeps an observable list of invitations, the tab badge
 * count, and the empty and loading flags the view binds to. The list is replaced only when a
 * MeshnetUpdateInvitations event arrives, by copying ReceivedInvites from the linked devices
 * service. The badge and the empty flag are then derived from the collection's count. Responding
 * to an invitation publishes a message asking for the accept modal. The tab name is re-read on
 * language changes through a handler that Dispose unregisters.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.Service;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Resources;
using LorbeRel.Shared;
using State = RalsaFen.Controls.Controls.State;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists.LinkDevices
{
    internal class MeshnetReceivedInvitationsListViewModel :
        Screen,
        ITabItemWithNumberBadge,
        IUiEventHandler<MeshnetUpdateInvitations>,
        IDisposable
    {
        private readonly ITranslationProvider _translationProvider;
        private readonly IEventFacade _eventFacade;
        private readonly ILinkedDevicesService _linkedDevicesService;
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly ILogger<MeshnetReceivedInvitationsListViewModel> _logger;

        public string AutomationId => "MeshnetReceivedInvitesTab";

        /// <summary>
        /// The name comes from a translation key on every read, so the setter stores nothing. It
        /// only notifies bindings when a different value is assigned.
        /// </summary>
        public new string Name
        {
            get => TranslationKeys.MeshnetReceivedInvitesTabName.GetEnumValue();
            set
            {
                if (string.Equals(Name, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange(nameof(Name));
            }
        }

        /// <summary>
        /// Holds the invitations shown in the list. It is cleared and refilled as a whole on each
        /// update rather than changed item by item.
        /// </summary>
        public ObservableCollection<MeshnetInvitation> ReceivedInviteModels { get; } = new();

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
        /// Starts as State.Inactive, and no member of this class changes it.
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

        /// <summary>
        /// Starts true because the collection is empty at construction. After that, the
        /// CollectionChanged handler keeps it in step.
        /// </summary>
        public bool IsReceivedListEmpty
        {
            get => isReceivedListEmpty;
            set
            {
                if (isReceivedListEmpty == value)
                {
                    return;
                }

                isReceivedListEmpty = value;
                NotifyOfPropertyChange(nameof(IsReceivedListEmpty));
            }
        }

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

        private bool showIcon;
        private IconTypes iconType;
        private bool badgeIsHidden;
        private int badgeValue;
        private bool hideBadge;
        private bool isListLoading;
        private string toolTipText = string.Empty;
        private State badgeState = State.Inactive;
        private bool isReceivedListEmpty = true;

        public MeshnetReceivedInvitationsListViewModel(
            ITranslationProvider translationProvider,
            IEventFacade eventFacade,
            ILinkedDevicesService linkedDevicesService,
            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
            ILogger<MeshnetReceivedInvitationsListViewModel> logger)
        {
            _translationProvider = translationProvider;
            _eventFacade = eventFacade;
            _linkedDevicesService = linkedDevicesService;
            _documentationUrlsHandler = documentationUrlsHandler;
            _logger = logger;
            // The handler is attached before any item is added, so the empty flag follows every
            // later change, including the clear and refill in Handle.
            ReceivedInviteModels.CollectionChanged += InviteModelsOnCollectionChanged;
            // Registers HandleLanguageChanged so the translated tab name updates at runtime.
            // Dispose removes the same method group, and the removal matches because delegates
            // built from one method on one instance compare equal.
            _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

            // The collection is still empty here, so BadgeValue is 0 and HideBadge becomes true
            // until the first update arrives.
            BadgeValue = ReceivedInvitesCount;
            HideBadge = BadgeValue == 0;
        }

        public async Task OpenLinkingExternalDevicesPage()
        {
            _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.ReceivedInvitationLinkExternalDeviceHyperlinkClicked));
            await _documentationUrlsHandler.OpenLinkingExternalDevicesPage();
        }

        public void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
        }

        /// <summary>
        /// Only the invitation's email and token go into the modal message; the model itself is not
        /// passed on.
        /// </summary>
        public async Task ViewInvite(MeshnetInvitation model)
        {
            _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.MeshnetLinkDeviceRespondButtonClicked));
            await _eventFacade.PublishAsync(new ShowMeshnetAcceptInviteModal(model.Email, model.Token));
        }

        public Task Handle(MeshnetUpdateInvitations message, CancellationToken cancellationToken)
        {
            // Clear empties the list first, so invitations the service no longer reports
            // disappear; the badge is then recomputed from the new count. For example, three
            // received invitations give BadgeValue 3 and HideBadge false, while none give 0 and
            // true.
            IsListLoading = true;
            ReceivedInviteModels.Clear();
            ReceivedInviteModels.AddRange(_linkedDevicesService.ReceivedInvites);
            BadgeValue = ReceivedInvitesCount;
            HideBadge = BadgeValue == 0;
            IsListLoading = false;
            return Task.CompletedTask;
        }

        private void InviteModelsOnCollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            IsReceivedListEmpty = ReceivedInviteModels.Count == 0;
        }

        /// <summary>
        /// Reads the observable collection, so the badge counts what is displayed.
        /// </summary>
        private int ReceivedInvitesCount => ReceivedInviteModels.Count;

        /// <summary>
        /// Name's getter re-reads the translation, so raising the change notification is enough for
        /// bindings to show the new language.
        /// </summary>
        private void HandleLanguageChanged(object? sender, EventArgs e)
        {
            NotifyOfPropertyChange(nameof(Name));
        }
    }
}
