using System.IO;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;

internal class TemplateFallbackPathProvider
{
    /// <summary>
    /// These relative paths use Windows separators and are joined to the entry assembly directory
    /// at call time.
    /// </summary>
    private const string TemplatePath = @"Resources\templates\template.xslt";
    private const string TemplateV2Path = @"Resources\templates\template_v2.xslt";
    private const string XorTemplatePath = @"Resources\templates\xor_template.xslt";
    private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;

    public TemplateFallbackPathProvider(ISandboxAssembliesCacheProvider assembliesCacheProvider)
    {
        _assembliesCacheProvider = assembliesCacheProvider;
    }

    public string Value(OpenVpnConfigFlags flags)
    {
        var path = _assembliesCacheProvider.EntryAssemblyDirectory();

        if (flags.HasFlag(OpenVpnConfigFlags.Obfuscated))
        {
            return Path.Combine(path, XorTemplatePath);
        }

        if (flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible))
        {
            return Path.Combine(path, TemplateV2Path);
        }

        return Path.Combine(path, TemplatePath);
    }
}
