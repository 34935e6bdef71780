using Autofac;
using Autofac.Extensions.DependencyInjection;
using BrareVan.Communication.InProcess;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.Liberation.OS.WindowsRegistry;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.PeriodicTasks.Extensions;
using BrareVan.LorbeRel.Security.UserData.DataConsent;
using LorbeRel.Core.Interfaces.Affiliates;
using LorbeRel.Core.Interfaces.DateTimeProvider;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.Settings;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Security.Tests;

/// <summary>The desktop app's security composition; the host's own services are the small fakes below.</summary>
internal static class Composition
{
    public static ILifetimeScope Build(IRegistryManager? registry = null, Action<IServiceCollection>? configure = null)
    {
        var services = new ServiceCollection()
            .AddLogging()
            .AddOptions()
            .Configure<AppSettings>(s => s.LocalizationCulture = "en-US")
            .AddSingleton<IConfiguration>(new ConfigurationBuilder().Build())
            .AddSerialization()
            .AddSingleton<IBlockedDomainProvider, NoBlockedDomains>()
            .AddEventBus(bus => bus.AddDefaultQueue())
            .AddPeriodicTasks(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")))
            .AddHttpProcessor(_ => { });
        Authentication.Extensions.ServiceCollectionExtensions.AddAuthentication(services)
            .AddCertificateValidator<TestCertificate>()
            .AddSingleton<IBridaLiaContext, BridaLiaContext>()
            .AddSingleton<IDeveloperAnalytics, DeveloperAnalytics>()
            .AddSingleton<IEventSource, Events>()
            .AddSingleton<IEventTarget, Events>()
            .AddSingleton<IQuery, Queries>()
            .AddSingleton<ICommandTarget, Queries>()
            .AddSingleton<IAffiliatesRepository, Host>()
            .AddSingleton<IFeatureConfigFacade, Host>()
            .AddSingleton<INotificationCenterClient, Host>()
            .AddSingleton<IDateTimeProvider, Host>()
            .AddSingleton(registry ?? new InMemoryRegistryManager());
        configure?.Invoke(services);
        var builder = new ContainerBuilder();
        builder.Populate(services);
        builder.RegisterModule<SecurityModule>();
        builder.RegisterModule<DataConsentModule>();
        return builder.Build();
    }

    private sealed class NoBlockedDomains : IBlockedDomainProvider
    {
        public IEnumerable<string> GetDomains() => [];
    }

    private sealed class TestCertificate : IHttpCertificateValidator
    {
        public bool IsValid(HttpCertificateValidationData data) => data.Certificate.GetCertHashString() == SignInServer.Certificate.Thumbprint;
    }

    public sealed class Events : IEventSource, IEventTarget
    {
        public static readonly List<object> Published = [];
        public Task Publish<T>(T message, CancellationToken token = default) { lock (Published) Published.Add(message!); return Task.CompletedTask; }
        public Task Publish<T>(T message, Func<PipeError, Exception> toException, CancellationToken token = default) => Publish(message, token);
        public void Subscribe<T>(Func<T, Task> handler) { }
        public void Subscribe<T>(Func<T, CancellationToken, Task> handler) { }
        public void Unsubscribe<T>(Func<T, Task> handler) { }
        public void Unsubscribe<T>(Func<T, CancellationToken, Task> handler) { }
    }

    private sealed class Queries : IQuery, ICommandTarget
    {
        [Obsolete("use overload with cancellation token", true)]
        public void Add<T>(Func<T, Task> handler) { }
        public void Add<T>(Func<T, CancellationToken, Task> handler) { }
        public void Remove<T>() { }
        public bool TryRegisterDeferredContinuationOf<TRequest, TResult>() => true;
        public Task<TResult?> Query<TRequest, TResult>(TRequest data, QueryOptions options = default, CancellationToken ct = default) => throw new NotSupportedException();
        public Task<TResult?> Query<TRequest, TResult>(TRequest data, Func<PipeError, Exception> toException, QueryOptions options = default, CancellationToken ct = default) => throw new NotSupportedException();
        public bool TryRegister<TRequest, TResult>(Func<TRequest, Task<TResult?>> handler, CancellationToken ct = default) => true;
        public void Unregister<TRequest, TResult>() { }
    }

    private sealed class Host : IAffiliatesRepository, IFeatureConfigFacade, INotificationCenterClient, IDateTimeProvider
    {
        public bool IsMeshnetBuild => false;
        public Task<bool> IsNewAuthFlowEnabled(CancellationToken ct = default) => Task.FromResult(true);
        public Task<bool> IsDefaultRegisterFlowEnabled(CancellationToken ct = default) => Task.FromResult(true);
        public Task<bool> IsAppDeprecated(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> IsMFAEnabled(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> IsExpiredCreditCardMessageEnabled(CancellationToken ct = default) => Task.FromResult(false);
        public Task<bool> UseMsToolkitNotificationToasts(CancellationToken ct = default) => Task.FromResult(false);
        public Task ConnectMqtt() => Task.CompletedTask;
        public Task DisconnectMqtt() => Task.CompletedTask;
        public Task TryRevokeToken() => Task.CompletedTask;
        public DateTime Now => DateTime.Now;
        public DateTime UtcNow => DateTime.UtcNow;
        public DateTime Today => DateTime.Today;
    }
}
