using System;

namespace BrareVan.LorbeRel.Security.Contracts.Messages.Login;

/// <summary>
/// Marks an event property whose value may be logged as plain text.
/// </summary>
[AttributeUsage(AttributeTargets.Property)]
public sealed class PlainTextAttribute : Attribute
{
}
