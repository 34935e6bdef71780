using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;

namespace BrareVan.Communication.Pipes.PubSub
{
    public interface IQuerySource
    {
        /// <summary>
        /// Kept only so old callers fail to compile.
        /// </summary>
        [Obsolete("use other overload of the query.", error: true)]
        Task<T> Query<T>(IQueryRequest<T> request, CancellationToken ct);

        /// <param name="toException">
        /// Convert pipes' internal error types to other error types.</param>
        Task<R> Query<T, R>(T request, Func<PipeError, Exception> toException, CancellationToken ct);
    }
}
