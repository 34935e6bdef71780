namespace BrareVan.LorbeRel.Connection.Contracts.Communication;

/// <summary>
/// An override of the <see cref="VpnCommand"/> telling the consumer to connect to VPN (bypassing logged-in state requirement) using auto-connect logic.
/// </summary>
public class AutoConnectToVpnCommand : VpnCommand;
