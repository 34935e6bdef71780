using System;
using System.ComponentModel;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.Attributes;

/// <summary>
/// The category name the Threat Protection service uses for an enum member.
/// </summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class ThreatProtectionCategory(string category) : DescriptionAttribute(category)
{
}
