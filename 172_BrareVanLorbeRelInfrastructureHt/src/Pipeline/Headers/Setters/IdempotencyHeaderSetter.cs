/*
 * Adds an idempotency header with the request's idempotency key as text, but only when the key has
 * a value; otherwise the headers are left unchanged.
 */
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers.Setters;

internal class IdempotencyHeaderSetter : IRequestHeaderSetter
{
    public Task Process(HttpRequestCommand requestCommand)
    {
        if (requestCommand.IdempotencyKey.HasValue)
        {
            requestCommand.PreparedRequest.Headers.SetIdempotency(requestCommand.IdempotencyKey.ToString());
        }

        return Task.CompletedTask;
    }
}
