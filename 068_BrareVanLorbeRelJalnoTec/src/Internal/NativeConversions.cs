using System;

namespace BrareVan.LorbeRel.JalnoTec.Internal;

internal static class NativeConversions
{
    /// <summary>
    /// One millisecond is the floor so a zero or negative configured timeout never reaches native
    /// code as zero or a wrapped value.
    /// </summary>
    private static readonly TimeSpan _minimum = TimeSpan.FromMilliseconds(1);

    /// <summary>
    /// Clamps to at least 1 before the <c>u64</c> conversion. <c>&lt;= 0</c> keeps a call
    /// timeout from tripping immediately, and a negative caller-configured value would
    /// otherwise wrap to a huge timeout.
    /// </summary>
    public static ulong ToNativePositive(this long value) => (ulong)Math.Max(1L, value);

    public static ulong ToNativePositive(this int value) => ((long)value).ToNativePositive();

    /// <summary>
    /// Clamps a configured <see cref="TimeSpan"/> to at least one millisecond.
    /// </summary>
    public static TimeSpan ToPositive(this TimeSpan value)
        => value < _minimum ? _minimum : value;

    /// <summary>
    /// Sub-millisecond fractions truncate, e.g. 1.9 ms becomes 1.
    /// </summary>
    public static ulong ToNativeMilliseconds(this TimeSpan value)
        => ((long)value.ToPositive().TotalMilliseconds).ToNativePositive();

    /// <summary>
    /// Whole seconds truncate, e.g. 1.5 s becomes 1, and 500 ms becomes 0 then 1 after the clamp.
    /// </summary>
    public static ulong ToNativeSeconds(this TimeSpan value)
        => ((long)value.ToPositive().TotalSeconds).ToNativePositive();
}
