/*
 * Queues family events and feature states, then sends pending ones on demand.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Family.Events;

internal interface IFamilyEventReporter
{
    void Report(FamilyEvent familyEvent);

    void ReportState(FamilyFeature feature, bool isOn);

    Task SendPending(CancellationToken cancellationToken);
}
