namespace BrareVan.LibTelio.Entities;


/// <summary>
/// Represents a telio node event information.
/// </summary>
/// <param name="PublicKey">Peer's public key</param>
/// <param name="State">Peer's state</param>
/// <param name="IsExit">Whether the peer is an exit node</param>
/// <param name="IsVpn">Whether the peer is a VPN node</param>
/// <param name="Identifier">Peer's identifier</param>
/// <param name="AllowedIps">Peer's allowed ip addresses</param>
/// <param name="Endpoint">Peer's endpoint</param>
/// <param name="Hostname">Peer's FQDN</param>
/// <param name="Path">Path through which we contact peer</param>
/// <param name="AllowedIncomingConnections">Whether we allow child peers to connect to us</param>
/// <param name="AllowedPeerSendFiles">Whether child peers can send us files</param>
/// <param name="LinkState">Whether WireGuard link state is DOWN, UP or FORCE_RELAY, where FORCE_RELAY means that the peer is connected to the relay, not via a direct UDP channel</param>
/// <param name="Nickname">Peer's nickname, if there is one</param>
/// <param name="IpAddresses">Peer's virtual IPv6 addresses</param>
/// <param name="VpnConnectionError">Peer's exit node VPN connection error, if there is one</param>
public record TelioNodeEvent(
    string PublicKey,
    string State,
    bool IsExit,
    bool IsVpn,
    string Identifier,
    string[] AllowedIps,
    string Endpoint,
    string Hostname,
    string Path,
    bool AllowedIncomingConnections,
    bool AllowedPeerSendFiles,
    string LinkState,
    string Nickname,
    string[] IpAddresses,
    TelioVpnConnectionError? VpnConnectionError)
{
    /// <inheritdoc cref="object.ToString"/>
    public override string ToString() => string.Format(
        "Public key='{0}', State='{1}', IsExit='{2}', IsVpn='{3}', AllowedIps=[{4}], Endpoint='{5}', Path='{6}', AllowedIncomingConnections='{7}', AllowedPeerSendFiles='{8}', LinkState='{9}', IpAddresses=[{10}], VpnConnectionError='{11}'",
        this.PublicKey,
        this.State,
        this.IsExit,
        this.IsVpn,
        string.Join(", ", this.AllowedIps),
        this.Endpoint,
        this.Path,
        this.AllowedIncomingConnections,
        this.AllowedPeerSendFiles,
        this.LinkState,
        string.Join(", ", this.IpAddresses),
        this.VpnConnectionError?.ToString());
}
