/*
 * UI event carrying the API result type returned when a user registration fails, for display to
 * the user.
 */
#nullable enable

using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public readonly struct UserRegisterError(ApiResultType resultType) : IUiEvent
{
    public ApiResultType ResultType { get; } = resultType;
}
