/*
 * Immutable VPN manager error: a VpnErrorType, a message checked by Guard.NotEmpty, and inner
 * error text that defaults to an empty string.
 */
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Connection.Common.VPN;

public class VpnManagerError
{
    public VpnManagerError(VpnErrorType errorType, string errorMessage, string innerError = "")
    {
        Guard.NotEmpty(errorMessage, nameof(errorMessage));

        ErrorType = errorType;
        ErrorMessage = errorMessage;
        InnerError = innerError;
    }

    public VpnErrorType ErrorType { get; }

    public string ErrorMessage { get; }

    public string InnerError { get; }
}
