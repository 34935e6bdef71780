/*
 * Drives the Link Devices screen. It owns the invitation tab container, exposes breadcrumb data
 * for navigation, and turns button clicks into logged user-journey events plus messages on the
 * in-process event facade. Neither click handler opens a modal itself. Each publishes a message
 * for another subscriber to act on, and InviteDevice awaits its analytics event before the modal
 * message.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.UI.Localization;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.LinkDevices;

internal class OldMeshnetLinkedDevicesMainViewModel : Screen, IBreadcrumb
{
    private readonly IEventFacade _eventFacade;
    private readonly ILogger<OldMeshnetLinkedDevicesMainViewModel> _logger;
    private IBreadcrumb? _parentCrumb;

    public OldMeshnetLinkedDevicesTabContainerViewModel LinkedDevicesTabContainer { get; }

    public IBreadcrumb? ParentCrumb
    {
        get => _parentCrumb;
        set
        {
            // Equals handles null on both sides, so setting an already-null parent to null raises
            // no notification.
            if (Equals(_parentCrumb, value))
            {
                return;
            }

            _parentCrumb = value;
            NotifyOfPropertyChange(nameof(ParentCrumb));
        }
    }

    public string Title
    {
        // Title is always the translated text. The setter stores nothing and only raises a
        // notification when given a different string, which makes bindings re-read the
        // translation.
        get => TranslationKeys.LinkDevices.GetEnumValue();
        set
        {
            if (string.Equals(Title, value, StringComparison.Ordinal))
            {
                return;
            }

            NotifyOfPropertyChange(nameof(Title));
        }
    }

    public OldMeshnetLinkedDevicesMainViewModel(
        OldMeshnetLinkedDevicesTabContainerViewModel linkedDevicesTabContainer,
        IEventFacade eventFacade,
        ILogger<OldMeshnetLinkedDevicesMainViewModel> logger)
    {
        LinkedDevicesTabContainer = linkedDevicesTabContainer;
        // ConductWith ties the container's activation, deactivation and closing to this screen, so
        // activating this screen is what runs the container's OnInitializeAsync.
        LinkedDevicesTabContainer.ConductWith(this);
        _eventFacade = eventFacade;
        _logger = logger;
    }

    public async Task InviteDevice()
    {
        _logger.LogUserJourneyEvent(nameof(UserJourney.MeshnetInviteDevicesClicked));

        await _eventFacade.Publish(new AnalyticsEvent(UIAnalyticItemType.Button, "send_invitation", "link_devices_screen", null));
        await _eventFacade.Publish(new ShowMeshnetInviteModal());
    }

    public async Task OpenLearnMorePopup()
    {
        _logger.LogUserJourneyEvent(nameof(UserJourney.LinkYourOwnDeviceLearnMoreClicked));

        await _eventFacade.Publish(new ShowMeshnetInviteLearnMoreModal());
    }
}
