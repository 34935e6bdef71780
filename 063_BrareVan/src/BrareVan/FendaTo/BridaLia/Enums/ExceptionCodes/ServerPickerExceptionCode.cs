/*
 * Numeric codes for server picker request outcomes, with explicit values and None as -1.
 */
namespace BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;

public enum ServerPickerExceptionCode
{
    None = -1,
    RequestTimedOut = 2000000,
    RequestReturnedNot2xxResponse = 2000001,
    RequestReturnedEmptyList = 2000002,
    UserMadeDirectServerConnection = 2000003,
    UnreachableDueToNoNet = 2000004,
    Unreachable = 2000005,
    Cancelled = 2000006,
    SerializationError = 2000007,
    TokenMissing = 2000008,
    InvalidOrExpiredToken = 2000009,
    InvalidCertificate = 2000010,
    UnknownError = 2000011,
    /// <summary>
    /// This value jumps to 2000026 instead of following 2000011. ServerSideDisconnect in another
    /// enum takes 2000021 from the gap.
    /// </summary>
    RetryMadeDirectServerConnection = 2000026
}
