using System.Net.Http.Headers;

namespace BrareVan.LorbeRel.Infrastructure.Http;

internal static class JsonMediaTypeHeader
{
    public static readonly MediaTypeWithQualityHeaderValue Instance = new("application/json");
}
