/*
 * Maps template flags to the cache key that FileBackedCachedOpenVpnConfigTemplate uses, one key
 * per template variant.
 */
using LorbeRel.Core;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;

internal static class TemplateCacheKeyProvider
{
    private const string XorTemplate = "openvpn-xor-template";
    private const string TemplateV2 = "openvpn-template-v2";
    private const string Template = "openvpn-template";

    public static string Value(OpenVpnConfigFlags flags)
    {
        if (flags.HasFlag(OpenVpnConfigFlags.Obfuscated))
        {
            return XorTemplate;
        }

        if (flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible))
        {
            return TemplateV2;
        }

        return Template;
    }
}
