/*
 * Hosts the linked-devices page. It holds the tab container and ties it to this screen's
 * lifecycle, and it turns two button actions into user-journey log entries and in-process messages
 * published through the event facade. ParentCrumb keeps the breadcrumb link to the page above.
 * Title is read from a translation key on every access rather than stored.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using RalsaFen.Controls.Controls.Navigation;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.Messages.Meshnet;
using BrareVan.LorbeRel.Meshnet.App.Models;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;
using BrareVan.UI.Localization.Interfaces;
using BrareVan.UI.Localization.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.LinkDevices
{
    internal class MeshnetLinkedDevicesMainViewModel :
        Screen,
        IBreadcrumb
    {
        private readonly IEventFacade _eventFacade;
        private readonly ILogger<MeshnetLinkedDevicesMainViewModel> _logger;

        private IBreadcrumb? parentCrumb;

        public MeshnetLinkedDevicesTabContainerViewModel LinkedDevicesTabContainer { get; }

        /// <summary>
        /// Assigning an equal value returns early, so bindings are notified only when the parent
        /// breadcrumb really changes.
        /// </summary>
        public IBreadcrumb? ParentCrumb
        {
            get => parentCrumb;
            set
            {
                if (Equals(parentCrumb, value))
                {
                    return;
                }

                parentCrumb = value;
                NotifyOfPropertyChange(nameof(ParentCrumb));
            }
        }

        /// <summary>
        /// The getter re-reads the translated text each time, so the setter stores nothing. A
        /// different value only raises a notification that makes bindings fetch the text again.
        /// </summary>
        public new string Title
        {
            get => TranslationKeys.MeshnetLinkDeviceViewTitle.GetEnumValue();
            set
            {
                if (string.Equals(Title, value, StringComparison.Ordinal))
                {
                    return;
                }

                NotifyOfPropertyChange(nameof(Title));
            }
        }

        public MeshnetLinkedDevicesMainViewModel(
            MeshnetLinkedDevicesTabContainerViewModel linkedDevicesTabContainer,
            IEventFacade eventFacade,
            ILogger<MeshnetLinkedDevicesMainViewModel> logger)
        {
            LinkedDevicesTabContainer = linkedDevicesTabContainer;
            // ConductWith ties the container's activation, deactivation and closing to this
            // screen, so the container's OnInitializeAsync, which fills its tabs, runs once this
            // page is activated.
            LinkedDevicesTabContainer.ConductWith(this);
            _eventFacade = eventFacade;
            _logger = logger;
        }

        public async Task InviteDevice()
        {
            _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.MeshnetInviteDevicesClicked));
            // Both publishes are awaited in turn: the click goes out as an analytics event first,
            // then the message asking for the invite modal is published.
            await _eventFacade.PublishAsync(
                new AnalyticsEvent(
                    UIAnalyticItemType.ButtonClick,
                    "send_invitation",
                    "link_devices_screen"));
            await _eventFacade.PublishAsync(new ShowMeshnetInviteModal());
        }

        public async Task OpenLearnMorePopup()
        {
            _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.LinkYourOwnDeviceLearnMoreClicked));
            await _eventFacade.PublishAsync(new ShowMeshnetInviteLearnMoreModal());
        }
    }
}
