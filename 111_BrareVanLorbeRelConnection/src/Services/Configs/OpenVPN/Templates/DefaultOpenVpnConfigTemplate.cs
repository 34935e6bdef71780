/*
 * Reads the application's bundled XSLT template for the given flags from disk.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN.Templates
{
    internal sealed class DefaultOpenVpnConfigTemplate : IOpenVpnConfigTemplate
    {
        private readonly Common.TemplateFallbackPathProvider _templatePath;
        private readonly OpenVpnConfigFlags _flags;

        public DefaultOpenVpnConfigTemplate(Common.TemplateFallbackPathProvider templatePath, OpenVpnConfigFlags flags)
        {
            _templatePath = templatePath;
            _flags = flags;
        }

        public async Task<string> Read()
        {
            try
            {
                // The path is resolved again for the error message from the same flags, so the
                // message names the file that failed.
                using var reader = File.OpenText(_templatePath.Value(_flags));
                return await reader.ReadToEndAsync();
            }
            catch (Exception x) when (x is IOException or UnauthorizedAccessException)
            {
                throw new LorbeRelCoreException(
                    "Failed to read file: " + _templatePath.Value(_flags),
                    x);
            }
        }
    }
}
