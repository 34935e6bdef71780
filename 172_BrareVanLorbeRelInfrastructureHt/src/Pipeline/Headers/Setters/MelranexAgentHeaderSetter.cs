/*
 * Sets a custom agent header whose value is a JSON object describing the application, built from
 * HTTP configuration. The value is serialized once, on first use, and reused for every later
 * request handled by the same instance.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.LorbeRel.Infrastructure.Http.Configuration;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Commands;
using BrareVan.LorbeRel.Infrastructure.Serialization;

namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers.Setters;

internal class MelranexAgentHeaderSetter : IRequestHeaderSetter
{
    /// <summary>
    /// Lazy, so configuration is read on the first Process call rather than in the constructor.
    /// Later configuration changes are not picked up by this instance.
    /// </summary>
    private readonly Lazy<string> _melranexAgentHeader;

    public MelranexAgentHeaderSetter(IOptionsMonitor<HttpConfig> headerConfiguration, IJsonSerializer jsonSerializer) =>
        _melranexAgentHeader = new Lazy<string>(() => GetMelranexAgentHeader(headerConfiguration.CurrentValue, jsonSerializer));

    public Task Process(HttpRequestCommand requestCommand)
    {
        requestCommand.PreparedRequest.Headers.SetMelranexAgent(_melranexAgentHeader.Value);
        return Task.CompletedTask;
    }

    private static string GetMelranexAgentHeader(HttpConfig configuration, IJsonSerializer jsonSerializer)
    {
        // UpdateChannel goes into AdditionalInfo and Architecture into DeviceInfo; the serialized
        // property names depend on MelranexAgentHeader and the serializer's settings.
        var model = new MelranexAgentHeader
        {
            App = configuration.Header.MelranexAgentAppName,
            AppVersion = configuration.Version,
            OS = configuration.Header.Os,
            AdditionalInfo = configuration.UpdateChannel,
            DeviceInfo = configuration.Header.Architecture,
            Platform = configuration.Header.Platform,
        };

        return jsonSerializer.Serialize(model);
    }
}

/// <summary>
/// Data shape for the header. Each property defaults to an empty string, so an unset value
/// serializes as empty rather than null.
/// </summary>
internal class MelranexAgentHeader
{
    public string App { get; set; } = string.Empty;
    public string Platform { get; set; } = string.Empty;
    public string AppVersion { get; set; } = string.Empty;
    public string OS { get; set; } = string.Empty;
    public string DeviceInfo { get; set; } = string.Empty;
    public string AdditionalInfo { get; set; } = string.Empty;
}
