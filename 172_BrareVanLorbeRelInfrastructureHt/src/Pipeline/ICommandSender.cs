/*
 * Asynchronously sends a request command, given a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline;

internal interface ICommandSender
{
    Task Send(HttpRequestCommand request, CancellationToken ct);
}
