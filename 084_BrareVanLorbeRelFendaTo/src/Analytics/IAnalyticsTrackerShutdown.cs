/*
 * Contract for stopping the analytics tracker with a caller-supplied cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.FendaTo.Analytics;

public interface IAnalyticsTrackerShutdown
{
    Task ShutDown(CancellationToken ct);
}
