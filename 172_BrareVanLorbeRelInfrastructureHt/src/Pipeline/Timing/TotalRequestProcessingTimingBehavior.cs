/*
 * Measures the time spent in the rest of the chain, covering whatever handlers come after this
 * one, and stores it as the total processing duration; an exception from them skips the
 * assignment.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timing;

internal class TotalRequestProcessingTimingBehavior : BaseHttpHandler
{
    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        var stopwatch = Stopwatch.StartNew();

        await Next(request, ct).ConfigureAwait(false);

        stopwatch.Stop();

        request.State.Properties.TotalProcessingDuration = stopwatch.Elapsed;
    }
}
