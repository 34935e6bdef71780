/*
 * Wraps the rest of the handler chain in audit callbacks. Each registered reporter gets
 * BeforeExecution with the request, then the chain continues through Next, then each reporter gets
 * AfterExecution in the same order.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

internal class AuditBehavior : BaseHttpHandler
{
    private readonly IEnumerable<IExecutionReporter> _auditReporters;

    public AuditBehavior(IEnumerable<IExecutionReporter> auditReporters) => _auditReporters = auditReporters;

    public override async Task Handle(HttpRequestCommand request, CancellationToken ct)
    {
        foreach (var auditReporter in _auditReporters)
        {
            auditReporter.BeforeExecution(request);
        }

        await Next(request, ct).ConfigureAwait(false);

        // This loop runs only if the downstream handlers complete without throwing, so a request
        // that fails gets no AfterExecution calls.
        foreach (var auditReporter in _auditReporters)
        {
            auditReporter.AfterExecution(request);
        }
    }
}
