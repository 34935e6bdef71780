using System.ComponentModel;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Attributes;

/// <summary>
/// The TP service's category name of an enum member; read back by description lookup.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class ThreatProtectionCategory(string category) : DescriptionAttribute(category);
