/*
 * Triggers an asynchronous report of family totals.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Family.Events;

internal interface IFamilyTotalsSource
{
    Task ReportCounts(CancellationToken cancellationToken);
}
