using System.Collections.Concurrent;
using Autofac;
using Autofac.Extensions.DependencyInjection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.LorbeRel.Shell.Startup.Extensions;
using LorbeRel.Application.Lifetime;

namespace BrareVan.LorbeRel.Shell.Tests;

/// <summary>
/// The startup flows as the desktop app configures them (its appsettings.json), run by the shell's
/// StartupViewProcessor over the combined container; each handler id answers as the test says.
/// </summary>
public class StartupFlowTests
{
    private readonly ConcurrentQueue<string> _executed = new();

    private static readonly string[] HandlerIds =
    [
        "loading_screen", "deprecation_check", "ks_reenable", "authorization", "current_user", "data_consent_screen",
        "onboarding_visibility", "onboarding_screen", "main_navigation", "internet_check",
        "login_screen", "login_screen_nonet", "login_screen_nowait"
    ];

    [Test]
    public async Task DefaultFlowTakesASignedInUserWhoIsNotOnboardedToOnboarding()
    {
        await Run(StartupFlow.Default);

        Assert.That(_executed, Is.EqualTo(new[]
        {
            "loading_screen", "deprecation_check", "ks_reenable", "authorization", "current_user",
            "data_consent_screen", "onboarding_visibility", "onboarding_screen"
        }));
    }

    [Test]
    public async Task FailedStepsTakeTheirErrorBranch()
    {
        await Run(StartupFlow.Default, failing: ["authorization", "internet_check"]);
        Assert.That(_executed.TakeLast(3), Is.EqualTo(new[] { "authorization", "internet_check", "login_screen_nonet" }));

        await Run(StartupFlow.Default, failing: ["deprecation_check"]);
        Assert.That(_executed, Is.EqualTo(new[] { "loading_screen", "deprecation_check" }));
    }

    [Test]
    public async Task AStepWithoutHandlerEndsItsBranchAndAnUnknownFlowIsRefused()
    {
        await Run(StartupFlow.Default, missing: ["ks_reenable"]);
        Assert.That(_executed, Is.EqualTo(new[] { "loading_screen", "deprecation_check" }));

        Assert.ThrowsAsync<ArgumentException>(() => Run(StartupFlow.Custom("Unknown")));
    }

    private Task Run(StartupFlow flow, string[]? failing = null, string[]? missing = null)
    {
        _executed.Clear();
        var configuration = new ConfigurationBuilder()
            .SetBasePath(AppContext.BaseDirectory)
            .AddJsonFile("appsettings.json")
            .Build();
        var services = new ServiceCollection()
            .AddSingleton<IConfiguration>(configuration)
            .AddLogging()
            .AddStartupViewProcessor();
        foreach (var id in HandlerIds.Except(missing ?? []))
        {
            services.AddKeyedTransient<IStartupViewHandler>(id,
                (_, _) => new Handler(id, !(failing ?? []).Contains(id), _executed));
        }

        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.Register(c => new Provider(c.Resolve<ILifetimeScope>())).As<IAppServiceProvider>();
        var container = builder.Build();
        return container.Resolve<IStartupViewProcessor>().Execute(flow);
    }

    private sealed class Handler(string id, bool result, ConcurrentQueue<string> executed) : IStartupViewHandler
    {
        public Task<bool> Execute(CancellationToken cancellationToken)
        {
            executed.Enqueue(id);
            return Task.FromResult(result);
        }
    }

    private sealed class Provider(ILifetimeScope scope) : IAppServiceProvider
    {
        public ICombinedServiceScope CreateScope() => new CombinedServiceScope(scope.BeginLifetimeScope());

        public IInstanceLocator<T> CreateInstanceLocator<T>(Type type) => throw new NotSupportedException();
    }
}
