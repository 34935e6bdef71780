namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

public readonly record struct StoredDeviceKeys(int UserId, string PrivateKey, string PublicKey);
