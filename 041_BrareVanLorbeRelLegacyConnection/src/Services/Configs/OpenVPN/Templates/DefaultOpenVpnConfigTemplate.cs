/*
 * Reads the bundled XSLT template from the path that TemplateFallbackPathProvider picks for the
 * flags. It is the last source in OpenVpnConfig's fallback chain and uses no network.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Core.Errors;
using LorbeRel.Resources.Properties;
using BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates.Common;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN.Templates;

internal sealed class DefaultOpenVpnConfigTemplate : IOpenVpnConfigTemplate
{
    private readonly TemplateFallbackPathProvider _templatePath;
    private readonly OpenVpnConfigFlags _flags;

    public DefaultOpenVpnConfigTemplate(TemplateFallbackPathProvider templatePath, OpenVpnConfigFlags flags)
    {
        _templatePath = templatePath;
        _flags = flags;
    }

    /// <summary>
    /// Only I/O and access errors become LorbeRelCoreException; a missing file raises
    /// FileNotFoundException, which is an IOException and is therefore wrapped too.
    /// </summary>
    public async Task<string> Read()
    {
        try
        {
            using StreamReader reader = File.OpenText(_templatePath.Value(_flags));
            // The whole file comes back as one string with no parsing; any XSLT problem shows up
            // later in OpenVpnTemplatedConfig.
            return await reader.ReadToEndAsync();
        }
        catch (Exception ex) when (ex is IOException or UnauthorizedAccessException)
        {
            // The message includes the path, so the log shows which file could not be opened. This
            // exception leaves Build, because the fallback has nothing behind it.
            throw new LorbeRelCoreException("Failed to read file: " + _templatePath.Value(_flags), ex);
        }
    }
}
