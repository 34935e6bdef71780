/*
 * A link in a handler chain: each handler processes a command and holds a settable next handler
 * that it can pass work to.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

internal interface IHttpProcessorHandler
{
    Task Handle(HttpRequestCommand command, CancellationToken ct);
    IHttpProcessorHandler NextHandler { get; set; }
}
