using System.Net;
using BrareVan.Liberation.Configuration;
using BrareVan.TelriRen.Execution.Modules;
using BrareVan.TelriRen.Execution.Startup;
using BrareVan.TelriRen.Execution.Startup.Actions;
using BrareVan.TelriRen.Execution.WizardSteps;
using BrareVan.TelriRen.Handlers;
using BrareVan.TelriRen.Helpers;
using BrareVan.TelriRen.Shared.Http;
using BrareVan.TelriRen.Shared.LibNudler;
using BrareVan.TelriRen.Shared.Logging;
using BrareVan.TelriRen.Shared.Messages;
using BrareVan.TelriRen.Shared.Models;
using BrareVan.TelriRen.Shared.Modules;
using BrareVan.TelriRen.Shared.Process;
using BrareVan.TelriRen.Shared.Startup;
using BrareVan.TelriRen.Shared.States;
using BrareVan.TelriRen.WizardSteps.Steps.Installation;
using BrareVan.TelriRen.WizardSteps.Steps.InstallationFinished;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection;
using BrareVan.TelriRen.WizardSteps.Steps.ProductSelection.Handlers;
using BrareVan.TelriRen.WizardSteps.Steps.Welcome;
using BrareVan.Tests.Signing;
using BrareVan.Validation.FileSigning;
using CommunityToolkit.Mvvm.Input;
using FeatureConfig;
using FeatureConfig.Abstractions;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace BrareVan.TelriRen.Tests;

public class InstallerWizardTests
{
    [Test]
    [Platform(Exclude = "Win")]
    public async Task Wizard_walks_its_steps_and_the_installation_runs_the_signed_setup_it_downloaded()
    {
        using var server = new LocalServer(File.ReadAllBytes(SignedSetup()));
        var provider = BuildInstallerContainer("-u", server.Url + "setup/LorbeRelInstall.exe", "-f", server.Url + "featureconfig/");
        var main = provider.GetRequiredService<MainViewModel>();

        await provider.GetRequiredService<WizardStepsExecutor>().Execute();
        Assert.That(main.ActiveItem, Is.InstanceOf<WelcomeViewModel>());

        await ((IAsyncRelayCommand)main.PrimaryButtonCommand).ExecuteAsync(null);
        Assert.That(main.ActiveItem, Is.InstanceOf<ProductSelectionViewModel>());

        // Install: the app is downloaded from the local server, checked and run.
        await ((IAsyncRelayCommand)main.PrimaryButtonCommand).ExecuteAsync(null);
        Assert.That(server.Requests, Does.Contain("/setup/LorbeRelInstall.exe"));
        Assert.That(provider.GetRequiredService<IInstallationResult>().FinishedInstallations[InstallationComponent.LorbeRel].ExitCode, Is.EqualTo(ExitCode.Success));
        Assert.That(main.ActiveItem, Is.InstanceOf<InstallationFinishedViewModel>());

        // The last step finishes but the wizard stays on it.
        await provider.GetRequiredService<IWizardStepsExecutor>().NextStep();
        Assert.That(main.ActiveItem, Is.InstanceOf<InstallationFinishedViewModel>());
    }

    [Test]
    [Platform(Exclude = "Win")]
    public void Setup_launch_refuses_a_setup_that_is_not_validly_signed()
    {
        var setup = Path.Combine(Directory.CreateTempSubdirectory().FullName, "setup");
        File.Copy("/bin/true", setup);

        Assert.ThrowsAsync<InvalidOperationException>(() => new ProcessLauncher(new FileSigningValidatorAdapter()).LaunchWithValidation(setup, ""));
    }

    // A setup (an executable of this system) signed by the test's trusted signer.
    private static string SignedSetup()
    {
        var setup = Path.Combine(Directory.CreateTempSubdirectory().FullName, "setup");
        File.Copy("/bin/true", setup);
        TestSigning.Sign(setup);
        return setup;
    }

    [Test]
    public async Task Startup_runs_weighted_actions_in_weight_order_and_the_rest_even_after_one_fails()
    {
        var ran = new List<string>();
        var actions = new IStartupAction[]
        {
            new RecordedAction(0, "parallel", ran),
            new RecordedAction(2, "second", ran, fails: true),
            new RecordedAction(3, "third", ran),
            new RecordedAction(1, "first", ran),
        };

        await new StartupActionExecutor(actions, NullLogger<StartupActionExecutor>.Instance).ExecuteStartupActions();

        // A throwing sequential action stops the ones weighted after it, not the parallel ones.
        Assert.That(ran, Is.EqualTo(new[] { "first", "second", "parallel" }));
    }

