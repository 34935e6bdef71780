using System;
using System.IO;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;

internal static class TemplatePathProvider
{
    private const string TemplatePath = @"LorbeRel\configs\templates\template.xslt";
    private const string TemplateV2Path = @"LorbeRel\configs\templates\template_v2.xslt";
    private const string XorTemplatePath = @"LorbeRel\configs\templates\xor_template.xslt";

    public static string Value(OpenVpnConfigFlags flags)
    {
        // The CommonApplicationData folder is rooted, so the combined path is absolute, and
        // Path.GetDirectoryName on it returns the templates folder.
        var path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);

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
