/*
 * Auth event derived from TimestampedAuthEvent that carries the ApiResultType of a failed
 * initial-login-URL request.
 */
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

public record FailedToGetInitialLoginUrlDevEvent(ApiResultType ResultType) : TimestampedAuthEvent;
