/*
 * In-process login failure event carrying the API result type and the error origin;
 * AuthAnalyticsHandler publishes it through VPNLoginFail.
 */
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Messages.Login;

public struct LoginError : IBaseEvent
{
    public LoginError(ApiResultType resultType, LoginErrorOrigin origin)
    {
        ResultType = resultType;
        Origin = origin;
    }

    public ApiResultType ResultType { get; }

    public LoginErrorOrigin Origin { get; }
}
