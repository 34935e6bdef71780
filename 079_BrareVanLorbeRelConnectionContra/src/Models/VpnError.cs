/*
 * Pairs a VPN error type with its message.
 */
using BrareVan.LorbeRel.Connection.Common.VPN;
using BrareVan.LorbeRel.Connection.Contracts.Enums;

namespace BrareVan.LorbeRel.Connection.Contracts.Models;

public class VpnError
{
    public VpnError(VpnErrorType errorType, string errorMessage)
    {
        ErrorType = errorType;
        ErrorMessage = errorMessage;
    }

    /// <summary>
    /// The type is fixed once built; the private setter lets only this class change the message.
    /// </summary>
    public VpnErrorType ErrorType { get; }
    public string ErrorMessage { get; private set; }
}
