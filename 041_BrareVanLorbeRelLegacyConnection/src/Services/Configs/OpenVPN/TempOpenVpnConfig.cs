/*
 * Writes the rendered OpenVPN configuration to one fixed file under common application data and
 * returns that file's path. The content is produced first; then the directory is created if needed
 * and the file is written.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.Exceptions;

namespace BrareVan.LorbeRel.LegacyConnection.Services.Configs.OpenVPN;

internal class TempOpenVpnConfig(IOpenVpnConfig config)
{
    public async Task<string> Create()
    {
        // Read runs outside the try, so template and transform errors keep their own types; only
        // write failures are wrapped.
        var template = await config.Read();

        try
        {
            var location = GetConfigFilePath();
            // CreateText replaces any earlier file, so every call overwrites the same path.
            await using StreamWriter fileWriter = File.CreateText(location);
            await fileWriter.WriteAsync(template);
            return location;
        }
        catch (IOException ioException)
        {
            // Build does not catch LorbeRelServiceException, so a write failure does not trigger
            // the fallback template.
            throw new LorbeRelServiceException("Failed to write OpenVPN configuration file to disk.", ioException);
        }
    }

    private static string GetConfigFilePath()
    {
        var path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel",
            "configs");

        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }

        return Path.Combine(path, "openvpn-config");
    }
}
