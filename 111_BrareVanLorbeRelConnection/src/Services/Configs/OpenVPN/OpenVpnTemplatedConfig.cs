/*
 * Produces the final OpenVPN configuration text by compiling an XSLT template and applying it to
 * the XML that describes the server. Read fetches the template first, then the XML, and returns
 * the output of the transform as a string.
 */
using System.IO;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Xsl;
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN
{
    /// <summary>
    /// Source that TempOpenVpnConfig reads before it writes the file.
    /// </summary>
    internal class OpenVpnTemplatedConfig : IOpenVpnConfig
    {
        private readonly OpenVpnXmlConfig _openVpnXmlConfig;
        private readonly Templates.IOpenVpnConfigTemplate _configTemplate;

        public OpenVpnTemplatedConfig(
            OpenVpnXmlConfig openVpnXmlConfig,
            Templates.IOpenVpnConfigTemplate configTemplate)
        {
            _openVpnXmlConfig = openVpnXmlConfig;
            _configTemplate = configTemplate;
        }

        public async Task<string> Read()
        {
            // XsltException is rethrown as LorbeRelCoreException, so OpenVpnConfig.Build can fall
            // back to the bundled template.
            try
            {
                var transform = CreateTransform(await _configTemplate.Read());
                return ApplyTransform(await _openVpnXmlConfig.Read(), transform);
            }
            catch (XsltException ex)
            {
                throw new LorbeRelCoreException(Translations.FailedToApplyXlstTransform, ex);
            }
        }

        private static XslCompiledTransform CreateTransform(string xsltTemplate)
        {
            using var stringReader = new StringReader(xsltTemplate);
            using var reader = XmlReader.Create(stringReader);
            // Compiled again from the template text on every Read; no compiled transform is kept
            // between builds.
            var transform = new XslCompiledTransform();
            transform.Load(reader);

            return transform;
        }

        private static string ApplyTransform(string configContent, XslCompiledTransform transform)
        {
            using var stringReader = new StringReader(configContent);
            using var reader = XmlReader.Create(stringReader);
            using var stringWriter = new StringWriter();

            // The null argument list passes no external parameters to the template, so every
            // server value must come from the input XML.
            transform.Transform(
                reader,
                /*results*/ null,
                stringWriter);

            return stringWriter.ToString();
        }
    }
}
