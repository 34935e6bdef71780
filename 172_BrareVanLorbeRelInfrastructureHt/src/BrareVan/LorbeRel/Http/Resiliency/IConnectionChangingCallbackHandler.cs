namespace BrareVan.LorbeRel.Http.Resiliency;

/// <summary>
/// Tells whether the VPN connection is between states (connecting or disconnecting).
/// </summary>
public interface IConnectionChangingCallbackHandler
{
    bool IsConnectionChanging { get; }
}
