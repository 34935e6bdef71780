/*
 * Produces the final OpenVPN config text by compiling the XSLT template from an
 * IOpenVpnConfigTemplate and applying it to the XML that OpenVpnXmlConfig renders for the server.
 * The template is read before the XML, and a new transform is compiled on each Read.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Xsl;
using LorbeRel.Core;
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN;

internal class OpenVpnTemplatedConfig : IOpenVpnConfig
{
    private readonly OpenVpnXmlConfig _openVpnXmlConfig;
    private readonly Templates.IOpenVpnConfigTemplate _configTemplate;

    public OpenVpnTemplatedConfig(OpenVpnXmlConfig openVpnXmlConfig, Templates.IOpenVpnConfigTemplate configTemplate)
    {
        _openVpnXmlConfig = openVpnXmlConfig;
        _configTemplate = configTemplate;
    }

    public async Task<string> Read()
    {
        try
        {
            // Because the template is read first, a template failure ends the call before any XML
            // is rendered.
            XslCompiledTransform transform = CreateTransform(await _configTemplate.Read());
            return ApplyTransform(await _openVpnXmlConfig.Read(), transform);
        }
        catch (XsltException ex)
        {
            // Turning XsltException into LorbeRelCoreException lets OpenVpnConfig.Build fall back
            // to the bundled template; other exception types pass through unchanged.
            throw new LorbeRelCoreException(Translations.FailedToApplyXlstTransform, ex);
        }
    }

    private static XslCompiledTransform CreateTransform(string xsltTemplate)
    {
        using var stringReader = new StringReader(xsltTemplate);
        using XmlReader reader = XmlReader.Create(stringReader);
        var transform = new XslCompiledTransform();
        transform.Load(reader);
        return transform;
    }

    private static string ApplyTransform(string configContent, XslCompiledTransform transform)
    {
        using var stringReader = new StringReader(configContent);
        using XmlReader reader = XmlReader.Create(stringReader);
        using var stringWriter = new StringWriter();
        // No XsltArgumentList is passed, so the stylesheet receives no external parameters and
        // works only from the input XML.
        transform.Transform(reader, null, stringWriter);

        return stringWriter.ToString();
    }
}
