using System;

namespace BrareVan.LorbeRel.Connection.Contracts.Deprecated;

/// <summary>
/// Error description in a VPN error MessageBus event.
/// </summary>
/// <remarks>
/// Required for 7.12 and earlier compatibility.
/// </remarks>
[Obsolete("7.12 and earlier.")]
public class VpnErrorProxy
{
    /// <summary>
    /// Type and message are fixed after construction. A null message is stored as given.
    /// </summary>
    public VpnErrorProxy(VpnErrorTypeProxy errorType, string errorMessage)
    {
        ErrorType = errorType;
        ErrorMessage = errorMessage;
    }

    public VpnErrorTypeProxy ErrorType { get; private set; }
    public string ErrorMessage { get; private set; }
}
