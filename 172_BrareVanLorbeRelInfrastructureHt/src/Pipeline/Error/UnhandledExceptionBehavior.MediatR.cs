/*
 * Outer guard that turns any exception thrown further down the pipeline into an UnknownError
 * recorded on the request, with the exception attached. The caller then gets default instead of an
 * exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Error
{
    internal class UnhandledExceptionBehavior<TRequest, TResponse> : IPipelineBehavior<TRequest, TResponse>
          where TRequest : HttpRequestCommand
    {
        public async Task<TResponse> Handle(TRequest request, CancellationToken ct, RequestHandlerDelegate<TResponse> next)
        {
            // The catch is for Exception, so cancellations and timeouts thrown below are also
            // recorded as UnknownError rather than rethrown.
            try
            {
                return await next().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                request.SetError(ErrorType.UnknownError, ex);
            }

            // Only a failure returns default.
            return default;
        }
    }
}
