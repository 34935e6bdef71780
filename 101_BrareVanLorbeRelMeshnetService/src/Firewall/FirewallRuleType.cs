/*
 * Whether a firewall rule allows or blocks traffic. Unknown is the default value.
 */
namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

public enum FirewallRuleType
{
    Unknown,
    Allow,
    Block
}
