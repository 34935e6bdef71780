using Microsoft.Extensions.DependencyInjection;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Encryption;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Infrastructure.States;
using BrareVan.LorbeRel.Infrastructure.States.RegisterIoc;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.LorbeRel.Security.Contracts.Models;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using BrareVan.LorbeRel.Security.Contracts.UserSession.Context;
using BrareVan.LorbeRel.ThreatProtection.Abstractions;
using BrareVan.LorbeRel.ThreatProtection.UI.FileProtection;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Server;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Pipes;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy.AntiMalware;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Web;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.AlriTra;
using BrareVan.FendaTo.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using ThreatProtection.Contracts;
using ThreatProtectionService;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Tests;

/// <summary>
/// The TP service as its program composes it, run in this process until Running, and the UI side
/// (036's pipe layer, APIs and token server) talking to it over the real pipe. The UI hosts its
/// pipe under the name the service observes for the app side; both share the service's key storage.
/// The user's security context is answered on the UI's pipe, as the app's security module does; it holds
/// a Threat Protection subscription unless a test sets another.
/// </summary>
[SetUpFixture]
public class TpServiceFixture
{
    private static readonly string Root = Path.Combine(Path.GetTempPath(), $"tp-ui-tests-{Guid.NewGuid():N}");
    private static ThreatProtectionServiceApp _app = null!;
    private static Task<int> _run = null!;
    public static IServiceProvider Service { get; private set; } = null!;
    public static ServiceProvider Ui { get; private set; } = null!;
    public static SecurityContext User { get; set; } =
        new(new(1, "user", "user@localhost", true), [new(DateTime.UtcNow, DateTime.UtcNow.AddDays(30), ServiceType.ThreatProtection)]);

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
        Service = _app.Services!;
        Ui = PipeEndpoint.Create(Service.GetRequiredService<IKeyStorage>(), PipeServerNames.WindowsServiceServerBaseName,
                PipeServerNames.ThreatProtectionServiceServerBaseName)
            .AddStateRegistry()
            .AddSingleton<ITpReadiness, TpReadiness>()
            .AddSingleton<IGuardedPipe, GuardedPipe>()
            .AddSingleton<IFileProtectionApi, FileProtectionApi>()
            .AddSingleton<IWebProtectionApi, WebProtectionApi>()
            .AddSingleton<IValidAccessTokenProvider, SignedInUser>()
            .AddSingleton<IServeAny, TokenIpcServer>()
            .AddOptions()
            .AddEventBus(_ => { })
            .AddSingleton<IDeveloperAnalytics, DebuggerEvents>()
            .AddSingleton<IThreatProtectionTokenProvider, ThreatProtectionTokenProvider>()
            .AddSingleton<ThreatProtectionFeatureStates>()
            .AddSingleton<ThreatProtectionStateRegistryListener>()
            .AddSingleton<IFileProtectionManager, FileProtectionManager>()
            .AddSingleton<IThreatProtectionStateMachine, ThreatProtectionStateMachine>()
            .AddSingleton<IStrategyResolver, StrategyResolver>()
            .AddSingleton<IFeatureConfigFacade, CurrentApp>()
            .AddSingleton<IUserContextProvider, UserContextProvider>()
            .AddSingleton<IThreatProtectionAvailabilityCheck, ThreatProtectionAvailabilityCheck>()
            .AddTransient<MalwareScannerStrategy>()
            .AddTransient<NotFoundStrategy>()
            .AddTransient<NoSubscriptionStrategy>()
            .BuildServiceProvider();
        Ui.GetRequiredService<IQuery>().TryRegister<GetSecurityContext, SecurityContext>(_ => Task.FromResult<SecurityContext?>(User));
        var uiStates = Ui.GetRequiredService<IStateRegistry>();
        await Ui.GetRequiredService<PipeHost>().Start(CancellationToken.None);
        await Until(() => uiStates.Get("tp.lifetime") == "Running" ? uiStates : null);
        Ui.GetRequiredService<ThreatProtectionStateRegistryListener>();
    }

    [OneTimeTearDown]
    public async Task StopService()
    {
        _app.Stop();
        await _run.WaitAsync(TimeSpan.FromSeconds(30));
        Ui.Dispose();
        Directory.Delete(Root, true);
    }

    public static async Task<T> Until<T>(Func<Task<T?>> probe) where T : class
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

    public static Task<T> Until<T>(Func<T?> probe) where T : class => Until(() => Task.FromResult(probe()));

    /// <summary>The signed-in user's token source (148 in the desktop app).</summary>
    private sealed class SignedInUser : IValidAccessTokenProvider
    {
        public Task<Token?> GetValidToken(CancellationToken ct) => Task.FromResult<Token?>(new("ui-token", "renew", DateTimeOffset.UtcNow.AddHours(1)));

        public Task<Token?> GetNewToken(CancellationToken ct) => GetValidToken(ct);
    }

    /// <summary>The desktop app's feature config (LorbeRel.Application): this build is current.</summary>
    internal sealed class CurrentApp : IFeatureConfigFacade
    {
        public Task<bool> IsNewAuthFlowEnabled(CancellationToken ct = default) => Task.FromResult(true);
        public Task<bool> IsDefaultRegisterFlowEnabled(CancellationToken ct = default) => Task.FromResult(true);
        public Task<bool> IsAppDeprecated(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> IsMFAEnabled(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> IsExpiredCreditCardMessageEnabled(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> UseMsToolkitNotificationToasts(CancellationToken ct = default) => Task.FromResult(false);
    }
}
