using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;

namespace LorbeRel.Infrastructure.DeviceKeys;

/// <summary>The device's meshnet key pair, kept for the user it was made for.</summary>
public interface IDeviceKeyProvider
{
    Task<string> GetPublicKey(int userId);

    Task<string?> GetPrivateKey(int userId);

    Task<MeshnetKeyPair> GenerateKeys(int userId);

    Task<bool> ValidKeysExists(int userId);

    Task DeleteKeys();
}
