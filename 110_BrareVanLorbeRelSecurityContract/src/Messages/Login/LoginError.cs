using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Event which indicates that error occured while performing login request.
/// </summary>
public struct LoginError : IBaseEvent
{
    /// <summary>
    /// A default instance skips this constructor and leaves ResultType at the enum's zero value.
    /// </summary>
    public LoginError(ApiResultType resultType)
    {
        ResultType = resultType;
    }

    /// <summary>
    /// Gets the type of the API result.
    /// </summary>
    /// <value>
    /// An enumeration of type ApiResultType.
    /// </value>
    public ApiResultType ResultType { get; }
}
