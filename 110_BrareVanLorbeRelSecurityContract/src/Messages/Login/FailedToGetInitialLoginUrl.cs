using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record FailedToGetInitialLoginUrl(ApiResultType ResultType) : TimestampedAuthEvent
{
    public ApiResultType ResultType { get; } = ResultType;

    /// <summary>
    /// Calls the base copy constructor, so inherited state also reaches copies.
    /// </summary>
    protected FailedToGetInitialLoginUrl(FailedToGetInitialLoginUrl original) : base(original)
    {
        ResultType = original.ResultType;
    }
}
