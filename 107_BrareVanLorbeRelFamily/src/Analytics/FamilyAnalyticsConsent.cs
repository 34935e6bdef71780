/*
 * Reacts to each family availability change by calling the analytics rejection's RejectAll with
 * whether the user currently has a family membership.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Family.Availability;
using LorbeRel.Infrastructure.Analytics;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Family.Analytics;

internal sealed class FamilyAnalyticsConsent : IEventHandler<FamilyAvailabilityChanged>
{
    private readonly IFamilyAvailability availability;
    private readonly IAnalyticsRejection rejection;

    public FamilyAnalyticsConsent(
        IFamilyAvailability availability,
        IAnalyticsRejection rejection)
    {
        this.availability = availability;
        this.rejection = rejection;
    }

    public Task Handle(FamilyAvailabilityChanged notification, CancellationToken cancellationToken)
    {
        // Reads the membership when the event is handled. A null membership, whether not yet known
        // or truly absent, passes false.
        rejection.RejectAll(availability.Membership is not null);
        return Task.CompletedTask;
    }
}
