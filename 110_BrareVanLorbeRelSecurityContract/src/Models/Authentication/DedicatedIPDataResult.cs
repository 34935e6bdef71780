/*
 * Holds dedicated IP servers and subscriptions from an API call, with Success derived from
 * ResultType.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;

namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public record DedicatedIPDataResult
{
    /// <summary>
    /// Starts as Success, so a new result reports success until ResultType is set.
    /// </summary>
    ApiResultType _apiResultType = ApiResultType.Success;

    public DedicatedIPServer[]? DedicatedIPServers { get; set; }
    public Subscription[]? DedicatedIPSubscriptions { get; set; }
    public bool Success => ResultType == ApiResultType.Success;
    public ApiResultType ResultType
    {
        get => _apiResultType;
        set => _apiResultType = value;
    }
}
