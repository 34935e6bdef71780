/*
 * Measures how long the rest of the chain takes and stores it as the HTTP request duration; if a
 * later handler throws, no duration is recorded.
 */
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timing;

internal class HttpRequestCallingTimingBehavior : BaseHttpHandler
{
    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        var stopwatch = Stopwatch.StartNew();

        await Next(request, ct).ConfigureAwait(false);

        stopwatch.Stop();

        request.State.Properties.HttpRequestDuration = stopwatch.Elapsed;
    }
}
