using System;

namespace BrareVan.Liberation.Network.Firewall.WFP
{
    /// <summary>
    /// Identifies one WFP filter; FilterKey is the stable key used to find or remove it, while Name
    /// and Description are for display.
    /// </summary>
    public interface IWfpRuleIdentifier
    {
        /// <summary>
        /// Tells the GUID used for this rule.
        /// </summary>
        Guid FilterKey { get; }

        /// <summary>
        /// Tells the name given to this rule.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Tells the description of this rule.
        /// </summary>
        string? Description { get; }
    }
}
