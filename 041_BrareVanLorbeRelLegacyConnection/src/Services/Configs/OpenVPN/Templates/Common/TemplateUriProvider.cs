namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;

internal static class TemplateUriProvider
{
    private const string XorTemplateV1 = "/configs/templates/ovpn_xor/1.0/template.xslt";
    private const string TemplateV1 = "/configs/templates/ovpn/2.0.0/template.xslt";
    private const string XorTemplateV2 = "/configs/templates/v2/ovpn_xor/2.0.0/template.xslt";
    private const string TemplateV2 = "/configs/templates/v2/ovpn/2.0.0/template.xslt";

    public static string Value(OpenVpnConfigFlags flags)
    {
        if (flags.HasFlag(OpenVpnConfigFlags.Obfuscated))
        {
            return XorTemplateV1;
        }

        if (flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible))
        {
            return TemplateV2;
        }

        return TemplateV1;
    }
}
