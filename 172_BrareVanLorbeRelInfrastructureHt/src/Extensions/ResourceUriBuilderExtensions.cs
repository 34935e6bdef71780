/*
 * Convenience overloads for ResourceUriBuilder that turn sanitizing off by default and add
 * parameters one at a time. Each returns the same builder, so calls can be chained.
 */
using System.Collections.Generic;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request;

namespace BrareVan.LorbeRel.Infrastructure.Http.Extensions;

public static class ResourceUriBuilderExtensions
{
    public static ResourceUriBuilder AddSegment(
        this ResourceUriBuilder builder,
        string segment)
    {
        // With sanitizing off, the segment text appears unchanged in both the sanitized and
        // unsanitized strings built later.
        return builder.AddSegment(segment, sanitize: false);
    }

    public static ResourceUriBuilder AddParameters(
        this ResourceUriBuilder builder,
        IEnumerable<QueryParameter> parameters)
    {
        // Parameters are added in enumeration order, which becomes their order in the query
        // string.
        foreach (var parameter in parameters)
        {
            builder.AddParameter(parameter);
        }

        return builder;
    }

    public static ResourceUriBuilder AddParameter(
        this ResourceUriBuilder builder,
        string name,
        string value)
    {
        return builder.AddParameter(name, value, sanitize: false);
    }

    public static ResourceUriBuilder AddParameter(
        this ResourceUriBuilder builder,
        string name,
        string value,
        bool sanitize)
    {
        return builder.AddParameter(new QueryParameter(name, value, sanitize));
    }
}
