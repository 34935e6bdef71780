using System.Text.Json;
using LorbeRel.Core.Interfaces.FileInteraction;

namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

/// <summary>Keeps the key pair encrypted in one file under the service's ProgramData folder.</summary>
public class DeviceKeyStorage(IDirectoryPathProvider pathProvider) : IDeviceKeyStorage
{
    private readonly string _location = Path.Combine(pathProvider.GetProgramDataPath(), "Meshnet", "deviceKeys.config");

    public async Task<StoredDeviceKeys?> GetKeys()
    {
        if (!File.Exists(_location))
            return null;
        var text = StringEncryptionHelpers.Decrypt(await File.ReadAllTextAsync(_location).ConfigureAwait(false));
        return JsonSerializer.Deserialize<StoredDeviceKeys>(text);
    }

    public async Task Save(StoredDeviceKeys keys)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(_location)!);
        await File.WriteAllTextAsync(_location, StringEncryptionHelpers.Encrypt(JsonSerializer.Serialize(keys))).ConfigureAwait(false);
    }

    public Task Delete()
    {
        File.Delete(_location);
        return Task.CompletedTask;
    }
}
