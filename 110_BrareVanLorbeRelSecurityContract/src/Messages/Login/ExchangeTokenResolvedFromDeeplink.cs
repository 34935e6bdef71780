/*
 * Authentication event that reports whether a token taken from a deep link was resolved, along
 * with the API result type.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record ExchangeTokenResolvedFromDeeplink
    (bool IsTokenResolveSuccess, ApiResultType ResultType) : TimestampedAuthEvent
{
    /// <summary>
    /// Declared get-only, so a `with` expression cannot change it.
    /// </summary>
    public bool IsTokenResolveSuccess { get; } = IsTokenResolveSuccess;

    public ApiResultType ResultType { get; } = ResultType;

    protected ExchangeTokenResolvedFromDeeplink(ExchangeTokenResolvedFromDeeplink original) : base(original)
    {
        IsTokenResolveSuccess = original.IsTokenResolveSuccess;
        ResultType = original.ResultType;
    }
}
