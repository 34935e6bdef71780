/*
 * Translates a DisconnectReason into the CalroRioErrorType sent with ErrorOccurred. For example,
 * Unauthorized becomes CredentialsInvalid, and any reason not listed becomes Unknown.
 */
namespace BrareVan.CalroRio.State;

using uniffi.quench;
public static class StateChangeReasonMapper
{
    internal static CalroRioErrorType MapToDisconnectReasonErrorType(
        this DisconnectReason reason)
    {
        return reason switch
        {
            DisconnectReason.ConnectingTimeout => CalroRioErrorType.ConnectTimeout,
            DisconnectReason.Unauthorized => CalroRioErrorType.CredentialsInvalid,
            DisconnectReason.TlsFailure => CalroRioErrorType.CertificateFailed,
            _ => CalroRioErrorType.Unknown
        };
    }
}
