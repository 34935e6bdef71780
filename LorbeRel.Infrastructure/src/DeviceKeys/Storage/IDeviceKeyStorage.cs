namespace LorbeRel.Infrastructure.DeviceKeys.Storage;

public interface IDeviceKeyStorage
{
    Task<StoredDeviceKeys?> GetKeys();

    Task Save(StoredDeviceKeys keys);

    Task Delete();
}
