namespace BrareVan.LorbeRel.Connection.Contracts.Communication;

/// <summary>
/// The base record for well-known VPN commands (incoming requests).
/// </summary>
public abstract class VpnCommand : VpnEvent
{
    /// <summary>
    /// Gets or sets the optional ID of expected receiver.
    /// </summary>
    /// <remarks>
    /// Receiver can be anyone who listens to the same pipe.
    /// Receiver may ignore this value if it does not care about target ID.
    /// </remarks>
    public string TargetId { get; set; } = string.Empty;
}
