/*
 * Firewall rule kinds: Unknown as the default, then Allow or Block.
 */
#nullable disable
namespace LorbeRel.Service.Meshnet.Firewall
{
    public enum FirewallRuleType
    {
        Unknown,
        Allow,
        Block,
    }
}
