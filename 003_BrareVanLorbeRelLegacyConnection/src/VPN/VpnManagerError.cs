/*
 * Immutable VPN error made of a type, a message and an optional inner error text.
 */
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.LegacyConnection.Common.VPN;

public class VpnManagerError
{
    public VpnManagerError(VpnErrorType errorType, string errorMessage, string innerError = "")
    {
        // The message must pass Guard.NotEmpty. The inner error defaults to empty.
        Guard.NotEmpty(errorMessage);

        ErrorType = errorType;
        ErrorMessage = errorMessage;
        InnerError = innerError;
    }

    public VpnErrorType ErrorType { get; }
    public string ErrorMessage { get; }
    public string InnerError { get; }
}
