/*
 * Immutable snapshot of one firewall rule: its name, its Block, Allow or Unknown type, and its
 * filter conditions. FwpmFilter0Extensions builds it, and IFirewall lookups return arrays of it to
 * MeshnetFirewallInspector.
 */
namespace BrareVan.LorbeRel.Meshnet.Service.Firewall;

/// <summary>
/// The static firewall rule
/// </summary>
internal readonly struct FirewallRule
{
    private readonly string _name;
    private readonly FirewallRuleType _type;
    private readonly FilterRuleCondition[] _conditions;

    public FirewallRule()
    {
        _name = string.Empty;
        _type = FirewallRuleType.Unknown;
        // Conditions starts as an empty array, but default(FirewallRule) skips this constructor
        // and leaves Conditions null.
        _conditions = System.Array.Empty<FilterRuleCondition>();
    }
    
    public string Name
    {
        get => _name;
        init => _name = value;
    }

    public FirewallRuleType Type
    {
        get => _type;
        init => _type = value;
    }

    public FilterRuleCondition[] Conditions
    {
        get => _conditions;
        init => _conditions = value;
    }
}
