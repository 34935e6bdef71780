/*
 * Collects the running client's entry assembly version, OS, process bitness and update channel for
 * agent headers. OS and bitness are computed once per process and shared by all instances, while
 * each instance calls the channel provider only on its first UpdateChannel read.
 */
using System;
using LorbeRel.Core.Interfaces.Settings;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.Infrastructure.Http;

public class HttpAgentHeaderConfiguration
{
    private static readonly Lazy<string> _os = new(() => Environment.OSVersion.ToString());
    private static readonly Lazy<string> _architecture =
        new(() => Environment.Is64BitProcess ? "x64" : "x86");
    private readonly Lazy<string?> _channelName;

    public HttpAgentHeaderConfiguration(
        IUpdateChannelProvider updateChannelProvider, ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
    {
        _channelName = new(updateChannelProvider.Get);
        Version = sandboxAssembliesCacheProvider.EntryAssemblyVersion();
        Os = _os.Value;
        Architecture = _architecture.Value;
    }

    public string Version { get; set; }

    public virtual bool IsApp { get; set; }

    /// <summary>
    /// A null channel from the provider yields an empty string.
    /// </summary>
    public string UpdateChannel => _channelName.Value ?? string.Empty;

    public string Os { get; set; }

    public string Architecture { get; set; }
}
