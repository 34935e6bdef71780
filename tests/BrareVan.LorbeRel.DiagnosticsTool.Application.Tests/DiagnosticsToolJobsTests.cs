using System.IO.Compression;
using System.Net;
using System.Text;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.Liberation.Network;
using BrareVan.Liberation.Network.RegistationToDi;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Diagnostics.DiagnosticOutputs;
using BrareVan.LorbeRel.Diagnostics.DiagnosticsFiles;
using BrareVan.Infrastructure.Logging.MethodCall.Models;
using BrareVan.LorbeRel.Diagnostics.Internal;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Services;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels;
using BrareVan.LorbeRel.DiagnosticsTool.Application.ViewModels.Enums;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.Diagnostics;
using BrareVan.LorbeRel.DiagnosticsTool.Logic.WindowsRegistry;
using BrareVan.WindowsTools.StandIn;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Tests;

[NonParallelizable]
public class DiagnosticsToolJobsTests
{
    private static readonly string Home = Path.Combine(Path.GetTempPath(), "diagtool-" + Guid.NewGuid().ToString("N"));
    private static readonly string AppData = Path.Combine(Home, "LocalApplicationData", "LorbeRel");

    [OneTimeSetUp]
    public void PointFoldersAtTemp()
    {
        // The app's folders and the user temp here; the install root is the test's folder.
        Environment.SetEnvironmentVariable("LORBEREL_PATHS_ROOT", Home);
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Home);
        Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, "1.0.0"));
    }

    [OneTimeTearDown]
    public void Clean() => Directory.Delete(Home, recursive: true);

    // As the tool's App.Main (AppContainerBuilder) registers them.
    private static IContainer BuildContainer()
    {
        var services = new ServiceCollection().AddLogging();
        services.AddWfpFiltering();
        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.RegisterModule<DiagnosticsModule>();
        return builder.Build();
    }

    [Test]
    public async Task CollectDiagnostics_ZipsToolOutputsAndMaskedLogs_AndSendsTicketToHelpDesk()
    {
        Directory.CreateDirectory(Path.Combine(AppData, "logs"));
        File.WriteAllText(Path.Combine(AppData, "logs", "app-2026-12-14.log"), "app started");
        Directory.CreateDirectory(Path.Combine(Home, "Temp"));
        var setupLog = Path.Combine(Home, "Temp", "Setup Log 2026-12-14 #001.txt");
        File.WriteAllText(setupLog, @"Dest: C:\Users\alice\AppData\Local");

        using var listener = new HttpListener();
        var port = 20000 + Random.Shared.Next(20000);
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        var uploads = new List<byte[]>();
        var paths = new List<string>();
        var server = Task.Run(async () =>
        {
            for (var i = 0; i < 2; i++)
            {
                var context = await listener.GetContextAsync();
                paths.Add(context.Request.Url!.AbsolutePath);
                using var body = new MemoryStream();
                await context.Request.InputStream.CopyToAsync(body);
                var upload = context.Request.Url.AbsolutePath.EndsWith("uploads.json");
                if (upload)
                {
                    uploads.Add(body.ToArray());
                }

                var answer = Encoding.UTF8.GetBytes(upload ? """{"upload":{"token":"tok1"}}""" : """{"request":{"id":77}}""");
                await context.Response.OutputStream.WriteAsync(answer);
                context.Response.Close();
            }
        });
        Environment.SetEnvironmentVariable("LORBEREL_HELPDESK_URL", $"http://127.0.0.1:{port}");
        Environment.SetEnvironmentVariable("LORBEREL_PING_TARGET", "127.0.0.1");

        using var container = BuildContainer();
        var manager = container.Resolve<IDiagnosticsManager>();
        var result = await manager.ExecuteDiagnostics(includeInstalledApps: false, attachSystemDumps: false);
        await server;

        Assert.That(result, Is.EqualTo(DiagnosticsResult.UploadCompleted));
        Assert.That(manager.ZendeskTicketNumber, Is.EqualTo(77));
        Assert.That(paths, Is.EqualTo(new[] { "/api/v2/uploads.json", "/api/v2/requests.json" }));
        using var zip = new ZipArchive(new MemoryStream(uploads.Single()));
        string Entry(string name) => new StreamReader(zip.Entries.Single(e => e.Name == name).Open()).ReadToEnd();
        var report = Entry("DiagnosticsLog.md");
        Assert.That(report, Does.Contain("Checking the route to the internet").And.Contain("tracert.exe -d -w 100 127.0.0.1"));
        Assert.That(Entry("app-2026-12-14.log"), Is.EqualTo("app started"));
        // The archived copy of the setup log is masked; the original stays as it was.
        Assert.That(Entry(Path.GetFileName(setupLog)), Is.EqualTo(@"Dest: C:\Users\****\AppData\Local"));
        Assert.That(File.ReadAllText(setupLog), Does.Contain("alice"));
        Assert.That(container.Resolve<StandInProcessStarter>().Commands, Has.Some.StartsWith("pnputil"));
    }

    [Test]
    public async Task LogsCollector_KeepsThreeNewestRecentFilesPerLogFamily()
    {
        var folder = Directory.CreateDirectory(Path.Combine(Home, "family")).FullName;
        for (var day = 10; day <= 14; day++)
        {
            var file = Path.Combine(folder, $"app-2026-12-{day}.log");
            File.WriteAllText(file, "x");
            File.SetLastWriteTime(file, DateTime.Now.AddHours(day - 14 - (day == 10 ? 72 : 0)));
        }

        File.WriteAllText(Path.Combine(folder, "service-2026-12-14.log"), "x");
        var logger = Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance;
        var collector = new LorbeRelLogsCollector(folder, "", "", new LogFilesCollectionHelper(logger), new CopyService(folder, logger), logger);

        var files = (await collector.Files()).Select(Path.GetFileName);

        Assert.That(files, Is.EquivalentTo(new[] { "app-2026-12-14.log", "app-2026-12-13.log", "app-2026-12-12.log", "service-2026-12-14.log" }));
    }

    [Test]
    public async Task Resets_RunTheirCommandSequencesThroughTheProcessStarter()
    {
        using var container = BuildContainer();
        var commands = container.Resolve<StandInProcessStarter>().Commands;
        Directory.CreateDirectory(Path.Combine(AppData, "settings"));

        await container.Resolve<BridaLiaReset>().Reset();
        Assert.That(commands, Is.SupersetOf(new[] { "sc stop \"lorberel-service\"", "taskkill /IM \"LorbeRel.exe\" /F", "sc start \"lorberel-service\"" }));
        Assert.That(Directory.Exists(AppData), Is.False);
        Assert.That(container.Resolve<IRegistryManager>().GetLocalMachineRegistryValue(@"SYSTEM\CurrentControlSet\Services\Dnscache", "Start"), Is.EqualTo(2));

        commands.Clear();
        container.Resolve<INetworkFlush>().PerformFullFlush();
        await MeshnetDiagnostics.EnableAuditPolicy();
        await MeshnetDiagnostics.DisableAuditPolicy();
        Assert.That(() => commands.ToArray(), Has.Some.StartsWith("ipconfig").And.Some.StartsWith("auditpol").And.Some.StartsWith("netsh wfp").And.Some.StartsWith("wevtutil").After(5000, 50));
    }

    [Test]
    public async Task LogView_ARunThatLoggedAnErrorStaysFailedWhenItEnds()
    {
        var log = new LogViewModel();

        await log.HandleAsync(new AppBusyMessage(true), CancellationToken.None);
        log.Log(new MethodCallEventData(LogLevel.Error, "DNS caching could not be turned on", null));
        await log.HandleAsync(new AppBusyMessage(false), CancellationToken.None);

        Assert.That(log.CurrentDiagnosticsState, Is.EqualTo(CurrentDiagnosticsState.Failed));
    }

    [Test]
    public void DnsToggle_TurnsCachingOnOffTheCallingThread_AndACancelClickLeavesTheRunningWriteBusy()
    {
        var dns = new BlockingDnsCache();
        var aggregator = new EventAggregator();
        var busy = new BusyRecorder();
        aggregator.SubscribeOnPublishedThread(busy);
        var toggle = new DnsToggleViewModel(dns, aggregator, NullLogger<DnsToggleViewModel>.Instance);

        toggle.DnsCacheTurnOn();
        Assert.That(dns.Finished, Is.False, "the click returned only once the registry write was done");
        Assert.That(dns.Started.Wait(5000), Is.True);
        toggle.DnsCacheTurnOn();
        Assert.That(busy.States, Is.EqualTo(new[] { true }));

        dns.Gate.Set();
        Assert.That(() => busy.States.ToArray(), Is.EqualTo(new[] { true, false }).After(5000, 20));
        Assert.That(dns.Finished, Is.True);
    }

    private sealed class BlockingDnsCache : IDnsCacheServiceManager
    {
        public ManualResetEventSlim Started { get; } = new();
        public ManualResetEventSlim Gate { get; } = new();
        public volatile bool Finished;

        public void Enable()
        {
            Started.Set();
            Gate.Wait(TimeSpan.FromSeconds(10));
            Finished = true;
        }

        public void Disable() { }
    }

    private sealed class BusyRecorder : IHandle<AppBusyMessage>
    {
        public System.Collections.Concurrent.ConcurrentQueue<bool> States { get; } = new();

        public Task HandleAsync(AppBusyMessage message, CancellationToken cancellationToken)
        {
            States.Enqueue(message.IsBusy);
            return Task.CompletedTask;
        }
    }
}
