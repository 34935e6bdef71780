using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Instance;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks;
using BrareVan.LorbeRel.Shell.Abstractions.DeepLinks.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using BrareVan.LorbeRel.Shell.Abstractions.Messages;
using BrareVan.LorbeRel.Shell.DeepLinks.Extensions;
using LorbeRel.Core.Messages.DeepLink;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Shell.DeepLinks.Tests;

public class DeepLinkTests
{
    private class Recorder : IShellEventFacade, IDispatcher
    {
        public readonly List<string> Calls = [];
        public Task Publish<T>(T message, CancellationToken ct = default) where T : IShellEvent { Calls.Add(typeof(T).Name); return Task.CompletedTask; }
        public void PublishAndForget<T>(T message, CancellationToken ct = default) where T : IShellEvent => Calls.Add(typeof(T).Name);
        public bool CheckAccess() => true;
        public void Invoke(Action callback) => callback();
        public void BeginInvoke(Action callback) => callback();
        public Task InvokeAsync(Func<Task> callback, CancellationToken ct) { Calls.Add("ui"); return callback(); }
        public Task<T> InvokeAsync<T>(Func<Task<T>> callback, CancellationToken ct) => callback();
    }

    private class PurchaseHandler(Recorder recorder) : IDeepLinkHandler
    {
        public Task Process(DeepLink deepLink, CancellationToken ct)
        {
            recorder.Calls.Add($"{deepLink.Action}:{deepLink.GetFirstParameter("plan")}");
            return Task.CompletedTask;
        }
    }

    private class LoginHandler(Recorder recorder) : IDeepLinkHandler
    {
        public Task Process(DeepLink deepLink, CancellationToken ct) { recorder.Calls.Add("login"); return Task.CompletedTask; }
    }

    private class StopValidator : IDeepLinkValidator
    {
        public Task<ValidationResult> Validate(DeepLink deepLink) => Task.FromResult(ValidationResult.Stop);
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

    private static async Task<Recorder> Call(string uri, Action<IServiceCollection>? configure = null)
    {
        var recorder = new Recorder();
        var services = new ServiceCollection()
            .AddLogging()
            .AddSingleton(recorder)
            .AddSingleton<IShellEventFacade>(recorder)
            .AddSingleton<IDispatcher>(recorder)
            .AddSingleton<IAppServiceProvider>(p => new AppServiceProvider(p))
            .AddDeepLinks()
            .AddDeepLink<PurchaseHandler>("purchase", r => { r.ProcessOnUiThread = true; r.WithRequiredParameter("plan", "1y"); })
            .AddDeepLink<LoginHandler>("login", r => r.IgnoreValidation = true);
        configure?.Invoke(services);
        var provider = services.BuildServiceProvider();

        var handling = provider.GetRequiredService<IEventHandler<DeepLinkCalled>>().Handle(new DeepLinkCalled(new Uri(uri)), CancellationToken.None);
        Assert.That(recorder.Calls, Is.Empty, "links wait until the app is ready");
        await provider.GetRequiredService<IAppReadyWaiter>().Release();
        await handling;
        return recorder;
    }

    [Test]
    public async Task DeepLinkCalled_AfterAppReady_ShowsShellAndRunsTheMatchingHandlerOnUiThread()
    {
        var recorder = await Call("lorberel://purchase?plan=1y");

        Assert.That(recorder.Calls, Is.EqualTo(new[] { nameof(ShowShell), "ui", "purchase:1y" }));
    }

    [Test]
    public async Task DeepLink_WithoutRequiredParameter_OrFailingValidation_RunsOnlyHandlersIgnoringValidation()
    {
        var missingParameter = await Call("lorberel://purchase?plan=1m");
        var stopped = await Call("lorberel://login", s => s.AddDeepLinkValidator<StopValidator>());
        var stoppedPurchase = await Call("lorberel://purchase?plan=1y", s => s.AddDeepLinkValidator<StopValidator>());

        Assert.That(missingParameter.Calls, Is.EqualTo(new[] { nameof(ShowShell) }));
        Assert.That(stopped.Calls, Is.EqualTo(new[] { nameof(ShowShell), "login" }));
        Assert.That(stoppedPurchase.Calls, Is.EqualTo(new[] { nameof(ShowShell) }));
    }
}
