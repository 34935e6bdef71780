/*
 * Decides whether a URL may be given the trusted-pass token, which it allows only for https
 * addresses whose host is one of a fixed set of domains or a subdomain of one. It also reports
 * whether an address already has the token parameter in its query. The string overload parses the
 * text and then hands the result to the Uri overload.
 */
using System;
using System.Linq;

namespace BrareVan.LorbeRel.Security.Contracts.TrustPass;

public static class TrustedPassHostPolicy
{
    public const string TokenParameter = "trusted_pass_token";

    public const string OwnerParameter = "owner_id";

    private static readonly string[] _firstPartyDomains =
    [
        "portal.example", "billing.example", "storage.example", "vault.example", "tunnel.example"
    ];

    public static bool MayReceiveToken(
        string url
    )
    {
        // Relative or unparsable text gives false before any host check runs.
        return Uri.TryCreate(url, UriKind.Absolute, out Uri? uri) && MayReceiveToken(uri);
    }

    /// <param name="uri">The address a browser would open.</param>
    public static bool MayReceiveToken(
        Uri uri
    )
    {
        // Only https addresses may receive a token.
        if (!uri.Scheme.Equals(Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase))
        {
            return false;
        }

        // IdnHost gives the ASCII form of the host, and trimming the trailing dot makes
        // "portal.example." match.
        string host = uri.IdnHost.TrimEnd('.');
        // The "." prefix stops "xportal.example" from matching, while "a.portal.example" still
        // does.
        return _firstPartyDomains.Any(domain =>
            host.Equals(domain, StringComparison.OrdinalIgnoreCase)
            || host.EndsWith("." + domain, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>
    /// True when the address already carries the trusted-pass token parameter.
    /// </summary>
    public static bool CarriesToken(
        Uri uri
    )
    {
        // A name with no "=" still counts, and names are compared as written, without
        // percent-decoding.
        return uri.Query.TrimStart('?')
            .Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(pair => pair.Split('=', 2)[0])
            .Any(name => name.Equals(TokenParameter, StringComparison.OrdinalIgnoreCase));
    }
}