    [Test]
    public void Url_rotation_takes_no_other_domain_when_the_caller_cancels()
    {
        var domains = new CountedDomains();
        var wrapper = new HttpClientWrapper(new HttpClient(), domains, NullLogger<HttpClientWrapper>.Instance);

        Assert.CatchAsync<OperationCanceledException>(() => wrapper.GetAsyncWithUrlRotation(new ResourceUri("example.com"), cancellationToken: new CancellationToken(true)));
        Assert.That(domains.Taken, Is.Zero);
    }

    private sealed class CountedDomains : IDomainContainer
    {
        public int Taken { get; private set; }

        public string GetNewDomain()
        {
            Taken++;
            return null!;
        }
    }

    private sealed class RecordedAction(int weight, string name, List<string> ran, bool fails = false) : IStartupAction
    {
        public int Weight => weight;

        public Task Execute()
        {
            ran.Add(name);
            return fails ? Task.FromException(new InvalidOperationException(name)) : Task.CompletedTask;
        }
    }

    /// <summary>
    /// The installer's container as MelranexContainer composes it, less the window and the views; handlers are
    /// registered by name, since scanning the WPF assemblies would load their screens.
    /// </summary>
    private static ServiceProvider BuildInstallerContainer(params string[] args)
    {
        SandboxAssembliesCache.Initialize(typeof(MainViewModel).Assembly, null);
        var collection = new ServiceCollection();
        collection.AddExecutionModule();
        collection.AddSharedServices();
        collection.AddWelcomeModule();
        collection.AddProductSelectionModule();
        // AddInstallationModule less its views.
        InstallationModuleExtension.AddInstallation(collection);
        InstallationModuleExtension.AddInstallationFinished(collection);
        collection.AddSingleton<InstallationViewModel>();
        collection.AddSingleton<IInstallationViewModel>(p => p.GetRequiredService<InstallationViewModel>());
        collection.AddSingleton<InstallationFinishedViewModel>();
        collection.AddSingleton<IWizardStep>(p => p.GetRequiredService<InstallationViewModel>());
        collection.AddSingleton<IWizardStep>(p => p.GetRequiredService<InstallationFinishedViewModel>());
        LogsConfigurator.AddLogging(collection);
        collection.AddSingleton<IMainActionState, MainActionState>();
        collection.AddSingleton<MainViewModel>();
        collection.AddTransient<IFileSigningValidator, FileSigningValidatorAdapter>();
        collection.AddSingleton<IStartupArgumentsAccessor>(new CommandLine(new StartupArgsParser().Parse(args)));
        collection.AddSingleton<IFeatureConfig>(p => new FeatureConfigFactoryBuilder()
            .WithFileProvider(p.GetService<IFileProvider>())
            .WithInMemoryCache()
            .WithAppEnvironment("Default", new Version(SandboxAssembliesCache.EntryAssemblyVersion()))
            .WithLogger(p.GetService<ILoggerFactory>())
            .Build()
            .Create("TelriRen"));

        collection.AddMediatR(Execution.ExecutionAssembly.Assembly);
        collection.AddTransient<MainViewRequestsHandler>();
        foreach (var handler in typeof(MainViewRequestsHandler).GetInterfaces())
        {
            collection.AddTransient(handler, p => p.GetRequiredService<MainViewRequestsHandler>());
        }

        collection.AddTransient<INotificationHandler<InstallationProductsSelected>, SelectedProductsHandler>();
        return collection.BuildServiceProvider();
    }

    private sealed class CommandLine(IStartupArgs arguments) : IStartupArgumentsAccessor
    {
        public IStartupArgs Arguments { get; } = arguments;

        public void Initialize()
        {
        }
    }

    private sealed class LocalServer : IDisposable
    {
        private readonly HttpListener _listener = new();
        private readonly byte[] _setup;

        public LocalServer(byte[] setup)
        {
            _setup = setup;
            var port = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            port.Start();
            Url = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();
            _listener.Prefixes.Add(Url);
            _listener.Start();
            _ = Task.Run(Serve);
        }

        public string Url { get; }

        public List<string> Requests { get; } = new();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                var context = await _listener.GetContextAsync();
                lock (Requests) Requests.Add(context.Request.Url!.AbsolutePath);
                var body = context.Request.Url.AbsolutePath.EndsWith(".exe") ? _setup : [];
                context.Response.StatusCode = body.Length > 0 ? 200 : 404;
                await context.Response.OutputStream.WriteAsync(body);
                context.Response.Close();
            }
        }

        public void Dispose() => _listener.Close();
    }
}
