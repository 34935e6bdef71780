/*
 * Exposes one fixed UTC timestamp, built once from a constant tick count, to code inside this
 * assembly.
 */
namespace BrareVan.LorbeRel.Connection.StubProvider;

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member
#pragma warning disable CA1515 // Consider making public types internal
internal static class BuildInfo
{
    /// <summary>
    /// The tick count is in 100-nanosecond units from 1 January 0001, and DateTimeKind.Utc marks
    /// the result as UTC.
    /// </summary>
    internal static readonly DateTime BuildDateUtc = new DateTime(639130694242652952L, DateTimeKind.Utc);
}
#pragma warning restore CA1515 // Consider making public types internal
#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member
