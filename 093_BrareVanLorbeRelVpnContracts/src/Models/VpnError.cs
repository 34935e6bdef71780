/*
 * Pairs an error type with an optional message; the message setter is private, so only the
 * constructor assigns it.
 */
using BrareVan.LorbeRel.Vpn.Contracts.Enums;

namespace BrareVan.LorbeRel.Vpn.Contracts.Models;

public class VpnError
{
    public VpnError(VpnErrorType errorType, string? errorMessage)
    {
        ErrorType = errorType;
        ErrorMessage = errorMessage;
    }

    public VpnErrorType ErrorType { get; }

    public string? ErrorMessage { get; private set; }
}
