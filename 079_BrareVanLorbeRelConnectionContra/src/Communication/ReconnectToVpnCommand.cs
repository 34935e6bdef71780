namespace BrareVan.LorbeRel.Connection.Contracts.Communication;

/// <summary>
/// An override of the <see cref="VpnCommand"/> telling the consumer to reconnect to VPN using the same servers.
/// </summary>
public class ReconnectToVpnCommand : VpnCommand;
