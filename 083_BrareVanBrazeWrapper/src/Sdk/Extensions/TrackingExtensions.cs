/*
 * Splits a tracking value appended after a marker off a link target.
 */
namespace BrareVan.BrazeWrapper.Sdk.Extensions;

public static class TrackingExtensions
{
    /// <summary>
    /// Splits at the first ordinal match of the marker: page-1§sbc=42 returns page-1 with
    /// trackingValue 42. Without a marker the input comes back unchanged and trackingValue is null.
    /// </summary>
    public static string SplitTrackingSuffix(this string target, out string? trackingValue)
    {
        var splitIndex = target.IndexOf("§sbc=", System.StringComparison.Ordinal);
        if (splitIndex < 0)
        {
            // Not found.
            trackingValue = null;
            return target;
        }

        trackingValue = target[(splitIndex + "§sbc=".Length)..];
        return target[..splitIndex];
    }

    /// <summary>
    /// Works on the Uri's string form and builds a new Uri from the remainder, so that remainder
    /// must still parse as a Uri.
    /// </summary>
    public static Uri SplitTrackingSuffix(this Uri target, out string? trackingValue) =>
        new(target.ToString().SplitTrackingSuffix(out trackingValue));
}
