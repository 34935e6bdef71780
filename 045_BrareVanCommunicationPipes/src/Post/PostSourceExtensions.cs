/*
 * Posts a message that gets no reply: it calls PostTuple with a new Guid, Unit as the response
 * type and null as the third argument.
 */
using BrareVan.Communication.Pipes.Common;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Post;

public static class PostSourceExtensions
{
    public static Task<Result<Unit, PipeError>> Post<TRequest>(this IPostSource source,
        TRequest data,
        CancellationToken ct)
    {
        return source.PostTuple<TRequest, Unit>(Guid.NewGuid(), data, null, ct);
    }
}
