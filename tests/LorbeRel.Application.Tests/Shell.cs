using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Application.Tests;

/// <summary>The shell as the app's services see it: navigations are recorded, the UI thread is the caller's.</summary>
internal sealed class Shell : INavigator, IDispatcher, ILifeCycleManager
{
    public readonly List<string> Navigations = [];
    public Task Navigate(NavigationUri uri, object? args, NavigationOptions options, CancellationToken ct) { Navigations.Add(uri.ToString()); return Task.CompletedTask; }
    public bool CheckAccess() => true;
    public void Invoke(Action callback) => callback();
    public void BeginInvoke(Action callback) => callback();
    public Task InvokeAsync(Func<Task> callback, CancellationToken ct) => callback();
    public Task<T> InvokeAsync<T>(Func<Task<T>> callback, CancellationToken ct) => callback();
    public void ShutdownApp() { }
}
