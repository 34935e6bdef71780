namespace BrareVan.LorbeRel.Connection.Contracts.Communication;

/// <summary>
/// An override of the <see cref="VpnCommand"/> telling the consumer to connect to VPN (bypassing logged-in state requirement) using quick-connect logic using the default server (as specified in the consumer settings).
/// This is expected to use VPN settings set prior to the request and previously used connection to determine the type of connection (nearest, specific, city, country).
/// </summary>
public class QuickConnectToVpnCommand : VpnCommand;
