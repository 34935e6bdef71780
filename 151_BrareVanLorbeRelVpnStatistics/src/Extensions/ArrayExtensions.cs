namespace BrareVan.LorbeRel.Vpn.Statistics.Extensions;

/// <summary>
/// Provides extension methods for arrays.
/// </summary>
internal static class ArrayExtensions
{
    /// <summary>
    /// Splits an array into two at the specified index. Left contains all values before the specified index,
    /// while the right contains all values including an item at the specified index.
    /// </summary>
    /// <typeparam name="T">Type within the array.</typeparam>
    /// <param name="arr">Array to split.</param>
    /// <param name="splitIndex">Index where array should be split.
    /// All items before the index belong into the left array and
    /// the rest is the in the right array.</param>
    /// <returns>A pair of arrays.</returns>
    public static (T[] Left, T[] Right) SplitBefore<T>(this T[] arr, int splitIndex)
        => (arr[..splitIndex], arr[splitIndex..]);
}
