/*
 * Value-type record pairing a rule's name with its description text.
 */
namespace BrareVan.Liberation.Network.FirewallV2.Models;

public record struct WfpRuleDefinition(string Name, string Description);
