using System.Security.Cryptography;
using BrareVan.Liberation.Configuration;
using LorbeRel.Infrastructure.DeviceKeys.Storage;

namespace LorbeRel.Infrastructure.Api;

/// <summary>
/// The key stands in one file under the machine-wide app folder, so the app and the service read the same one;
/// the first to ask makes it at random. Kept encrypted like the device keys beside it.
/// </summary>
public class RandomEncryptionSession : IRandomEncryptionSession
{
    private readonly string _location = Path.Combine(ApplicationPaths.ProgramData, "Meshnet", "mapKey.config");

    public string GeneratedKey => field ??= ReadOrCreate();

    private string ReadOrCreate()
    {
        if (!File.Exists(_location))
        {
            // Written aside and moved in whole, so a reader never sees half a key; the first move wins.
            Directory.CreateDirectory(Path.GetDirectoryName(_location)!);
            var made = $"{_location}.{Environment.ProcessId}";
            File.WriteAllText(made, StringEncryptionHelpers.Encrypt(Convert.ToHexString(RandomNumberGenerator.GetBytes(16))));
            try
            {
                File.Move(made, _location);
            }
            catch (IOException) when (File.Exists(_location))
            {
                File.Delete(made);
            }
        }

        return StringEncryptionHelpers.Decrypt(File.ReadAllText(_location));
    }
}
