/*
 * Token authorization outcomes; Unknown is zero, the default, and two members mark failures caused
 * by too many requests.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Tokens.Models;

public enum AuthorizationResponse
{
    Unknown,
    Success,
    TokenExpired,
    RenewalTokenNotFound,
    TokenNotRenewedWithTooManyRequests,
    SessionExpired,
    Failed,
    RequestFailedWithTooManyRequests,
    NoRenewToken,
    AlreadyLoggedOut,
    AuthorizationProcessFailed,
    NoChange,
    NoToken,
    Throttled
}
