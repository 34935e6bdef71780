/*
 * HTTP header names kept as constants. Most use lowercase x- style names, while RetryCount and
 * RetryAfter are capitalized; HTTP matches header names without regard to case, so lookups work
 * either way.
 */
namespace BrareVan.BrazeWrapper.Http.Configuration;

internal static class HttpHeaderNames
{
    public const string ApiKey = "x-braze-api-key";
    public const string LastRequestMsAgo = "x-braze-last-req-ms-ago";
    public const string RequestAttempt = "x-braze-req-attempt";
    public const string RequestTokensRemaining = "x-braze-req-tokens-remaining";
    public const string RequestedWith = "x-requested-with";
    public const string ContentCardsRequest = "x-braze-contentcardsrequest";
    public const string DataRequest = "x-braze-datarequest";
    public const string TriggersRequest = "x-braze-triggersrequest";
    public const string RetryCount = "Braze-Sync-Retry-Count";
    public const string RetryAfter = "Retry-After";
}
