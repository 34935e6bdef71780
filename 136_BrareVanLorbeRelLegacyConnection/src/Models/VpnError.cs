/*
 * Pairs a VpnErrorType with a message. Both are set only through the constructor.
 */
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;

namespace BrareVan.LorbeRel.LegacyConnection.Contracts.Models;

public class VpnError
{
    public VpnError(VpnErrorType errorType, string errorMessage)
    {
        ErrorType = errorType;
        ErrorMessage = errorMessage;
    }

    public VpnErrorType ErrorType { get; }
    public string ErrorMessage { get; private set; }
}
