using System.ComponentModel;
using System.Reflection;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Result;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace LorbeRel.Infrastructure.Extensions;

public static class ErrorTypeExtensions
{
    /// <summary>
    /// Maps an HTTP result error onto the sign-in result kinds.
    /// </summary>
    public static ApiResultType ToApiResultType(this ErrorType errorType) => errorType switch
    {
        ErrorType.NoError => ApiResultType.Success,
        ErrorType.NoInternet => ApiResultType.NoInternet,
        ErrorType.TokenMissing or ErrorType.InvalidOrExpiredToken or ErrorType.TokenRenewalAttemptFailed
            or ErrorType.InvalidToken => ApiResultType.TokenError,
        ErrorType.BlockedEndpoint => ApiResultType.BlockedEndpoint,
        ErrorType.SerializationError => ApiResultType.SerializationError,
        ErrorType.UnexpectedResponseType => ApiResultType.UnexpectedResponse,
        _ => ApiResultType.Unknown
    };

    /// <summary>
    /// The member's [Description] text, or its name when it has none.
    /// </summary>
    public static string GetDescription(this Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description
        ?? value.ToString();
}
