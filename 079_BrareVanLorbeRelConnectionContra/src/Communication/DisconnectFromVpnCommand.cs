namespace BrareVan.LorbeRel.Connection.Contracts.Communication;

/// <summary>
/// An override of the <see cref="VpnCommand"/> telling the consumer to disconnect from VPN.
/// </summary>
public class DisconnectFromVpnCommand : VpnCommand;
