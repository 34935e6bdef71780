/*
 * Executes an HTTP request command and returns a non-generic HttpRequestResult, unlike the typed
 * Execute that TokenRenewer calls on IHttpRequestProcessor.
 */
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Minimal;

public interface IMinimalHttpRequestProcessor
{
    Task<HttpRequestResult> Execute(HttpRequestCommand command, CancellationToken token);
}
