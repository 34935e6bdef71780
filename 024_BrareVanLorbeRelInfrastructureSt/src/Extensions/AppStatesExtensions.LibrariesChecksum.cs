using Microsoft.Extensions.Logging;

namespace BrareVan.LorbeRel.Infrastructure.States.Extensions;

internal static class AppStatesExtensions
{
    // KeyValuePair not used, because order is visible and predictable that way
    // ReSharper disable once SuggestBaseTypeForParameter
    internal static int ChecksumDictionary(this States.InterestingKeyValue[] features)
    {
        // Addition is order-independent, so peers that hold the same entries in a different order
        // get the same sum. Overflow wraps.
        var hash = 0;
        // when deserializing from the bytes, then the order will differ event though elements will
        // be the same
        foreach (var kv in features)
        {
            hash += Hash31(kv.Key);
            hash += Hash31(kv.Value);
        }
        return hash;
    }

    // hash31 = result = 31 * result + c;
    // java hash algorithm that returns the same results for same words across platforms
    // it is used over an already existing HashCode of a string because HashCode of a string is different
    // for every call of an application, because of the salt that is injected into it
    // ReSharper disable once SuggestBaseTypeForParameter
    internal static int Hash31(this string inputString)
    {
        var result = 0;
        // Iterates UTF-16 chars the same way as Java's String.hashCode. For example, "ab" gives
        // 97*31+98 = 3105.
        foreach (var c in inputString)
        {
            // Unchecked int arithmetic wraps, and the result must match the Libraries version bit
            // for bit.
            result = result * 31 + c;
        }
        return result;
    }

    /// <summary>
    /// async void runs fire-and-forget. The catch stops a faulted task from taking down the
    /// process.
    /// </summary>
    internal static async void SafeIgnore(this Task task, ILogger logger)
    {
        try
        {
            await task.ConfigureAwait(false);
        }
        catch(Exception ex)
        {
            logger.LogError(ex, $"Exception in a discarded task");
        }
    }
}
