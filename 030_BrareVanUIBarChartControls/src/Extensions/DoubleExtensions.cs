/*
 * Tolerance-based double comparisons with a default tolerance of 0.00001. The ordering tests are
 * built from IsAlmostEqualTo, so values within tolerance count as equal rather than greater or
 * less.
 */
using System;

namespace BrareVan.UI.BarChart.Controls.Extensions;

public static class DoubleExtensions
{
    public static bool IsAlmostEqualTo(this double value, double other, double tolerance = 0.00001)
    {
        return Math.Abs(value - other) < tolerance;
    }

    /// <summary>
    /// A value is greater only when it leads by at least the tolerance: 1.000005 against 1 is not
    /// greater, because the two are almost equal.
    /// </summary>
    public static bool IsGreater(this double value, double other, double tolerance = 0.00001)
    {
        return !value.IsLessOrEqual(other, tolerance);
    }

    public static bool IsGreaterOrEqual(this double value, double other, double tolerance = 0.00001)
    {
        return value > other || value.IsAlmostEqualTo(other, tolerance);
    }

    public static bool IsLess(this double value, double other, double tolerance = 0.00001)
    {
        return !value.IsGreaterOrEqual(other, tolerance);
    }

    public static bool IsLessOrEqual(this double value, double other, double tolerance = 0.00001)
    {
        return value < other || value.IsAlmostEqualTo(other, tolerance);
    }
}
