using System.ComponentModel;

namespace LorbeRel.Core.Attributes;

/// <summary>Name of an enum member as analytics reports it (looked up by description).</summary>
[AttributeUsage(AttributeTargets.Field)]
public sealed class AnalyticsDescriptionAttribute(string description) : DescriptionAttribute(description);

/// <summary>One of several descriptions an enum member is known by; a member may carry many.</summary>
[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
public sealed class MultiDescriptionAttribute(string description) : DescriptionAttribute(description);
