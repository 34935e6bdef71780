/*
 * Holds error ids and messages for a file scan. The suppression states that instances come from a
 * deserializer.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Models;

[SuppressMessage(
    "Performance",
    "CA1812:Avoid uninstantiated internal classes",
    Justification = "Model created by deserializer")]
public class ScanDetails
{
    public int ErrorId { get; set; }

    public int UserMessageId { get; set; }

    /// <summary>
    /// Both message strings are nullable and may be missing after deserialization.
    /// </summary>
    public string? UserMessage { get; set; }

    public string? LocalizedMessage { get; set; }
}
