/*
 * Writes the generated configuration to one fixed file under the common application data folder
 * and returns its path. The content is produced before the file is opened, so a failure while
 * producing it leaves any earlier file untouched.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using LorbeRel.Service.Contracts.Exceptions;

namespace BrareVan.LorbeRel.Connection.Services.Configs.OpenVPN
{
    internal class TempOpenVpnConfig
    {
        private readonly IOpenVpnConfig _config;

        public TempOpenVpnConfig(IOpenVpnConfig config)
        {
            _config = config;
        }

        public async Task<string> Create()
        {
            var configContent = await _config.Read();
            try
            {
                var location = GetConfigFilePath();
                // File.CreateText overwrites the earlier file, because every Build writes to the
                // same openvpn-config path.
                using (var fileWriter = File.CreateText(location))
                {
                    await fileWriter.WriteAsync(configContent);
                }

                return location;
            }
            catch (IOException ex)
            {
                throw new LorbeRelServiceException("Failed to write OpenVPN configuration file to disk.", ex);
            }
        }

        private static string GetConfigFilePath()
        {
            var tempPath = Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData);
            var configFolder = Path.Combine(tempPath, "LorbeRel", "configs");

            if (!Directory.Exists(configFolder))
            {
                Directory.CreateDirectory(configFolder);
            }

            return Path.Combine(configFolder, "openvpn-config");
        }
    }
}
