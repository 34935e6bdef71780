using System.Collections.Generic;
using System.Net;

namespace BrareVan.Liberation.Network.Firewall;

/// <summary>
/// Installs only permissive meshnet rules. We use this in Windows Spoofed Server where our blocking rules would
/// actually cause connection issue immediately, because the rules affect the whole system, not just the VPN tunnel.
/// </summary>
public class WindowsFirewallPermissionsOnly : WindowsFirewall
{
    /// <summary>
    /// Passes installBlockingRules: false so only pass rules are requested. blockMeshnetRuleName is
    /// still forwarded unchanged.
    /// </summary>
    public override void AllowMeshnetRemoteAccess(
        string blockMeshnetRuleName,
        string passRemoteAccessRuleName,
        string groupName,
        IEnumerable<IPAddress> remoteAccessPeers)
    {
        AllowMeshnetRemoteAccess(
            blockMeshnetRuleName,
            passRemoteAccessRuleName,
            groupName,
            remoteAccessPeers,
            installBlockingRules: false,
            installPermissiveRules: true);
    }

    /// <summary>
    /// Uses the same false flag as the Allow override, so opening and closing agree on blocking
    /// rules.
    /// </summary>
    public override void CloseMeshnetRemoteAccess()
    {
        CloseMeshnetRemoteAccess(installBlockingRules: false);
    }

    public override void AllowMeshnetMelranexDrop(
        string blockMeshnetRuleName,
        string passMelranexDropPeersRuleName,
        string groupName,
        IEnumerable<IPAddress> melranexDropPeers)
    {
        AllowMeshnetMelranexDrop(
            blockMeshnetRuleName,
            passMelranexDropPeersRuleName,
            groupName,
            melranexDropPeers,
            installBlockingRules: false,
            installPermissiveRules: true);
    }

    /// <summary>
    /// This override is paired with the AllowMeshnetMelranexDrop override above for the same reason.
    /// </summary>
    public override void CloseMeshnetMelranexDrop()
    {
        CloseMeshnetMelranexDrop(installBlockingRules: false);
    }
}
