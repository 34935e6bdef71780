using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Arguments;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Error;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Registration;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Validation;
using BrareVan.LorbeRel.Shell.Navigation.Extensions;
using Caliburn.Micro;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Shell.Navigation.Tests;

public class NavigatorTests
{
    public class Root : Conductor<IScreen>.Collection.OneActive, INavigationContainer
    {
        public Tab Tab { get; } = new();
        IEnumerable<object> INavigationContainer.GetChildren() => [Tab];
    }

    public class Tab : Screen, INavigatableSegment
    {
        public NavigationSegment Segment { get; } = new("dashboard");
    }

    public class Login : Screen, IAfterNavigation, IDisposable
    {
        public bool IsFromNoNet, Disposed;
        public Task OnAfterNavigation(NavigationArgs args, CancellationToken ct)
        {
            IsFromNoNet = args.GetValue<bool>("isFromNoNet");
            return Task.CompletedTask;
        }
        public void Dispose() => Disposed = true;
    }

    private class WindowController : IShellWindowController
    {
        public void ConstrainWindow() { }
        public void ClearConstraints() { }
        public void SetDefaultWindowSize() { }
    }

    private class Blocker : INavigationValidator
    {
        public ValidationResult CanNavigate(ValidationRequest request) => ValidationResult.Fail("blocked");
    }

    // MS-DI stand-in for the app's combined (Autofac + MS-DI) provider.
    private sealed class AppServiceProvider(IServiceProvider root) : IAppServiceProvider
    {
        public ICombinedServiceScope CreateScope() => new Scope(root.CreateScope());
        public IInstanceLocator<T> CreateInstanceLocator<T>(Type type) => throw new NotSupportedException();

        private sealed class Scope(IServiceScope scope) : ICombinedServiceScope
        {
            public IEnumerable<T> GetServices<T>(Type type) => scope.ServiceProvider.GetServices(type).OfType<T>();
            public IEnumerable<T> GetKeyedServices<T>(string key) => scope.ServiceProvider.GetKeyedServices<T>(key);
            public void Dispose() => scope.Dispose();
        }
    }

    private static (INavigator, Root, IServiceProvider) Build(Action<IServiceCollection>? configure = null)
    {
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton<IShellWindowController, WindowController>()
            .AddSingleton<IAppServiceProvider>(p => new AppServiceProvider(p))
            .AddNavigationRoot<Root>()
            .AddTransientNavigationTarget<Login>(ShellNavigatorExtensions.Login)
            .AddNavigation();
        configure?.Invoke(services);
        var provider = services.BuildServiceProvider();
        return (provider.GetRequiredService<INavigator>(), provider.GetRequiredService<Root>(), provider);
    }

    [Test]
    public async Task NavigateToNoNetLogin_ActivatesNewLoginInRootWithArgs_AndUnloadsItWhenLeft()
    {
        var (navigator, root, _) = Build();

        await navigator.NavigateToNoNetLogin();

        var login = (Login)root.ActiveItem;
        Assert.That(root.IsActive && login.IsActive && login.IsFromNoNet, Is.True);

        await navigator.NavigateToLogin();
        Assert.That(root.ActiveItem, Is.Not.SameAs(login));
        Assert.That(login.Disposed, Is.True);
    }

    [Test]
    public async Task NavigateToMainTab_FindsTheChildBySegment()
    {
        var (navigator, root, _) = Build();

        await navigator.Navigate("/dashboard", CancellationToken.None);

        Assert.That(root.ActiveItem, Is.SameAs(root.Tab));
    }

    [Test]
    public void Navigate_Fails_WithTheStageOfTheFailingStep()
    {
        var (navigator, _, _) = Build(s => s.AddKeyedSingleton<INavigationValidator, Blocker>(ShellNavigatorExtensions.Login));

        var unknown = Assert.ThrowsAsync<NavigationException>(() => navigator.Navigate("/nowhere", CancellationToken.None));
        var blocked = Assert.ThrowsAsync<NavigationException>(() => navigator.NavigateToLogin());

        Assert.That((unknown!.Stage, unknown.Segment), Is.EqualTo((NavigationStage.ResolveInstance, "nowhere")));
        Assert.That(blocked!.Stage, Is.EqualTo(NavigationStage.Validation));
    }
}
