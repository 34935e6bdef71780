/*
 * Header settings with two app names, a platform that defaults to windows, a fixed x64
 * architecture, and an OS version string computed once on first read.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.Http.Configuration;

public class Header
{
    public string UserAgentAppName { get; set; }
    public string MelranexAgentAppName { get; set; }
    public string Platform { get; set; } = "windows";
    public string Os => _os.Value;
    public readonly string Architecture = "x64";
    private readonly Lazy<string> _os = new (Environment.OSVersion.ToString);
}
