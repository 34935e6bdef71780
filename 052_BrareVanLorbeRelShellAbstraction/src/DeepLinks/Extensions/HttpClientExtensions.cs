/*
 * Replaces the values of the exchange_token and verifier arguments in a link string with fixed
 * placeholder text. DesensitizeLink tests the original string for each name, ignoring case, and
 * passes the running result to DesensitizeSegment, exchange_token first and verifier second, so
 * the second pass works on the output of the first. DesensitizeSegment takes the text from the
 * first match of the name up to the next '&' and substitutes "name=name_placeholder". If no '&'
 * follows, it cuts the string at the match and appends that text. The Uri overload converts the
 * Uri to a string and reuses the string path.
 */
using System;
using System.Net.Http;

namespace BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;

public static class HttpClientExtensions
{
    /// <summary>
    /// Argument names and separator that DesensitizeSegment matches; the placeholder text is built
    /// from the same names.
    /// </summary>
    private const string VerifierTokenSegment = "verifier";
    private const string ExchangeTokenSegment = "exchange_token";
    private const string UriArgumentSeparator = "&";

    public static string DesensitizeLink(this string uri)
    {
        // A null or empty input is returned unchanged, so null goes back to the caller as null.
        if (string.IsNullOrEmpty(uri))
        {
            return uri;
        }

        var result = uri;

        if (uri.ContainsIgnoringCase(ExchangeTokenSegment))
        {
            result = DesensitizeSegment(ExchangeTokenSegment, result);
        }

        if (uri.ContainsIgnoringCase(VerifierTokenSegment))
        {
            result = DesensitizeSegment(VerifierTokenSegment, result);
        }

        return result;
    }

    /// <summary>
    /// Calls ToString on the Uri, so uri must not be null; the masking then runs on that string
    /// form.
    /// </summary>
    public static string DesensitizeLink(this Uri uri)
    {
        return DesensitizeLink(uri.ToString());
    }

    /// <summary>
    /// Example: "a?verifier=abc&amp;state=1" becomes "a?verifier=verifier_placeholder&amp;state=1",
    /// and "a?state=1&amp;Verifier=abc" becomes "a?state=1&amp;verifier=verifier_placeholder",
    /// because the name is written back in lowercase.
    /// </summary>
    private static string DesensitizeSegment(string segmentName, string uri)
    {
        string result;
        var verifierArgumentIndex = uri.IndexOf(segmentName, StringComparison.OrdinalIgnoreCase);
        if (verifierArgumentIndex == -1)
        {
            return uri;
        }

        var verifierArgument = uri.Substring(verifierArgumentIndex);
        if (verifierArgument.Contains(UriArgumentSeparator))
        {
            // Verifier argument is followed by other arguments
            var verifierArgumentValue = verifierArgument.Substring(0, verifierArgument.IndexOf(UriArgumentSeparator, StringComparison.OrdinalIgnoreCase));
            // The text being replaced comes from uri itself, so the ordinal Replace always finds
            // it; it replaces every occurrence of that exact text.
            result = uri.Replace(verifierArgumentValue, segmentName + "=" + segmentName + "_placeholder");
        }
        else
        {
            // No following arguments after verifier
            result = uri.Remove(verifierArgumentIndex) + segmentName + "=" + segmentName + "_placeholder";
        }

        return result;
    }

    private static bool ContainsIgnoringCase(this string value, string other)
    {
        return value.IndexOf(other, StringComparison.OrdinalIgnoreCase) >= 0;
    }
}
