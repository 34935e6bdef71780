/*
 * Builds a private dependency-injection container for the HTTP stack and hands out a few top-level
 * services from it. The constructor registers the caller-supplied instances and the fixed services
 * through private helpers. Build then adds the HTTP client defaults, MediatR and the request
 * pipeline behaviors, and freezes the collection into a provider. The getter methods resolve from
 * that provider only after Build has run; before that they throw. Derived classes can change the
 * handler lifetime, the behavior list and the scanned assemblies through the virtual members.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using BrareVan.LibNudler;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Dns;
using BrareVan.LorbeRel.Infrastructure.Dns.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Initialization;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization.Renewal;
using BrareVan.LorbeRel.Infrastructure.Http.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.HttpRequest;
using BrareVan.LorbeRel.Infrastructure.Http.HttpRequest.Content;
using BrareVan.LorbeRel.Infrastructure.Http.Models.Request.Body.BuildStrategies;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Dns;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Error;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers.Setters;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Resiliency;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Serialization;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timeout;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timing;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Blocked;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.DomainRotation.Nudler;
using BrareVan.LorbeRel.Infrastructure.Http.Resiliency.Retry;
using BrareVan.LorbeRel.Infrastructure.Http.Url;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using BrareVan.LorbeRel.Security.Contracts.Certificates;
using BrareVan.LorbeRel.Security.Contracts.Tokens;
using ServiceCollectionExtensions = BrareVan.LorbeRel.Infrastructure.Http.Extensions.ServiceCollectionExtensions;

namespace BrareVan.LorbeRel.Infrastructure.Http.Configuration;

/// <summary>
/// Owns one ServiceCollection and, after Build, the ServiceProvider made from it; the getters use
/// that provider.
/// </summary>
internal class ConfigurationBuilder : IConfigurationBuilder
{
    protected readonly ServiceCollection _serviceCollection;
    /// <summary>
    /// Null until Build runs, and GetService checks for this.
    /// </summary>
    private ServiceProvider? _serviceProvider;

    public ConfigurationBuilder(
        ILoggerFactory loggerFactory,
        ICertificateValidator certificateValidator,
        ITokenStorage? tokenStorage,
        ITokenEventNotifier? tokenEventNotifier,
        HttpAgentHeaderConfiguration httpAgentHeaderConfiguration,
        IBlockedDomainProvider blockedDomainProvider,
        IEnumerable<IHttpRequestPreCheck> preRequestGateChecks,
        IEnumerable<IHttpRequestPostCheck> postRequestGateChecks)
    {
        // The constructor calls only private helpers; every virtual hook is left to Build, so an
        // override runs on a fully constructed derived object.
        _serviceCollection = new ServiceCollection();
        _serviceCollection.AddTransient<IAccessTokenInitializer, AccessTokenInitializer>();

        // Each check is registered under IHttpRequestPreCheck, because the loop variable has that
        // type, so consumers can resolve them together as an enumerable. An empty sequence
        // registers nothing.
        foreach (IHttpRequestPreCheck preReqGate in preRequestGateChecks)
        {
            _serviceCollection.AddSingleton(preReqGate);
        }

        foreach (IHttpRequestPostCheck postReqGate in postRequestGateChecks)
        {
            _serviceCollection.AddSingleton(postReqGate);
        }

        // Both reporters share one service type: resolving IEnumerable<IExecutionReporter> yields
        // both in this order, while resolving a single IExecutionReporter yields ErrorReporter,
        // the last one registered.
        _serviceCollection.AddTransient<IExecutionReporter, ExecutionLogger>();
        _serviceCollection.AddTransient<IExecutionReporter, ErrorReporter>();

        AddLogging(loggerFactory);
        AddRequiredDependencies(certificateValidator, httpAgentHeaderConfiguration, blockedDomainProvider);
        AddDns(loggerFactory);
        AddAuthorization(tokenStorage, tokenEventNotifier);
        AddResiliency();
        AddSerialization();
        AddHttp();
        AddHeaderSetters();
    }

    /// <summary>
    /// Client defaults apply to every client the factory creates, and the primary handler is
    /// resolved from the container.
    /// </summary>
    protected virtual void ConfigureHttpClient()
    {
        _serviceCollection.AddScoped<CustomHttpClientHandler>()
            .AddHttpClient()
            .ConfigureHttpClientDefaults(builder =>
            {
                builder.SetHandlerLifetime(HttpHandlerLifetime)
                    .ConfigureHttpClient(client =>
                    {
                        // The client's own timeout, 100 seconds by default, is turned off, so the
                        // client never cuts a request short.
                        client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                        client.DefaultRequestHeaders.Accept.Add(JsonMediaTypeHeader.Instance);
                        client.DefaultRequestHeaders.AcceptEncoding.Add(new StringWithQualityHeaderValue("gzip"));
                    }).ConfigurePrimaryHttpMessageHandler<CustomHttpClientHandler>();
            });
    }

    /// <summary>
    /// The factory recycles pooled handlers after this span, two minutes unless overridden.
    /// </summary>
    protected virtual TimeSpan HttpHandlerLifetime => TimeSpan.FromMinutes(2);

    private void AddLogging(ILoggerFactory loggerFactory)
    {
        // The open generic mapping lets any ILogger<T> be resolved; each Logger<T> is built from
        // the single factory instance registered here.
        _serviceCollection
            .AddSingleton(loggerFactory)
            .AddTransient(typeof(ILogger<>), typeof(Logger<>));
    }

    private void AddRequiredDependencies(
        ICertificateValidator certificateValidator,
        HttpAgentHeaderConfiguration httpAgentHeaderConfiguration,
        IBlockedDomainProvider blockedDomainProvider)
    {
        // The caller's instances are registered as singletons, so every consumer shares the same
        // object.
        _serviceCollection.AddSingleton(certificateValidator);
        _serviceCollection.AddSingleton(httpAgentHeaderConfiguration);
        _serviceCollection.AddSingleton(blockedDomainProvider);
    }

    private void AddSerialization()
    {
        _serviceCollection.AddSerialization();
        _serviceCollection.AddTransient<IHttpContentBuildStrategy, JsonHttpContentBuildStrategy>();
        _serviceCollection.AddTransient<IHttpContentBuildStrategy, FormUrlEncodedContentBuildStrategy>();
    }

    private void AddHttp()
    {
        _serviceCollection.AddSingleton<IHttpRequestProcessor, HttpRequestProcessor>();
        _serviceCollection.AddSingleton<IUriBuilder, UriBuilder>();
        _serviceCollection.AddSingleton<IHttpContentBuilder, HttpContentBuilder>();
        _serviceCollection.AddSingleton<IInternetOptionsWrapper, InternetOptionsWrapper>();
    }

    private void AddAuthorization(ITokenStorage? tokenStorage, ITokenEventNotifier? tokenEventNotifier)
    {
        _serviceCollection.AddSingleton<ITokenService, TokenService>();
        _serviceCollection.AddTransient<ITokenRenewer, TokenRenewer>();

        // A null storage or notifier is not registered, so resolving that service with
        // GetRequiredService would throw.
        if (tokenStorage is not null)
        {
            _serviceCollection.AddSingleton(tokenStorage);
        }

        if (tokenEventNotifier is not null)
        {
            _serviceCollection.AddSingleton(tokenEventNotifier);
        }
    }

    private void AddResiliency()
    {
        _serviceCollection.AddSingleton<IRetryRuleProvider, RetryRuleProvider>();
        _serviceCollection.AddSingleton<IRetryPolicy, RetryPolicy>();

        // All domain-rotation parts are singletons, so each one is created once per provider.
        _serviceCollection.AddSingleton<IDomainContainer, DomainContainer>();
        _serviceCollection.AddSingleton<IDomainProvider, DomainProvider>();
        _serviceCollection.AddSingleton<IDomainIterator, DomainIterator>();
        // Decorate wraps the IDomainIterator registered just above with BlockedDomainIterator, so
        // it has to stay after that registration.
        _serviceCollection.Decorate<IDomainIterator, BlockedDomainIterator>();
        _serviceCollection.AddSingleton<IDomainRotationFacade, DomainRotationFacade>();
        _serviceCollection.AddSingleton<INudlerUrlGenerator, NudlerUrlGenerator>();
    }

    private void AddDns(ILoggerFactory loggerFactory)
    {
        _serviceCollection.AddTalbeZoResolver(configuration =>
        {
            configuration.LoggerFactory = loggerFactory;
        });
    }

    private void AddHeaderSetters()
    {
        // The two agent setters are shared singletons. The idempotency setter is transient, so
        // each resolution creates a new one.
        _serviceCollection.AddSingleton<IRequestHeaderSetter, UserAgentHeaderSetter>();
        _serviceCollection.AddSingleton<IRequestHeaderSetter, MelranexAgentHeaderSetter>();
        _serviceCollection.AddTransient<IRequestHeaderSetter, IdempotencyHeaderSetter>();
    }

    /// <summary>
    /// In MediatR the first-registered behavior is the outermost, so this list sets the order in
    /// which each request passes through the pipeline. For example, AuditBehavior wraps everything,
    /// and HttpRequestCallingTimingBehavior sits closest to the handler. Reordering these lines
    /// changes which behaviors see retries, timeouts and errors.
    /// </summary>
    protected virtual void AddPipelineBehaviors()
    {
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(AuditBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(UnhandledExceptionBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(TotalRequestProcessingTimingBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(TimeoutCancellationBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestPreCheckBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(TokenRenewalBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(AuthorizationHeaderBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestHeaderBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(DomainRotationBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(ResponseDeserializationBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(DnsResolveBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RetryBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(NoInternetDetectionBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestPostCheckBehavior<,>));
        _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(HttpRequestCallingTimingBehavior<,>));
    }

    /// <summary>
    /// These three steps must come before BuildServiceProvider, because anything added to the
    /// collection afterwards never reaches the provider. Calling Build again would add the
    /// behaviors a second time and replace the provider.
    /// </summary>
    public IConfigurationBuilder Build()
    {
        ConfigureHttpClient();
        AddMediatr();
        AddPipelineBehaviors();
        _serviceProvider = _serviceCollection.BuildServiceProvider();

        return this;
    }

    private void AddMediatr()
    {
        // Request handlers found in the scanned assemblies are registered as singletons.
        _serviceCollection.AddMediatR(cfg => cfg.AsSingleton(), GetAssemblies());
    }

    /// <summary>
    /// GetType() returns the runtime type, so a subclass in another assembly scans that assembly
    /// instead of this one unless it overrides this method.
    /// </summary>
    protected virtual Assembly[] GetAssemblies() => new[] { GetType().Assembly };

    public IHttpRequestProcessor GetHttpRequestProcessor()
    {
        return GetService<IHttpRequestProcessor>();
    }

    public IAccessTokenInitializer GetAccessTokenInitializer()
    {
        return GetService<IAccessTokenInitializer>();
    }

    public ITokenService GetTokenService()
    {
        return GetService<ITokenService>();
    }

    /// <summary>
    /// Returns the same handler type that ConfigureHttpClient installs as the primary handler,
    /// resolved here from the root provider.
    /// </summary>
    public HttpMessageHandler GetHttpMessageHandler()
    {
        return GetService<CustomHttpClientHandler>();
    }

    public IDomainRotationFacade GetDomainRotationFacade()
    {
        return GetService<IDomainRotationFacade>();
    }

    /// <summary>
    /// Guards every getter: any call before Build throws an ArgumentNullException naming the
    /// provider field. After Build, a service that was never registered makes GetRequiredService
    /// throw.
    /// </summary>
    private T GetService<T>()
    {
        if (_serviceProvider is null)
        {
            throw new ArgumentNullException(nameof(_serviceProvider));
        }

        return _serviceProvider.GetRequiredService<T>();
    }
}
