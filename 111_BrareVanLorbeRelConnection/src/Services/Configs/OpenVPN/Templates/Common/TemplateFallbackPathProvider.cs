/*
 * Resolves the path of the template bundled with the application, under the entry assembly
 * directory reported by the sandbox assemblies cache provider.
 */
using System.IO;
using BrareVan.Liberation.Configuration;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates.Common
{
    internal class TemplateFallbackPathProvider
    {
        /// <summary>
        /// Relative paths with backslash separators, each combined with the assembly directory.
        /// </summary>
        private const string TemplatePath = @"Resources\templates\template.xslt";
        private const string TemplateV2Path = @"Resources\templates\template_v2.xslt";
        private const string XorTemplatePath = @"Resources\templates\xor_template.xslt";

        private readonly ISandboxAssembliesCacheProvider _assembliesCacheProvider;

        public TemplateFallbackPathProvider(ISandboxAssembliesCacheProvider assembliesCacheProvider)
        {
            _assembliesCacheProvider = assembliesCacheProvider;
        }

        /// <summary>
        /// Uses the same order of precedence as TemplateCacheKeyProvider: xor_template.xslt first,
        /// then template_v2.xslt for DCO, else template.xslt. For example, when both flags are set,
        /// the xor path is returned.
        /// </summary>
        public string Value(OpenVpnConfigFlags flags)
        {
            var assemblyLocation = _assembliesCacheProvider.EntryAssemblyDirectory();

            if (flags.HasFlag(OpenVpnConfigFlags.Obfuscated))
            {
                return Path.Combine(assemblyLocation, XorTemplatePath);
            }

            if (flags.HasFlag(OpenVpnConfigFlags.DataChannelOffloadCompatible))
            {
                return Path.Combine(assemblyLocation, TemplateV2Path);
            }

            return Path.Combine(assemblyLocation, TemplatePath);
        }
    }
}
