/*
 * Numeric codes for logout causes, each with an explicit value, so reordering members leaves the
 * codes unchanged. None is -1, below every positive code.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum LogoutExceptionCode
{
    None = -1,
    RenewTokenReturned400 = 3010000,
    UrlRetrievalFailed = 3020000,
    TokenWasInvalidatedByUser = 3030000,
    RenewTokenCorrupted = 3040000,
    ResponseFromAuthorizedApi401 = 3000100,
    SilentInAppNotification = 3000200,
    MfaEnabledOrDisabled = 3000300,
    CorruptedVpnConnectionCredentials = 3000400,
    UserMigratedBetweenDevices = 3000001,
    IdempotencyKeyExpired = 3000002,
    DeviceIsJailBroken = 3000003,
    CouldNotFindCredentialsOnVpn = 3000004,
    FailedToFetchIdempotentData = 3000005,
    FailedToOpenRealmDatabase = 3000006,
    FailedToPersistAuthDataAfterRenew = 3000007,

    // The names the logout analytics use
    NotSet = None,
    /// <summary>
    /// These aliases share values with earlier members: InvalidTokenResponse and
    /// ResponseFromAuthorizedApi401 are both 3000100. At runtime they cannot be told apart, and a
    /// switch cannot have a case for each.
    /// </summary>
    InvalidTokenResponse = ResponseFromAuthorizedApi401,
    FailedToResolveUserInfo = MfaEnabledOrDisabled,
    UserIsDeleted = SilentInAppNotification
}
