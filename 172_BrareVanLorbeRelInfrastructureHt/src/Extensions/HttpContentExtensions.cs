/*
 * Reports whether HTTP content declares the JSON media type. Null content or a missing
 * Content-Type header gives false, and only the media type is compared, ignoring case and any
 * charset parameter.
 */
using System;
using System.Net.Http;

namespace BrareVan.LorbeRel.Infrastructure.Http.Extensions
{
    internal static class HttpContentExtensions
    {
        public static bool HasJsonContentTypeHeader(this HttpContent content)
        {
            if (content == null)
            {
                return false;
            }

            string? mediaType = content.Headers.ContentType?.MediaType;
            return string.Equals(mediaType, JsonMediaTypeHeader.Instance.MediaType, StringComparison.OrdinalIgnoreCase);
        }
    }
}
