using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.LegacyConnection.Common.Meshnet.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Events;
using BrareVan.LorbeRel.Meshnet.Service.Storage;
using LorbeRel.Core.Interfaces.FileInteraction;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.LorbeRel.Meshnet.Service.Tests;

public class MeshnetServiceTests
{
    private sealed class Registry : IStateRegistry
    {
        public readonly List<string> Writes = [];
        public string? Get(string key) => Writes.LastOrDefault();
        public void Set(string key, string value, bool useKey = true) => Writes.Add($"{key}={value}");
        public string? this[string key] { get => Get(key); set => Set(key, value!); }
        public IStateRegistry Subscribe(string key, Func<string, Task> handler) => this;
        public IStateRegistry Unsubscribe(string key, Func<string, Task> handler) => this;
        public IReadOnlyDictionary<string, string> States => new Dictionary<string, string>();
    }

    private sealed class TempPaths : IDirectoryPathProvider
    {
        public readonly string Root = Directory.CreateTempSubdirectory().FullName;
        public string GetProgramDataPath() => Root;
    }

    [Test]
    public async Task StateNotifier_PublishesOnlySettledChangedStates_AsTheAppReadsThem()
    {
        var registry = new Registry();
        var notifier = new MeshnetStateNotifier(registry, NullLogger<MeshnetStateNotifier>.Instance);

        foreach (var state in new[] { MeshnetState.TurningOn, MeshnetState.On, MeshnetState.On, MeshnetState.TurningOff, MeshnetState.Off })
            await notifier.Handle(new MeshnetStateEvent(state), CancellationToken.None);

        Assert.That(registry.Writes, Is.EqualTo(new[] { "meshnet.status=On", "meshnet.status=Off" }));
    }

    [Test]
    public void UuidStorage_KeepsTheUuidEncryptedUntilDeleted()
    {
        var paths = new TempPaths();
        var storage = new MeshnetMachineUuidStorage(paths, NullLogger<MeshnetMachineUuidStorage>.Instance);

        Assert.That(storage.GetMachineUuid(), Is.Null);
        storage.Save("uuid-1");
        var file = Path.Combine(paths.Root, "Meshnet", "meshnetIdentifier.config");
        Assert.That(File.ReadAllText(file), Does.Not.Contain("uuid-1"));
        Assert.That(storage.GetMachineUuid(), Is.EqualTo("uuid-1"));

        storage.DeleteUuid();
        Assert.That(storage.GetMachineUuid(), Is.Null);
    }
}
