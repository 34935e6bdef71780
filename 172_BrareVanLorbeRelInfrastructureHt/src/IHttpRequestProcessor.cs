/*
 * Executes a request command asynchronously and returns either an untyped result or one typed as
 * T. The cancellation token is optional and defaults to none.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

namespace BrareVan.LorbeRel.Infrastructure.Http;

public interface IHttpRequestProcessor
{
    Task<HttpRequestResult> Execute(HttpRequestCommand command, CancellationToken token = default);
    Task<HttpRequestResult<T>> Execute<T>(HttpRequestCommand command, CancellationToken token = default);
}
