/*
 * Holds an immutable animation repeat count that is never, a fixed non-negative number, or
 * forever. A private Kind tag plus a count encodes the three cases, so default(RepeatCount) is
 * Never and new RepeatCount(0) equals it. The nested Converter lets XAML write the value as a
 * keyword or number, and ToString produces text it can read back.
 */
using System.ComponentModel;
using System.Globalization;

namespace RalsaFen.Animations.Controls;

/// <summary>
/// Repeat count for an animation: never, a fixed number of times, or forever
/// </summary>
[TypeConverter(typeof(RepeatCount.Converter))]
public readonly struct RepeatCount : IEquatable<RepeatCount>
{
    /// <summary>
    /// Never comes first so that the zero-initialised default struct reads as Never.
    /// </summary>
    private enum Kind : byte
    {
        Never,
        Count,
        Forever
    }

    private readonly Kind _kind;
    private readonly int _count;

    /// <summary>
    /// This skips the non-negative check so Forever can be built; its count is fixed at 0, which
    /// keeps equality a plain field comparison.
    /// </summary>
    private RepeatCount(Kind kind, int count)
    {
        _kind = kind;
        _count = count;
    }

    /// <summary>
    /// Plays the animation exactly <paramref name="count"/> times. 0 = play nothing
    /// </summary>
    public RepeatCount(int count)
    {
        ArgumentOutOfRangeException.ThrowIfNegative(count);

        // Zero maps to Kind.Never, so new RepeatCount(0) and Never both hold (Never, 0) and
        // compare equal.
        _kind = count == 0 ? Kind.Never : Kind.Count;
        _count = count;
    }

    public static RepeatCount Never => default;

    public static RepeatCount Once => new(1);

    public static RepeatCount Forever => new(Kind.Forever, 0);

    public bool IsNever => _kind == Kind.Never;

    public bool IsForever => _kind == Kind.Forever;

    /// <summary>
    /// Whether <see cref="Count"/> is meaningful, i.e. the animation doesn't loop forever
    /// </summary>
    public bool HasCount => _kind != Kind.Forever;

    /// <summary>
    /// Number of iterations. Throws a <see cref="InvalidOperationException"/> for <see cref="Forever"/>
    /// </summary>
    public int Count => _kind switch
    {
        Kind.Never => 0,
        Kind.Count => _count,
        _ => throw new InvalidOperationException("Forever has no numeric count.")
    };

    /// <summary>
    /// Allows assigning an int directly, e.g. RepeatCount r = 3; negative ints throw just as they
    /// do in the constructor.
    /// </summary>
    public static implicit operator RepeatCount(int count) => new(count);

    public bool Equals(RepeatCount other) => _kind == other._kind && _count == other._count;

    public override bool Equals(object? obj) => obj is RepeatCount other && Equals(other);

    /// <summary>
    /// Hashes the same two fields that Equals compares, so equal values hash equally.
    /// </summary>
    public override int GetHashCode() => (_kind, _count).GetHashCode();

    public static bool operator ==(RepeatCount a, RepeatCount b) => a.Equals(b);

    public static bool operator !=(RepeatCount a, RepeatCount b) => !a.Equals(b);

    /// <summary>
    /// The output reads back through ConvertFrom: keywords for Never and Forever, invariant digits
    /// otherwise, so Once prints as 1.
    /// </summary>
    public override string ToString() => _kind switch
    {
        Kind.Never => "Never",
        Kind.Forever => "Forever",
        _ => _count.ToString(CultureInfo.InvariantCulture)
    };

    /// <summary>
    /// Lets XAML express RepeatCount as a string/number without a type extension:
    /// <c>"Forever"</c>, <c>"Never"</c>, <c>"Once"</c>, or just an int
    /// </summary>
    internal sealed class Converter : TypeConverter
    {
        /// <summary>
        /// Accepts strings and the numeric types listed in IsNumeric, and defers any other type to
        /// the base converter.
        /// </summary>
        public override bool CanConvertFrom(ITypeDescriptorContext? ctx, Type type) =>
            type == typeof(string) || IsNumeric(type) || base.CanConvertFrom(ctx, type);

        public override bool CanConvertTo(ITypeDescriptorContext? ctx, Type type) =>
            type == typeof(string) || base.CanConvertTo(ctx, type);

        public override object? ConvertFrom(ITypeDescriptorContext? ctx, CultureInfo? culture, object value)
        {
            if (value is string s)
            {
                // Keywords match case-insensitively after trimming, so " forever " works. Any
                // other text must parse as an invariant-culture int, and negatives throw from the
                // constructor.
                s = s.Trim();

                if (s.Equals("Never", StringComparison.OrdinalIgnoreCase)) return Never;
                if (s.Equals("Once", StringComparison.OrdinalIgnoreCase)) return Once;
                if (s.Equals("Forever", StringComparison.OrdinalIgnoreCase)) return Forever;

                if (!int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
                    throw new FormatException($"'{s}' is not a valid RepeatCount.");

                return new RepeatCount(n);
            }

            // Convert.ToInt32 rounds fractional input (2.6 becomes 3) and throws OverflowException
            // for values outside the int range.
            if (IsNumeric(value.GetType()))
                return new RepeatCount(Convert.ToInt32(value, CultureInfo.InvariantCulture));

            return base.ConvertFrom(ctx, culture, value);
        }

        public override object? ConvertTo(ITypeDescriptorContext? ctx, CultureInfo? culture, object? value, Type destinationType) =>
            destinationType == typeof(string) && value is RepeatCount rc
                ? rc.ToString()
                : base.ConvertTo(ctx, culture, value, destinationType);

        private static bool IsNumeric(Type t) =>
            t == typeof(int) || t == typeof(short) || t == typeof(long) ||
            t == typeof(byte) || t == typeof(double) || t == typeof(decimal);
    }
}
