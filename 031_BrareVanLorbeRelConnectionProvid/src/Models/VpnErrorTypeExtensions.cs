/*
 * Turns a CalroRio error type into a short label for reporting. None gives "Unknown", and any type
 * without an arm gives "Vpn exception".
 */
using BrareVan.CalroRio.State;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public static class VpnErrorTypeExtensions
{
    public static string AsVpnErrorTypeString(this CalroRioErrorType error)
        => error switch
        {
            CalroRioErrorType.ConnectTimeout => "Connecting timeout",
            CalroRioErrorType.CertificateFailed => "TLS failure",
            CalroRioErrorType.CredentialsInvalid => "Unauthorized",
            CalroRioErrorType.None => "Unknown",
            _ => "Vpn exception",
        };
}
