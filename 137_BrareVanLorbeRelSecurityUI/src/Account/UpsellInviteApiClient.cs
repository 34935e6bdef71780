using System.Net.Http;
using BrareVan.LorbeRel.Infrastructure.Http;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using LorbeRel.Core.Interfaces.Upsell;
using LorbeRel.Core.Models.UpSell;

namespace BrareVan.LorbeRel.Security.UI.Account;

/// <summary>Asks the user API to e-mail the signed-in user an invite to the VPN application.</summary>
internal class UpsellInviteApiClient : IUpsellInviteApiClient
{
    private readonly IHttpRequestProcessor _httpRequestProcessor;

    public UpsellInviteApiClient(IHttpRequestProcessor httpRequestProcessor)
    {
        _httpRequestProcessor = httpRequestProcessor;
    }

    public async Task<UpSellEmailInviteResult> SendUpSellEmailInvite(string email, CancellationToken cancellationToken)
    {
        var request = HttpRequestCommandFactory.CreateAuthorized("v1/users/upsell/invite", HttpMethod.Post)
            .WithObjectBody(new { email })
            .WithErrorResponse();

        var result = await _httpRequestProcessor.Execute(request, cancellationToken).ConfigureAwait(false);

        return new UpSellEmailInviteResult(result.IsSuccess
            ? (EmailSendResultType.Success, null)
            : (EmailSendResultType.Failed, result.ErrorResponse?.Message));
    }
}
