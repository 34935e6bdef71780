/*
 * Adds two identifying headers to outgoing HTTP requests from a handler chain: a plain User-Agent
 * string and a JSON Melranex-Agent value. Both values come from one HttpAgentHeaderConfiguration.
 * The User-Agent text is built once in the constructor. The JSON is built on the first request
 * that needs it and then reused for the handler's lifetime.
 */
using System;
using System.Net.Http;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.Http;

namespace LorbeRel.Service.HelpDesk.Http;

/// <summary>
/// A delegating handler for HTTP requests that adds Melranex-specific header information.
/// </summary>
internal class AdditionalHeaderHandler : DelegatingHandler
{
    private const string MelranexAgent = "Melranex-Agent";
    private const string UserAgent = "User-Agent";

    private readonly string _userAgentHeader;
    /// <summary>
    /// Lazy defers reading the configuration and serializing the JSON until the first request that
    /// lacks the header, then caches the string.
    /// </summary>
    private readonly Lazy<string> _melranexAgentHeader;

    /// <summary>
    /// The constructor of the AdditionalHeaderHandler class.
    /// </summary>
    /// <param name="configuration">The configuration of client options.</param>
    public AdditionalHeaderHandler(HttpAgentHeaderConfiguration configuration)
    {
        _userAgentHeader = GetUserAgentHeader(configuration);
        _melranexAgentHeader = new Lazy<string>(() => GetMelranexAgentHeader(configuration));
    }

    /// <inheritdoc />
    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        // Add user-agent header
        if (!request.Headers.Contains(UserAgent))
        {
            // TryAddWithoutValidation skips header-format parsing, so the composed string is added
            // as-is instead of being rejected for its layout.
            request.Headers.TryAddWithoutValidation(UserAgent, _userAgentHeader);
        }

        // A Melranex-Agent header already set by the caller is kept, and ours is not added.
        if (!request.Headers.Contains(MelranexAgent))
        {
            request.Headers.TryAddWithoutValidation(MelranexAgent, _melranexAgentHeader.Value);
        }

        return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
    }

    private static string GetMelranexAgentHeader(HttpAgentHeaderConfiguration configuration)
    {
        // Only App varies with IsApp. Platform is always "Windows".
        var header = new MelranexAgentHeader(
            configuration.IsApp ? "LorbeRel App" : "LorbeRel Service",
            "Windows",
            configuration.Version,
            configuration.Os,
            configuration.Architecture,
            configuration.UpdateChannel);

        // With default serializer options the property names keep their record casing, e.g.
        // {"App":"LorbeRel Service","Platform":"Windows",...}.
        return JsonSerializer.Serialize(header);
    }

    private static string GetUserAgentHeader(HttpAgentHeaderConfiguration configuration)
    {
        var appName = configuration.IsApp ? "MelranexApp" : "MelranexService";
        // Example: service build, version 1.2.3, Os "10.0" gives "MelranexService windows
        // (main/1.2.3) windows/10.0".
        var header = $"{appName} windows (main/{configuration.Version}) windows/{configuration.Os}";

        return header;
    }

    /// <summary>
    /// Positional fields map in order: OS from Os, DeviceInfo from Architecture, AdditionalInfo
    /// from UpdateChannel.
    /// </summary>
    private record MelranexAgentHeader(
        string App,
        string Platform,
        string AppVersion,
        string OS,
        string DeviceInfo,
        string AdditionalInfo);
}
