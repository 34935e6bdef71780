/*
 * Resolves where a downloaded template is saved and read. The location is
 * LorbeRel\configs\templates under the common application data folder, with one file for each
 * template variant.
 */
using System;
using System.IO;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates.Common
{
    internal static class TemplatePathProvider
    {
        private const string TemplatePath = "LorbeRel\\configs\\templates\\template.xslt";
        private const string TemplateV2Path = "LorbeRel\\configs\\templates\\template_v2.xslt";
        private const string XorTemplatePath = "LorbeRel\\configs\\templates\\xor_template.xslt";

        /// <summary>
        /// Same order of precedence as the fallback provider. The folder is looked up again on
        /// every call, and FileBackedOpenVpnConfigTemplate calls this method several times per read
        /// or write.
        /// </summary>
        public static string Value(OpenVpnConfigFlags flags)
        {
            var commonRoamingAppDataPath = Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData);

            if (flags.HasFlag(OpenVpnConfigFlags.Obfuscated))
            {
                return Path.Combine(commonRoamingAppDataPath, XorTemplatePath);
            }

            if (flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible))
            {
                return Path.Combine(commonRoamingAppDataPath, TemplateV2Path);
            }

            return Path.Combine(commonRoamingAppDataPath, TemplatePath);
        }
    }
}
