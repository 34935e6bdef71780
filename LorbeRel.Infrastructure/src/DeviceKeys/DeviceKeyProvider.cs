using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using LorbeRel.Infrastructure.DeviceKeys.Storage;

namespace LorbeRel.Infrastructure.DeviceKeys;

/// <summary>Answers keys only for the user they were made for; a new pair replaces the stored one.</summary>
public class DeviceKeyProvider(IDeviceKeyStorage storage, IDeviceKeyPairGenerator generator) : IDeviceKeyProvider
{
    public async Task<string> GetPublicKey(int userId) =>
        await GetKeysOf(userId).ConfigureAwait(false) is { } keys ? keys.PublicKey : string.Empty;

    public async Task<string?> GetPrivateKey(int userId) =>
        (await GetKeysOf(userId).ConfigureAwait(false))?.PrivateKey;

    public async Task<MeshnetKeyPair> GenerateKeys(int userId)
    {
        var keyPair = await generator.GenerateKeyPair().ConfigureAwait(false);
        await storage.Save(new StoredDeviceKeys(userId, keyPair.PrivateKey, keyPair.PublicKey)).ConfigureAwait(false);
        return keyPair;
    }

    public async Task<bool> ValidKeysExists(int userId) =>
        await GetKeysOf(userId).ConfigureAwait(false) is { } keys
        && !string.IsNullOrEmpty(keys.PrivateKey) && !string.IsNullOrEmpty(keys.PublicKey);

    public Task DeleteKeys() => storage.Delete();

    private async Task<StoredDeviceKeys?> GetKeysOf(int userId) =>
        await storage.GetKeys().ConfigureAwait(false) is { } keys && keys.UserId == userId ? keys : null;
}
