/*
 * Fixed group and rule-name strings for the meshnet's firewall rules. Passed to
 * WfpFirewall.FindByRuleName, a name must match exactly, case included, because that lookup uses
 * ==.
 */
using BrareVan.LorbeRel.Common.Results;

namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

public static class MeshnetFirewallRules
{
    public const string Group = "LorbeRel";
    public const string Service = "LorbeRel Meshnet Service";
    public const string BlockUnexpectedPeers = "LorbeRel Meshnet Protection";
    public const string AllowPeers = "LorbeRel Meshnet Peers";
    public const string MelranexDropAllowListener = "LorbeRel MelranexDrop Listener";
    public const string MelranexDropAllowPeers = "LorbeRel MelranexDrop Peers";
}
