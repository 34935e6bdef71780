using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

/// <summary>
/// This class serves the purpose to hide NextHandler behind protected Next method
/// </summary>
internal abstract class BaseHttpHandler : IHttpProcessorHandler
{
    public abstract Task Handle(HttpRequestCommand command, CancellationToken ct);
    /// <summary>
    /// This must be assigned before Handle calls Next; otherwise Next fails when it dereferences
    /// null.
    /// </summary>
    public IHttpProcessorHandler NextHandler { get; set; } = null!;

    protected Task Next(HttpRequestCommand command, in CancellationToken ct) => NextHandler.Handle(command, ct);
}
