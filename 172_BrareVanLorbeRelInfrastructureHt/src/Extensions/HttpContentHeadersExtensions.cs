/*
 * Reads the Last-Modified content header as UTC in the Try pattern, so null headers or a missing
 * header return false.
 */
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using BrareVan.LorbeRel.Infrastructure.Http.Exceptions;

namespace BrareVan.LorbeRel.Infrastructure.Http.Extensions;

public static class HttpContentHeadersExtensions
{
    public static bool TryGetLastModifiedUtc(this HttpContentHeaders? headers, out DateTimeOffset lastModifiedUtc)
    {
        if (headers?.LastModified is { } lastModifiedHeader)
        {
            lastModifiedUtc = lastModifiedHeader.ToUniversalTime();
            return true;
        }
        else
        {
            // MinValue only fills the out parameter, so callers must check the return value.
            lastModifiedUtc = DateTimeOffset.MinValue;
            return false;
        }
    }
}
