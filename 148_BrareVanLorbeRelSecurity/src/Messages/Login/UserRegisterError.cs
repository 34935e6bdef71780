/*
 * In-process event carrying the API result type of a failed user registration;
 * AuthAnalyticsHandler publishes it as a login failure.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public struct UserRegisterError : IBaseEvent
{
    public UserRegisterError(ApiResultType resultType)
    {
        ResultType = resultType;
    }

    public ApiResultType ResultType { get; }
}
