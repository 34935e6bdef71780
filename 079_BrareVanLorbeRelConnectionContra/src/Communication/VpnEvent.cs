namespace BrareVan.LorbeRel.Connection.Contracts.Communication;

/// <summary>
/// The base record for communication with VPN consumer.
/// Came to replace legacy messages.
/// </summary>
public abstract class VpnEvent
{
    /// <summary>
    /// Gets or sets the identifier of the message
    /// which can be used to reply/answer for this message.
    /// </summary>
    public Guid Id { get; set; } = Guid.NewGuid();

    /// <summary>
    /// Gets or sets the identifier of the message
    /// which started process this message is associated to.
    /// </summary>
    public Guid CorrelationId { get; set; } = Guid.Empty;

    /// <summary>
    /// Gets or sets the environment of the message.
    /// </summary>
    public Dictionary<string, string> Environment { get; set; } = new Dictionary<string, string>();
}
