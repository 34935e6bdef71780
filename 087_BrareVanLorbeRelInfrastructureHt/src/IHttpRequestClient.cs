/*
 * Sends an HttpRequestQuery asynchronously and yields its HttpRequestResult; callers here must
 * supply the token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.Http.Client;
public interface IHttpRequestClient
{
    Task<HttpRequestResult> Execute(HttpRequestQuery query, CancellationToken ct);
}
