/*
 * Works out a retry delay from the response's Retry-After header, using the injected TimeProvider
 * so date-based values can be tested, and reports whether a usable non-negative delay was found.
 */
using System.Globalization;
using System.Net.Http.Headers;

namespace BrareVan.BrazeWrapper.Http.Extensions;

internal static class HttpResponseMessageExtensions
{
    public static bool TryGetRetryDelay(this HttpResponseMessage response, TimeProvider timeProvider,
        out TimeSpan delay)
    {
        TimeSpan? finalDelay = null;
        RetryConditionHeaderValue? headerValue = response.Headers.RetryAfter;

        // Order of precedence: a delta-seconds value first, then an HTTP date measured against
        // timeProvider, and last the raw header text parsed as seconds.
        if (headerValue?.Delta is not null)
        {
            finalDelay = headerValue.Delta;
        }
        else if (headerValue?.Date is DateTimeOffset date)
        {
            // Example: a date 30 s ahead of timeProvider's now gives 30 s, while a past date gives
            // a negative span that is rejected below.
            finalDelay = date - timeProvider.GetUtcNow();
        }
        else if (TryParseRawSeconds(response, out var raw))
        {
            finalDelay = raw;
        }

        // Zero is accepted and returns true. A negative or missing delay returns false with delay
        // set to zero.
        if (finalDelay is not null && finalDelay >= TimeSpan.Zero)
        {
            delay = finalDelay.Value;
            return true;
        }

        delay = TimeSpan.Zero;
        return false;
    }

    private static bool TryParseRawSeconds(HttpResponseMessage response, out TimeSpan duration)
    {
        const string headerName = "Retry-After";
        // Only the first header value is tried. Invariant culture and NumberStyles.Float accept
        // fractions such as 1.5 meaning 1.5 s, whatever the host locale.
        if (response.Headers.TryGetValues(headerName, out IEnumerable<string>? values) &&
            double.TryParse(values.FirstOrDefault(), NumberStyles.Float, CultureInfo.InvariantCulture,
                out double seconds))
        {
            duration = TimeSpan.FromSeconds(seconds);
            return true;
        }

        duration = TimeSpan.Zero;
        return false;
    }
}
