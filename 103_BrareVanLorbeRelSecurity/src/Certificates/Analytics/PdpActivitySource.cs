/*
 * A closed set of string-backed activity-source names: the private constructor lets only the
 * static cases create values, and each converts implicitly to its string.
 */
using System.Diagnostics.CodeAnalysis;

namespace BrareVan.LorbeRel.Security.Certificates.Analytics;

[SuppressMessage(
    "Major Code Smell",
    "S2328:\"GetHashCode\" should not reference mutable fields",
    Justification = "This class can't be constructed from outside and is read-only")]
internal readonly record struct PdpActivitySource
{
    private readonly string _value;

    private PdpActivitySource(string value) => _value = value;

    public override string ToString() => _value;

    public static implicit operator string(PdpActivitySource value) => value._value;

    // Cases
    public static PdpActivitySource App => new("app");
    /// <summary>
    /// Each getter call builds a new instance, but record struct equality compares _value, so
    /// repeated reads of one case compare equal.
    /// </summary>
    public static PdpActivitySource LibVinis => new("libvinis");
}
