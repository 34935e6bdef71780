/*
 * Fetches the refer-a-friend link through the API client and hands its result back unchanged,
 * logging each request. A blank link on an otherwise successful call is only reported. It is not
 * turned into a failure.
 */
#nullable enable
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Results;

namespace BrareVan.LorbeRel.Security.UI.Referrals;

public class ReferralInfoProvider : IReferralInfoProvider
{
    private readonly IReferralsUrlApiClient _referralsUrlApiClient;
    private readonly ILogger<ReferralInfoProvider> _logger;

    public ReferralInfoProvider(
        IReferralsUrlApiClient referralsUrlApiClient,
        ILogger<ReferralInfoProvider> logger)
    {
        _referralsUrlApiClient = referralsUrlApiClient;
        _logger = logger;
    }

    public async Task<Result<ReferAFriendUrl>> GetReferAFriendUrl()
    {
        _logger.LogInformation("Getting ReferAFriendUrl");

        var result = await _referralsUrlApiClient.GetReferAFriendLink().ConfigureAwait(false);

        // Value is read only when Success is true. A URL that is null, empty or only spaces
        // triggers the error report, yet the successful result is still returned to the caller.
        if (result.Success && string.IsNullOrWhiteSpace(result.Value.Url))
        {
            _logger.LogErrorReport(new ReferAFriendUrlException("Request was successful but URL is empty."), "API provided empty refer a friend URI");
        }

        return result;
    }
}
