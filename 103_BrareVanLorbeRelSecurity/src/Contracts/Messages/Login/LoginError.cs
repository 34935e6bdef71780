/*
 * Event that carries the API result type of a failed login, published through the base event
 * interface.
 */
#nullable enable

using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public readonly struct LoginError(ApiResultType resultType) : IBaseEvent
{
    public ApiResultType ResultType { get; } = resultType;
}
