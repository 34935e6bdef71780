/*
 * Outcome codes for API calls; Success is first and so is zero, meaning a default-initialised
 * value reads as success, not failure.
 */
namespace BrareVan.LorbeRel.Security.Contracts.Models.Authentication;

public enum ApiResultType
{
    Success,
    NoInternet,
    TokenError,
    BlockedEndpoint,
    SerializationError,
    UnexpectedResponse,
    Unknown,
    NoTokenAvailable,
    Failed,
    NotConnected,
    Failure,
    Error,
    IncorrectCredentials,
    InvalidToken,
    UserCannotLoginToMelranex
}
