/*
 * Collects path segments and query parameters in order and builds a ResourceUri as two parallel
 * strings. One is the real text; in the other, flagged segments and parameter values become "*".
 * Build appends segments, then parameters, to both strings in step, so they differ only in the
 * masked parts. At least one segment is required.
 */
using System.Linq;
using System.Text;

namespace BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

using System;
using System.Collections.Generic;

public sealed class ResourceUriBuilder
{
    private const char SegmentSeparator = '/';
    private const string SanitizedSymbol = "*";
    private const char QuerySeparator = '?';
    private const char ArgumentSeparator = '&';

    private readonly List<QueryParameter> _queryParameters = [];
    private readonly List<UriSegment> _segments = [];

    public ResourceUriBuilder()
    {
    }

    public ResourceUriBuilder(string uri)
    {
        // Leading and trailing slashes are trimmed so joining does not double them: "/users/"
        // becomes "users". Segments added later are not trimmed.
        _segments.Add(new UriSegment(uri.TrimStart('/').TrimEnd('/'), false));
    }

    public ResourceUriBuilder AddSegment(string uriPart, bool sanitize)
    {
        _segments.Add(new UriSegment(uriPart, sanitize));
        return this;
    }

    public ResourceUriBuilder AddParameter(QueryParameter parameter)
    {
        _queryParameters.Add(parameter);
        return this;
    }

    public static implicit operator ResourceUriBuilder(string uri) => new(uri);

    public ResourceUri Build()
    {
        if (_segments.Count == 0)
        {
            throw new InvalidOperationException("Cannot build ResourceUri without segments.");
        }

        var sanitized = new StringBuilder(256);
        var unsanitized = new StringBuilder(256);

        BuildUrl(sanitized, unsanitized);
        BuildQuery(sanitized, unsanitized);

        return new ResourceUri(unsanitized.ToString(), sanitized.ToString());
    }

    private void BuildUrl(StringBuilder sanitized, StringBuilder unsanitized)
    {
        foreach (var segment in _segments)
        {
            // No separator goes before the first segment, so segments "a" and "b" give "a/b" with
            // no leading slash.
            if (unsanitized.Length > 0)
            {
                unsanitized.Append(SegmentSeparator);
            }

            unsanitized.Append(segment.Value);

            if (sanitized.Length > 0)
            {
                sanitized.Append(SegmentSeparator);
            }

            sanitized.Append(segment.Sanitize ? SanitizedSymbol : segment.Value);
        }
    }

    private void BuildQuery(StringBuilder sanitized, StringBuilder unsanitized)
    {
        // A '?' anywhere in the last segment means a query has already started, so every parameter
        // uses '&'. For example, segment "list?x=1" plus parameter p=2 gives "list?x=1&p=2".
        var lastSegmentHasLeadingQuery = _segments.LastOrDefault()?.Value.Contains(QuerySeparator) ?? false ;

        for (var i = 0; i < _queryParameters.Count; i++)
        {
            var parameter = _queryParameters[i];
            var separator = i > 0 || lastSegmentHasLeadingQuery ? ArgumentSeparator : QuerySeparator;
            AppendQueryParameter(unsanitized, parameter.Name, parameter.Value, separator);
            // Names are never masked; only values flagged for sanitizing become "*". Nothing is
            // URL-encoded at this step.
            AppendQueryParameter(sanitized, parameter.Name, parameter.Sanitize ? SanitizedSymbol : parameter.Value, separator);
        }
    }

    private static void AppendQueryParameter(
        StringBuilder builder,
        string name,
        string value,
        char separator)
    {
        builder.Append(separator)
            .Append(name)
            .Append('=')
            .Append(value);
    }

    private sealed record UriSegment(string Value, bool Sanitize);
}
