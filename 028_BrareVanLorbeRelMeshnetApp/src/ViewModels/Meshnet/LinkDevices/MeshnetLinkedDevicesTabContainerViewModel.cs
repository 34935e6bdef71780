/*
 * Hosts the received and sent invitation tabs in a conductor that keeps one item active, and logs
 * a user-journey event whenever the selected tab index changes. The tabs are added on first
 * initialization. The container listens to its own PropertyChanged event, so any SelectedIndex
 * assignment, whether from a binding or from code, reaches the logging switch.
 */
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.Lists.LinkDevices;
using BrareVan.LorbeRel.Meshnet.Contracts.Messages;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.Meshnet.LinkDevices
{
    internal class MeshnetLinkedDevicesTabContainerViewModel
        : Conductor<Screen>.Collection.OneActive
    {
        private readonly MeshnetReceivedInvitationsListViewModel _receivedInvitations;
        private readonly MeshnetSentInvitationsListViewModel _sentInvitations;
        private readonly ILogger<MeshnetLinkedDevicesTabContainerViewModel> _logger;

        private int selectedIndex;

        /// <summary>
        /// Assigning the current value returns early, so selecting the same tab again neither
        /// notifies nor logs a second event.
        /// </summary>
        public int SelectedIndex
        {
            get => selectedIndex;
            set
            {
                if (selectedIndex == value)
                {
                    return;
                }

                selectedIndex = value;
                NotifyOfPropertyChange(nameof(SelectedIndex));
            }
        }

        public MeshnetLinkedDevicesTabContainerViewModel(
            MeshnetReceivedInvitationsListViewModel receivedInvitations,
            MeshnetSentInvitationsListViewModel sentInvitations,
            ILogger<MeshnetLinkedDevicesTabContainerViewModel> logger)
        {
            _receivedInvitations = receivedInvitations;
            _sentInvitations = sentInvitations;
            _logger = logger;
            PropertyChanged += OnPropertyChanged;
        }

        protected override Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            // The order here fixes what SelectedIndex means: index 0 is the received list and
            // index 1 the sent list. This matches the two cases in RaiseMeshnetTabEvents.
            Items.AddRange(
                new Screen[]
                {
                    _receivedInvitations,
                    _sentInvitations,
                });
            return Task.CompletedTask;
        }

        private void OnPropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedIndex))
            {
                RaiseMeshnetTabEvents(SelectedIndex);
            }
        }

        /// <summary>
        /// Any other index, such as -1 when nothing is selected, falls through the switch and logs
        /// nothing.
        /// </summary>
        private void RaiseMeshnetTabEvents(int value)
        {
            switch (value)
            {
                case 0:
                    _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.LinkedDevicesReceivedInvitationsTabClicked));
                    break;
                case 1:
                    _logger.LogUserJourneyEvent(nameof(IMeshnetTracker.LinkedDevicesSentInvitationsTabClicked));
                    break;
            }
        }
    }
}
