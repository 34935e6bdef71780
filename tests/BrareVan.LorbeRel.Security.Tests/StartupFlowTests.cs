using System.Collections.Concurrent;
using Autofac;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Network.Contracts;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.UserSession;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using BrareVan.LorbeRel.Shell.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Startup.Extensions;
using LorbeRel.Application.Lifetime;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Core.Contracts.Models.Startup;
using LorbeRel.Core.Messages.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Security.Tests;

/// <summary>The desktop app's Default flow with the sign-in steps of AddAuthentication and the shell's deep links.</summary>
public class StartupFlowTests
{
    private SignInServer _server = null!;
    private Shell _shell = null!;

    [SetUp]
    public async Task StartServer()
    {
        _shell = new Shell();
        _server = new SignInServer();
        await _server.Start();
    }

    [TearDown]
    public ValueTask StopServer() => _server.DisposeAsync();

    private ILifetimeScope Start()
    {
        var app = Composition.Build(configure: Configure);
        app.Resolve<IEventBusInitializer>().Start(CancellationToken.None);
        return app;
    }

    private void Configure(IServiceCollection services)
    {
        services
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().SetBasePath(AppContext.BaseDirectory).AddJsonFile("appsettings.json").Build())
            .AddEventBus(bus => bus.AddDefaultQueue())
            .AddStartupViewProcessor()
            .AddDeepLinks()
            .AddSingleton<IAppServiceProvider>(p => new Provider(p.GetRequiredService<ILifetimeScope>()))
            .AddSingleton<INavigator>(_shell).AddSingleton<IDispatcher>(_shell).AddSingleton<IShellEventFacade>(_shell)
            .AddSingleton<IShellWindowController>(_shell).AddSingleton<IInternetConnectivityService>(_shell)
            .AddSingleton<ICurrentUserManager>(p => new UserManager(p.GetRequiredService<ICurrentUser>()))
            .AddSingleton<IEventHandler<LogoutRequested>>(_shell);
        // The screens' steps (WPF) as the onboarded user passes them; main_navigation opens the main screen.
        foreach (var (id, result) in new[] { ("loading_screen", true), ("deprecation_check", true), ("ks_reenable", true),
                     ("data_consent_screen", true), ("onboarding_visibility", false), ("main_navigation", true) })
        {
            services.AddKeyedTransient<IStartupViewHandler>(id, (_, _) => new Step(id, result, _shell));
        }
    }

    [Test]
    public async Task AStoredValidToken_IsAuthorized_AndTheUserGoesOnToTheMainScreen()
    {
        await using var app = Start();
        await SecurityTests.SignIn(app);

        await app.Resolve<IStartupViewProcessor>().Execute(StartupFlow.Default).WaitAsync(TimeSpan.FromSeconds(20));

        Assert.That(_shell.Steps, Is.EqualTo(new[] { "loading_screen", "deprecation_check", "ks_reenable", "data_consent_screen", "onboarding_visibility", "main_navigation" }));
        Assert.That(app.Resolve<ICurrentUser>().IsLoggedIn(), Is.True);
        Assert.That(_shell.LogoutRequests, Is.Zero);
    }

    [Test]
    public async Task WithoutAToken_TheLoginScreenWaits_UntilTheBrowsersLoginLinkComesAsAnArgument()
    {
        await using var app = Start();
        var processor = app.Resolve<IStartupViewProcessor>();
        var loggedOutStart = processor.Execute(StartupFlow.Default);
        await Shell.Until(() => _shell.NavigatedTo("login"));
        Assert.That(_shell.Steps, Is.EqualTo(new[] { "loading_screen", "deprecation_check", "ks_reenable" }));
        Assert.That(_shell.LogoutRequests, Is.Zero);

        // The user signs in in the browser, which opens the app with the callback link; the shell is shown.
        var login = await app.Resolve<ILoginProcessor>().ResolveLogin();
        var callback = await SecurityTests.Browser(login.Url);
        foreach (var handler in app.Resolve<IEnumerable<IOnInvokeWithArgs>>())
        {
            await handler.OnInvoke(new Arguments([callback.ToString()]));
        }

        await app.Resolve<IAppReadyWaiter>().Release();
        await loggedOutStart.WaitAsync(TimeSpan.FromSeconds(20));
        await Shell.Until(() => _shell.Steps.Contains("main_navigation"));

        Assert.That(app.Resolve<ICurrentUser>().IsLoggedIn(), Is.True);
        Assert.That(_shell.LogoutRequests, Is.Zero);
    }

    private sealed class Step(string id, bool result, Shell shell) : IStartupViewHandler
    {
        public Task<bool> Execute(CancellationToken cancellationToken)
        {
            shell.Steps.Enqueue(id);
            return Task.FromResult(result);
        }
    }

    /// <summary>The shell as the steps see it: navigations are recorded, the UI thread is the caller's.</summary>
    private sealed class Shell : INavigator, IDispatcher, IShellEventFacade, IShellWindowController, IInternetConnectivityService, IEventHandler<LogoutRequested>
    {
        public readonly ConcurrentQueue<string> Steps = new();
        private readonly ConcurrentQueue<string> _navigations = new();
        public int LogoutRequests;

        public bool NavigatedTo(string target) => _navigations.Contains(target);

        public static async Task Until(Func<bool> condition)
        {
            for (var i = 0; i < 400 && !condition(); i++)
            {
                await Task.Delay(50);
            }

            Assert.That(condition(), Is.True);
        }

        public Task Navigate(NavigationUri uri, object? args, NavigationOptions options, CancellationToken ct)
        {
            _navigations.Enqueue(uri.ToString().ToLowerInvariant());
            return Task.CompletedTask;
        }

        public bool CheckAccess() => true;
        public void Invoke(Action callback) => callback();
        public void BeginInvoke(Action callback) => callback();
        public Task InvokeAsync(Func<Task> callback, CancellationToken ct) => callback();
        public Task<T> InvokeAsync<T>(Func<Task<T>> callback, CancellationToken ct) => callback();
        public Task Publish<T>(T message, CancellationToken ct = default) where T : IShellEvent => Task.CompletedTask;
        public void PublishAndForget<T>(T message, CancellationToken ct = default) where T : IShellEvent { }
        public void ConstrainWindow() { }
        public void ClearConstraints() { }
        public void SetDefaultWindowSize() { }
        public Task<bool> GetConnectionStatus(CancellationToken ct = default) => Task.FromResult(true);
        public void SetCurrentQaStatus(bool? value) { }
        public Task<bool> GetMelranexApiStatus(CancellationToken ct) => Task.FromResult(true);

        public Task Handle(LogoutRequested notification, CancellationToken cancellationToken)
        {
            Interlocked.Increment(ref LogoutRequests);
            return Task.CompletedTask;
        }
    }

    private sealed class UserManager(ICurrentUser currentUser) : ICurrentUserManager
    {
        public void SetUser(User user) => currentUser.SetUser(user);
        public Task NotifyUserStatusChanged(User user) => Task.CompletedTask;
        public void Clear() => currentUser.SetUser(new UnknownUser());
    }

    private sealed class Arguments(string[] arguments) : IStartupArgumentsAccessor
    {
        public string[] ArgumentsCommandLine => arguments;
        public LaunchArguments InitialLaunchArguments { get; } = new();
    }

    private sealed class Provider(ILifetimeScope scope) : IAppServiceProvider
    {
        public ICombinedServiceScope CreateScope() => new CombinedServiceScope(scope.BeginLifetimeScope());
        public IInstanceLocator<T> CreateInstanceLocator<T>(Type type) => throw new NotSupportedException();
    }
}
