/*
 * Outcome categories for a request, from NoError and Cancelled through token, network, certificate
 * and server failures. Undefined is the first member, so it is the default value.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Result;

public enum ErrorType
{
    Undefined,
    NoError,
    Cancelled,
    Timeout,
    SerializationError,
    UnexpectedResponseType,
    TokenMissing,
    InvalidOrExpiredToken,
    TokenRenewalAttemptFailed,
    NoInternet,
    BlockedEndpoint,
    NonSuccessResponse,
    InvalidCertificate,
    VpnConnectionStateChanged,
    UnknownError,
    RequestException,
    HttpError,
    ConnectionError,
    InvalidToken,
    InvalidCredentials,
    Unauthorized,
    BadRequest,
    ValidationFailed,
    OperationFailed
}
