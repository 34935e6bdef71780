/*
 * Constant names for two named HTTP client configurations.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Configuration;

internal static class HttpClientNames
{
    public const string Default = "http_processor";
    public const string Minimal = "http_processor_minimal";
}
