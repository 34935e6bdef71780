/*
 * Hosts the received and sent invitation lists as tabs of a one-active conductor and logs a
 * user-journey event whenever the selected tab index changes. The index is plain state set from
 * the view. The class listens to its own PropertyChanged and maps index 0 to the received tab and
 * index 1 to the sent tab, an order fixed by OnInitializeAsync.
 */
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.Lists.LinkDevices;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Meshnet.App.ViewModels.OldMeshnet.LinkDevices;

internal class OldMeshnetLinkedDevicesTabContainerViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly OldMeshnetReceivedInvitationsListViewModel _receivedInvitations;
    private readonly OldMeshnetSentInvitationsListViewModel _sentInvitations;
    private readonly ILogger<OldMeshnetLinkedDevicesTabContainerViewModel> _logger;
    private int _tabIndex;

    public int SelectedIndex
    {
        get => _tabIndex;
        set
        {
            // Reassigning the current index raises nothing, so nothing is logged. Because the
            // field starts at 0, selecting the received tab at start logs no click.
            if (_tabIndex == value)
            {
                return;
            }

            _tabIndex = value;
            NotifyOfPropertyChange(nameof(SelectedIndex));
        }
    }

    public OldMeshnetLinkedDevicesTabContainerViewModel(
        OldMeshnetReceivedInvitationsListViewModel receivedInvitations,
        OldMeshnetSentInvitationsListViewModel sentInvitations,
        ILogger<OldMeshnetLinkedDevicesTabContainerViewModel> logger)
    {
        _receivedInvitations = receivedInvitations;
        _sentInvitations = sentInvitations;
        _logger = logger;
        PropertyChanged += HandlePropertyChanged;
    }

    protected override Task OnInitializeAsync(CancellationToken cancellationToken)
    {
        // Received goes first so its position matches case 0 in RaiseMeshnetTabEvents. Swapping
        // the order here would swap the logged events.
        base.Items.AddRange([_receivedInvitations, _sentInvitations]);
        return Task.CompletedTask;
    }

    private void HandlePropertyChanged(object? sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(SelectedIndex))
        {
            RaiseMeshnetTabEvents(SelectedIndex);
        }
    }

    private void RaiseMeshnetTabEvents(int value)
    {
        // Any index other than 0 or 1, such as -1, logs nothing.
        switch (value)
        {
            case 0:
                _logger.LogUserJourneyEvent(nameof(UserJourney.LinkedDevicesReceivedInvitationsTabClicked));
                break;
            case 1:
                _logger.LogUserJourneyEvent(nameof(UserJourney.LinkedDevicesSentInvitationsTabClicked));
                break;
        }
    }
}
