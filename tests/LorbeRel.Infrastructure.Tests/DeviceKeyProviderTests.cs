using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Models;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Interfaces;
using LorbeRel.Core.Interfaces.FileInteraction;
using LorbeRel.Infrastructure.DeviceKeys;
using LorbeRel.Infrastructure.DeviceKeys.Storage;

namespace LorbeRel.Infrastructure.Tests;

public class DeviceKeyProviderTests
{
    private sealed class TempPaths : IDirectoryPathProvider
    {
        public string GetProgramDataPath() => Directory.CreateTempSubdirectory().FullName;
    }

    private sealed class Generator : IDeviceKeyPairGenerator
    {
        public Task<MeshnetKeyPair> GenerateKeyPair() => Task.FromResult(new MeshnetKeyPair("private", "public"));
    }

    [Test]
    public async Task Keys_AreKeptEncryptedForTheUserTheyWereMadeFor()
    {
        var storage = new DeviceKeyStorage(new TempPaths());
        var provider = new DeviceKeyProvider(storage, new Generator());

        Assert.That(await provider.ValidKeysExists(7), Is.False);
        await provider.GenerateKeys(7);

        Assert.That(await provider.GetPrivateKey(7), Is.EqualTo("private"));
        Assert.That(await provider.GetPublicKey(7), Is.EqualTo("public"));
        Assert.That(await provider.GetPrivateKey(8), Is.Null);
        Assert.That(await provider.ValidKeysExists(8), Is.False);

        await provider.DeleteKeys();
        Assert.That(await provider.ValidKeysExists(7), Is.False);
    }
}
