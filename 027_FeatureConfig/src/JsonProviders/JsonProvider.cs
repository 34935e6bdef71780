/*
 * Fetches a named JSON document and its companion .sha1 file through the injected file provider,
 * one request each. The hash is paired with the response's last-modified time so that a caller can
 * decide whether the full JSON is worth downloading.
 */
using FeatureConfig.Abstractions;
using FeatureConfig.Core.Interfaces.Internal;
using FeatureConfig.Core.Model;
using Microsoft.Extensions.Logging;

namespace FeatureConfig.JsonProviders;

public class JsonProvider : IJsonProvider
{
    private readonly IFileProvider _fileProvider;
    private readonly ILogger<JsonProvider> _logger;

    public JsonProvider(IFileProvider fileProvider, ILogger<JsonProvider> logger)
    {
        _fileProvider = fileProvider;
        _logger = logger;
    }

    public async Task<U8String?> GetJson(string jsonName, CancellationToken ct)
    {
        _logger?.LogInformation("Fetching {JsonName} json from remote", jsonName);

        var response = await _fileProvider.GetAsync($"{jsonName}.json", ct).ConfigureAwait(false);
        return response.Content;
    }

    public async Task<TimestampedHash?> GetHash(string jsonName, CancellationToken ct)
    {
        _logger?.LogInformation("Fetching {JsonName} hash from remote", jsonName);

        var response = await _fileProvider.GetAsync($"{jsonName}.sha1", ct).ConfigureAwait(false);
        // A response with no content yields null. Otherwise the content is cast to U8String and
        // stamped with LastModifiedUtc, which may itself be null.
        return response.Content is null
            ? null
            : new TimestampedHash((U8String)response.Content, response.LastModifiedUtc);
    }
}
