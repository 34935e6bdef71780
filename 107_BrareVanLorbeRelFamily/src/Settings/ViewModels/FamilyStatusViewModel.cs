/*
 * Shows family availability on a settings view: both properties read live from the injected
 * availability source, and each handled FamilyAvailabilityChanged event raises change
 * notifications for both.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Availability;
using BrareVan.LorbeRel.Family.Models;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;

namespace BrareVan.LorbeRel.Family.Settings.ViewModels;

internal sealed class FamilyStatusViewModel : PropertyChangedBase, IAvailabilityState, IEventHandler<FamilyAvailabilityChanged>
{
    private readonly IFamilyAvailability _availability;

    public FamilyStatusViewModel(IFamilyAvailability availability)
    {
        _availability = availability;
    }

    public bool IsAvailable => _availability.IsEnabled;

    public FamilyMembership Membership => _availability.Membership;

    public Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        // The properties cache nothing, so these notifications are what make bindings re-read the
        // current values; without them the view stays stale.
        NotifyOfPropertyChange(nameof(IsAvailable));
        NotifyOfPropertyChange(nameof(Membership));
        return Task.CompletedTask;
    }
}
