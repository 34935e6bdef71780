using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using LorbeRel.Infrastructure.DeviceKeys.Storage;
using Microsoft.Extensions.DependencyInjection;

namespace LorbeRel.Infrastructure.DeviceKeys;

public static class DeviceKeysServiceCollectionExtensions
{
    public static IServiceCollection AddDeviceKeys<TGenerator>(this IServiceCollection services)
        where TGenerator : class, IDeviceKeyPairGenerator =>
        services
            .AddSingleton<IDeviceKeyPairGenerator, TGenerator>()
            .AddSingleton<IDeviceKeyStorage, DeviceKeyStorage>()
            .AddSingleton<IDeviceKeyProvider, DeviceKeyProvider>();
}
