/*
 * Sends an authorized GET to the v1/users/referrals endpoint and turns the processor's response
 * into a Result. The request asks for an error response body, so a failure can carry the server's
 * message and code into the failed result.
 */
#nullable enable
using System.Net.Http;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;

namespace BrareVan.LorbeRel.Security.UI.Referrals;

public class ReferralsUrlApiClient : IReferralsUrlApiClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public ReferralsUrlApiClient(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<Result<ReferAFriendUrl>> GetReferAFriendLink()
    {
        var request = HttpRequestCommandFactory.CreateAuthorized("v1/users/referrals", HttpMethod.Get).WithErrorResponse();

        var result = await _httpRequestProcessor.Execute<ReferAFriendUrl>(request).ConfigureAwait(false);

        // On failure, a missing error body gives an empty message and code -1. The third argument
        // is always an empty string.
        return
            result.IsSuccess
            ? Result.Ok<ReferAFriendUrl>(result.Data)
            : Result.Fail<ReferAFriendUrl>(result.ErrorResponse?.Message ?? string.Empty, result.ErrorResponse?.Code ?? -1, "");
    }
}
