/*
 * Keeps a tab's list of received meshnet invitations in step with the linked-devices service and
 * shows a number badge for that tab. Each MeshnetUpdateInvitations message replaces the whole list
 * with the service's current ReceivedInvites and recomputes the badge from the new count. A
 * CollectionChanged handler keeps IsReceivedListEmpty matching the list after every change. The
 * tab name is read from translations on each get, and a language-change subscription taken in the
 * constructor and released in Dispose tells bindings to re-read it. Responding to an invite only
 * publishes a message asking for the accept modal.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls;
using RalsaFen.Controls.Controls.Icons;
using RalsaFen.Controls.Controls.Tab;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.UIServices.Meshnet.LinkedDevices;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Utilities;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using BrareVan.UI.Localization.Extensions;
using BrareVan.UI.Localization.Interfaces;
using LorbeRel.Resources;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.Lists.LinkDevices;

internal class OldMeshnetReceivedInvitationsListViewModel
    : Screen,
        IUiEventHandler<MeshnetUpdateInvitations>,
        ITabItemWithNumberBadge,
        IDisposable
{
    private readonly ITranslationProvider _translationProvider;
    private readonly IEventFacade _eventFacade;
    private readonly ILinkedDevicesService _linkedDevicesService;
    private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
    private readonly ILogger<OldMeshnetReceivedInvitationsListViewModel> _logger;

    private bool _showIcon;
    private IconTypes _iconType;
    private string _toolTipText = string.Empty;
    /// <summary>
    /// Starts as Error, and nothing in this class changes it, so it keeps that value unless a
    /// binding or caller sets BadgeState.
    /// </summary>
    private State _badgeState = State.Error;
    private bool _badgeIsHidden;
    private int _badgeValue;
    private bool _hideBadge;
    /// <summary>
    /// Starts true because ReceivedInviteModels starts empty; after that the CollectionChanged
    /// handler recomputes it.
    /// </summary>
    private bool _isReceivedListEmpty = true;
    private bool _isListLoading;

    public string AutomationId => "MeshnetReceivedInvitesTab";

    public string Name
    {
        // The getter always returns the current translation, so the setter stores nothing and only
        // raises a change notification when the given value differs from that translation.
        get => TranslationKeys.ReceivedMeshnetRequestsTabName.GetEnumValue();
        set
        {
            if (string.Equals(Name, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange();
        }
    }

    public bool ShowIcon
    {
        get => _showIcon;
        set
        {
            if (_showIcon == value)
            {
                return;
            }

            _showIcon = value;
            NotifyOfPropertyChange();
        }
    }

    public IconTypes IconType
    {
        get => _iconType;
        set
        {
            if (_iconType == value)
            {
                return;
            }

            _iconType = value;
            NotifyOfPropertyChange();
        }
    }

    public string ToolTipText
    {
        get => _toolTipText;
        set
        {
            if (string.Equals(_toolTipText, value, StringComparison.Ordinal))
            {
                return;
            }

            _toolTipText = value;
            NotifyOfPropertyChange();
        }
    }

    public State BadgeState
    {
        get => _badgeState;
        set
        {
            if (_badgeState == value)
            {
                return;
            }

            _badgeState = value;
            NotifyOfPropertyChange();
        }
    }

    public bool BadgeIsHidden
    {
        get => _badgeIsHidden;
        set
        {
            if (_badgeIsHidden == value)
            {
                return;
            }

            _badgeIsHidden = value;
            NotifyOfPropertyChange();
        }
    }

    public int BadgeValue
    {
        get => _badgeValue;
        set
        {
            if (_badgeValue == value)
            {
                return;
            }

            _badgeValue = value;
            NotifyOfPropertyChange();
        }
    }

    public bool HideBadge
    {
        get => _hideBadge;
        set
        {
            if (_hideBadge == value)
            {
                return;
            }

            _hideBadge = value;
            NotifyOfPropertyChange();
        }
    }

    public ObservableCollection<MeshnetInvitation> ReceivedInviteModels { get; } = new();

    public bool IsReceivedListEmpty
    {
        get => _isReceivedListEmpty;
        set
        {
            if (_isReceivedListEmpty == value)
            {
                return;
            }

            _isReceivedListEmpty = value;
            NotifyOfPropertyChange();
        }
    }

    public bool IsListLoading
    {
        get => _isListLoading;
        set
        {
            if (_isListLoading == value)
            {
                return;
            }

            _isListLoading = value;
            NotifyOfPropertyChange();
        }
    }

    public OldMeshnetReceivedInvitationsListViewModel(
        ITranslationProvider translationProvider,
        IEventFacade eventFacade,
        ILinkedDevicesService linkedDevicesService,
        IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
        ILogger<OldMeshnetReceivedInvitationsListViewModel> logger)
    {
        _translationProvider = translationProvider;
        _eventFacade = eventFacade;
        _linkedDevicesService = linkedDevicesService;
        _documentationUrlsHandler = documentationUrlsHandler;
        _logger = logger;

        // Subscribed before anything fills the collection, so IsReceivedListEmpty follows every
        // later change.
        ReceivedInviteModels.CollectionChanged += InviteModelsOnCollectionChanged;

        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);

        // The collection is still empty here, so BadgeValue stays 0 and HideBadge becomes true
        // until the first MeshnetUpdateInvitations arrives.
        BadgeValue = ReceivedInvitesCount;
        HideBadge = BadgeValue == 0;
    }

    public async Task OpenLinkingExternalDevicesPage()
    {
        _logger.LogUserJourneyEvent("ReceivedInvitationLinkExternalDeviceHyperlinkClicked");
        await _documentationUrlsHandler.OpenLinkingExternalDevicesPage();
    }

    public void Dispose()
    {
        // Releases the language-change subscription taken in the constructor, so Name
        // notifications stop after disposal.
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }

    public async Task ViewInvite(MeshnetInvitation model)
    {
        _logger.LogUserJourneyEvent("MeshnetLinkDeviceRespondButtonClicked");
        // Only the invite's email and token are passed on; whoever handles
        // ShowMeshnetAcceptInviteModal shows the modal and handles the response.
        await _eventFacade.Publish(new ShowMeshnetAcceptInviteModal(model.Email, model.Token));
    }

    /// <summary>
    /// The message's contents are not read; invites are always re-read from the linked-devices
    /// service. IsListLoading goes true and back to false within this one synchronous call. The
    /// badge follows the new count: three received invites give BadgeValue 3 and HideBadge false,
    /// none give 0 and true.
    /// </summary>
    public Task Handle(MeshnetUpdateInvitations message, CancellationToken cancellationToken)
    {
        IsListLoading = true;
        // Clearing first drops invites no longer in the service's list; IsReceivedListEmpty reads
        // true until the refill adds items.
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

    private int ReceivedInvitesCount => ReceivedInviteModels.Count;

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        // Name's getter already reads the new language, so raising the notification is enough for
        // bindings to show it.
        NotifyOfPropertyChange(nameof(Name));
    }
}
