using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Infrastructure.States;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.FeaturesControl;
using ThreatProtection.Contracts.FileProtection;
using ThreatProtection.Contracts.WebMonitor;
using ThreatProtection.Contracts.WebProtection;
using ThreatProtectionService.Api.Ipc;
using ThreatProtectionService.Core.Interfaces;

namespace ThreatProtectionService.Tests;

// The app-side endpoint shares the service's key storage, since both live in this process.
public class ServicePipeTests
{
    private static readonly string Root = Path.Combine(Path.GetTempPath(), $"tp-tests-{Guid.NewGuid():N}");
    private ThreatProtectionServiceApp _app = null!;
    private Task<int> _run = null!;
    private IServiceProvider _service = null!;
    private ServiceProvider _client = null!;

    [OneTimeSetUp]
    public async Task StartService()
    {
        Environment.SetEnvironmentVariable(ApplicationPaths.RootEnvironmentVariable, Root);
        Directory.CreateDirectory(ApplicationPaths.ProgramData);
        File.WriteAllText(ApplicationPaths.RemoteConfigFilePath,
            $"{{\"Service\":{{\"ThreatProtectionFolderPath\":\"{ApplicationPaths.ThreatProtectionFolderPath}\"}}}}");
        _app = new ThreatProtectionServiceApp();
        _run = _app.RunAsync([]);
        var states = await Until(() => _app.Services?.GetService<IStateRegistry>());
        await Until(() => states.Get("tp.lifetime") == "Running" ? states : null);
        _service = _app.Services!;
        _client = PipeEndpoint.Create(_service.GetRequiredService<IKeyStorage>(), $"brarevan\\test\\{Guid.NewGuid():N}",
            PipeServerNames.ThreatProtectionServiceServerBaseName).BuildServiceProvider();
        await _client.GetRequiredService<PipeHost>().Start(CancellationToken.None);
    }

    [OneTimeTearDown]
    public void TearDown()
    {
        _client.Dispose();
        Directory.Delete(Root, true);
    }

    [Test, Order(1)]
    public async Task Version_IsAnsweredOverThePipe()
    {
        var version = await Query<SettingsCommands.GetThreatProtectionVersion, Version>(default);

        Assert.That(version, Is.Not.Null);
    }

    [Test, Order(1)]
    public async Task FileProtectionIpc_FindingItsQueriesTaken_LeavesThemInPlaceWhenDisposed()
    {
        // A second instance, with commands of its own, finds the service's instance holding the queries.
        using var other = PipeEndpoint.Create(_service.GetRequiredService<IKeyStorage>(), $"brarevan\\test\\{Guid.NewGuid():N}",
            PipeServerNames.ThreatProtectionServiceServerBaseName).BuildServiceProvider();
        ActivatorUtilities.CreateInstance<FileProtectionIpc>(_service, other.GetRequiredService<ICommandTarget>()).Dispose();

        Assert.That(await Query<FileProtectionCommands.GetCurrentState, bool>(default), Is.False);
    }

    [Test, Order(2)]
    public async Task FileProtection_StartedWithToken_QuarantinesMalwareAndKeepsItsHistory()
    {
        var downloads = Directory.CreateDirectory(Path.Combine(Root, "downloads")).FullName;
        File.WriteAllText(Path.Combine(downloads, "eicar.com"), @"X5O!P%@AP[4\PZX54(P^)7CC)7}$EICAR-STANDARD-ANTIVIRUS-TEST-FILE!$H+H*");
        File.WriteAllText(Path.Combine(downloads, "notes.txt"), "nothing to see");

        await Command(new SettingsCommands.UpdateToken("token"));
        await Command(new FileProtectionCommands.Start(false, "token"));
        await Command(new FileProtectionCommands.StartSystemScan(downloads));
        var history = await Until(async () =>
        {
            var entries = await Query<FileProtectionCommands.GetHistory, FileActivityDetails[]>(new(10, 0));
            return entries?.Length > 0 ? entries : null;
        });
        var quarantined = await Query<FileProtectionCommands.GetQuarantinedHistory, FileActivityDetails[]>(new(10, 0));

        Assert.That(await Query<FileProtectionCommands.GetCurrentState, bool>(default), Is.True);
        Assert.That(history.Single().FilePath, Does.EndWith("eicar.com"));
        Assert.That(quarantined!.Single().Action, Is.EqualTo(FileAction.Quarantined));
        Assert.That(File.Exists(Path.Combine(downloads, "eicar.com")), Is.False);
    }

    [Test, Order(3)]
    public async Task WebProtection_StartedWithToken_ReportsRunning()
    {
        await Command(new WebProtectionCommands.WebProtectionStart("token"));

        Assert.That(await Query<WebProtectionCommands.GetWebProtectionState, bool>(default), Is.True);
    }

    [Test, Order(4)]
    public async Task WebCategory_SwitchedOnAndBack_ChangesItInTheEngine()
    {
        await Command(new WebProtectionCommands.SetCategoryEnabled(ManglerCategory.Malware, true));
        var on = await Query<WebProtectionCommands.GetWebProtectionCategories, WebCategory[]>(default);
        await Command(new WebProtectionCommands.SetCategoryEnabled(ManglerCategory.Malware, false));
        var off = await Query<WebProtectionCommands.GetWebProtectionCategories, WebCategory[]>(default);

        Assert.That(on!.Single(c => c.Category == "malware").Enabled, Is.True);
        Assert.That(off!.Single(c => c.Category == "malware").Enabled, Is.False);
    }

    [Test, Order(5)]
    public async Task StopFeatures_StopsTheRunningFeatures()
    {
        await Command(new StopFeatures());

        Assert.That(await Query<WebProtectionCommands.GetWebProtectionState, bool>(default), Is.False);
        Assert.That(await Query<FileProtectionCommands.GetCurrentState, bool>(default), Is.False);
    }

    [Test, Order(6)]
    public async Task Stop_EndsTheRunWithFeaturesStopped()
    {
        _app.Stop();

        Assert.That(await _run.WaitAsync(TimeSpan.FromSeconds(30)), Is.EqualTo(0));
        Assert.That(_service.GetServices<IThreatProtectionService>().Any(feature => feature.IsStarted), Is.False);
        Assert.That(_service.GetRequiredService<IStateRegistry>().Get("tp.lifetime"), Is.EqualTo("Stopped"));
    }

    [Test, Order(7)]
    public async Task Stop_BeforeTheRun_IsKeptAndEndsIt()
    {
        var app = new ThreatProtectionServiceApp();
        app.Stop();

        Assert.That(await app.RunAsync([]).WaitAsync(TimeSpan.FromSeconds(30)), Is.EqualTo(0));
    }

    private Task Command<T>(T command) => _client.GetRequiredService<ICommandSource>().Command(command, e => e.LastException);

    private Task<TResult?> Query<T, TResult>(T request) => _client.GetRequiredService<IQuery>().Query<T, TResult>(request, e => e.LastException);

    private static async Task<T> Until<T>(Func<Task<T?>> probe) where T : class
    {
        for (var i = 0; i < 300; i++)
        {
            if (await probe() is { } value)
            {
                return value;
            }

            await Task.Delay(100);
        }

        throw new TimeoutException();
    }

    private static Task<T> Until<T>(Func<T?> probe) where T : class => Until(() => Task.FromResult(probe()));
}
