/*
 * Wraps a System.Uri for in-app navigation. Query parameters are parsed once, at construction,
 * into a key-to-values dictionary. Partial strings are normalised to the app scheme with no port,
 * while FromUri keeps the given Uri as it is. Matching compares only the host, case-insensitively.
 * Equality and hashing, in contrast, use the whole underlying Uri.
 */
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Navigation;

public sealed record NavigationUri
{
    private const string Scheme = "lorberel";
    /// <summary>
    /// A single shared read-only empty dictionary, so instances without a query need no allocation
    /// of their own.
    /// </summary>
    private static readonly IReadOnlyDictionary<string, string[]> _empty = new ReadOnlyDictionary<string, string[]>(new Dictionary<string, string[]>());

    private readonly Uri _uri;
    private readonly IReadOnlyDictionary<string, string[]> _parameters;

    /// <summary>
    /// The default instance is a relative "/" with no parameters, so it has no host to compare.
    /// </summary>
    public NavigationUri()
    {
        _uri = new Uri("/", UriKind.RelativeOrAbsolute);
        _parameters = _empty;
    }

    /// <summary>
    /// Forces the app scheme and drops the port, so "settings?x=1" turns into a lorberel link with
    /// host "settings".
    /// </summary>
    private NavigationUri(string uri)
    {
        UriBuilder uriBuilder = new(uri)
        {
            Scheme = Scheme,
            Port = -1
        };
        _uri = uriBuilder.Uri;
        _parameters = _uri.ParseQueryString();
    }

    /// <summary>
    /// Unlike the string constructor, this keeps the caller's scheme and port.
    /// </summary>
    private NavigationUri(Uri uri)
    {
        _uri = uri;
        _parameters = _uri.ParseQueryString();
    }

    public static NavigationUri FromPartialUri(string uri)
    {
        return new NavigationUri(uri);
    }

    public static NavigationUri FromUri(Uri uri)
    {
        return new NavigationUri(uri);
    }

    public bool IsMatch(in NavigationUri requestedNavigationUri)
    {
        return _uri.Host.Equals(
           requestedNavigationUri._uri.Host,
           StringComparison.OrdinalIgnoreCase);
    }

    public static implicit operator Uri(in NavigationUri uri) => uri._uri;

    /// <summary>
    /// Returns null for a missing key, and also for a key whose value array is empty; otherwise it
    /// returns the first value.
    /// </summary>
    public string? GetSingleValue(string key)
    {
        if (!_parameters.TryGetValue(key, out string[]? list))
        {
            return null;
        }

        return list.FirstOrDefault();
    }

    /// <summary>
    /// Returns an empty array for a missing key, so callers need no null check.
    /// </summary>
    public string[] GetValues(string key)
    {
        if (!_parameters.TryGetValue(key, out string[]? list))
        {
            return [];
        }

        return list;
    }

    public override string ToString()
    {
        return _uri.ToString();
    }

    /// <summary>
    /// Replaces the record's generated member-wise equality with a Uri comparison. A null argument
    /// compares as not equal.
    /// </summary>
    public bool Equals(NavigationUri? other)
    {
        return _uri.Equals(other?._uri);
    }

    /// <summary>
    /// Hashes the same Uri that Equals compares, keeping the two consistent.
    /// </summary>
    public override int GetHashCode()
    {
        return _uri.GetHashCode();
    }
}
