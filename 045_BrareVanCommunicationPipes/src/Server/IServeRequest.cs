/*
 * Handler contract: IsFit decides whether a handler takes a request, and Serve answers it given a
 * timeout and a token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.Communication.Pipes.Server
{
    public interface IServeRequest<T, R>
    {
        bool IsFit(T request);

        Task<R> Serve(T request, TimeSpan timeout, CancellationToken ct);
    }
}
