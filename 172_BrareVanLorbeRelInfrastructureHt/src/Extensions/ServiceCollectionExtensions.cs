/*
 * Registers the HTTP processor with dependency injection. It binds HttpConfig, sets up two named
 * HttpClients, and adds the pipeline handlers, header setters, resiliency, serialization,
 * reporters and the command sender. Defaults for the certificate validator and token provider use
 * TryAdd, so they yield to earlier registrations, while the public AddCertificateValidator and
 * AddTokenProvider use RemoveAll, so they override the default whatever the call order. Decorate
 * wraps an existing registration in place, so the wrapped service must already be registered.
 */
using System;
using System.Linq;
using System.Threading;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Options;
using BrareVan.LibNudler;
using BrareVan.LorbeRel.JalnoTec.Extensions;
using BrareVan.LorbeRel.Infrastructure.Dns.Extensions;
using BrareVan.LorbeRel.Infrastructure.Http.Audit;
using BrareVan.LorbeRel.Infrastructure.Http.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Certificates;
using BrareVan.LorbeRel.Infrastructure.Http.Configuration;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Handlers;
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

namespace BrareVan.LorbeRel.Infrastructure.Http.Extensions;

public static class ServiceCollectionExtensions
{
    public static IServiceCollection AddHttpProcessor(this IServiceCollection services, Action<HttpConfig> configure)
    {
        // The root is bound first, then the "Http" section, which overrides keys it shares with
        // the root; PostConfigure runs after all binding, so values set by the caller's callback
        // win.
        services.AddOptions<HttpConfig>()
            .BindConfiguration(string.Empty)
            .BindConfiguration("Http")
            .PostConfigure(configure);
        
        // The two clients differ only in handler lifetime: 2 minutes and 15 seconds.
        services
            .ConfigureHttpClient("http_processor", httpHandlerLifeTime: TimeSpan.FromMinutes(2))
            .ConfigureHttpClient("http_processor_minimal", httpHandlerLifeTime: TimeSpan.FromSeconds(15));
        
        // Order matters for Decorate inside AddResiliency, which needs IDomainIterator registered
        // earlier in that same method.
        return services
            .AddDns()
            .AddJalnoTec()
            .AddDefaultCertificateValidation()
            .AddHeaderSetters()
            .AddPipelineBehaviors()
            .AddHttp()
            .AddAuthorization()
            .AddResiliency()
            .AddSerialization()
            .AddTransient<IExecutionReporter, ExecutionLogger>()
            .AddTransient<IExecutionReporter, ErrorReporter>()
            .AddSingleton<ICommandSender, CommandSender>();
    }

    public static IServiceCollection AddCertificateValidator<T>(this IServiceCollection services)
        where T : class, IHttpCertificateValidator
    {
        // Removing first ensures only T remains. If this runs before AddHttpProcessor, the TryAdd
        // default is then skipped.
        services.RemoveAll<IHttpCertificateValidator>();
        return services.AddScoped<IHttpCertificateValidator, T>();
    }
    
    public static IServiceCollection AddTokenProvider<T>(this IServiceCollection services)
        where T : class, ITokenProvider
    {
        // Same replace-then-add pattern as the certificate validator, so the EmptyTokenProvider
        // fallback never shadows T.
        services.RemoveAll<ITokenProvider>();
        return services.AddScoped<ITokenProvider, T>();
    }

    private static IServiceCollection AddDefaultCertificateValidation(this IServiceCollection services)
    {
        // TryAdd keeps a validator registered earlier through AddCertificateValidator.
        services.TryAddScoped<IHttpCertificateValidator, DefaultHttpCertificateValidator>();

        return services;
    }
        
    private static IServiceCollection ConfigureHttpClient(
        this IServiceCollection services, 
        string name,
        in TimeSpan httpHandlerLifeTime)
    {
        // TryAdd means the second client configuration reuses this registration instead of adding
        // a duplicate.
        services
            .TryAddScoped<CustomHttpClientHandler>();
        services
            .AddHttpClient(name, client =>
            {
                client.Timeout = Timeout.InfiniteTimeSpan;  //timeout has to be handled by pipelines
                client.DefaultRequestHeaders.Accept.Add(JsonMediaTypeHeader.Instance);
                client.DefaultRequestHeaders.AcceptEncoding.Add(new System.Net.Http.Headers.StringWithQualityHeaderValue("gzip"));
            })
            .ConfigurePrimaryHttpMessageHandler<CustomHttpClientHandler>()
            .SetHandlerLifetime(httpHandlerLifeTime);

        return services;
    }

    public static IServiceCollection AddHttpProcessorPreCheck<T>(this IServiceCollection services)
        where T : class, IHttpRequestPreCheck
        => services.AddTransient<IHttpRequestPreCheck, T>();
    
    public static IServiceCollection AddHttpProcessorPostCheck<T>(this IServiceCollection services)
        where T : class, IHttpRequestPostCheck
        => services.AddTransient<IHttpRequestPostCheck, T>();

    private static IServiceCollection AddDns(this IServiceCollection services)
    {
        // Delegates DNS registration to the resolver package's extension.
        return services.AddTalbeZoResolver();
    }

    private static IServiceCollection AddHeaderSetters(this IServiceCollection services)
    {
        return services
            .AddSingleton<IRequestHeaderSetter, UserAgentHeaderSetter>()
            .AddSingleton<IRequestHeaderSetter, MelranexAgentHeaderSetter>()
            .AddTransient<IRequestHeaderSetter, IdempotencyHeaderSetter>();
    }

    /// <summary>
    /// Every behavior is registered under IHttpProcessorHandler; the container returns
    /// IEnumerable&lt;IHttpProcessorHandler&gt; in this registration order, so moving a line
    /// changes its position in that sequence.
    /// </summary>
    private static IServiceCollection AddPipelineBehaviors(this IServiceCollection services) => services
        .AddHandler<AuditBehavior>()
        .AddHandler<UnhandledExceptionBehavior>()
        .AddHandler<TotalRequestProcessingTimingBehavior>()
        .AddHandler<TimeoutCancellationBehavior>()
        .AddHandler<RequestPreCheckBehavior>()
        .AddHandler<TokenRenewalBehavior>()
        .AddHandler<AuthorizationHeaderBehavior>()
        .AddHandler<RequestHeaderBehavior>()
        .AddHandler<DomainRotationBehavior>()
        .AddHandler<ResponseDeserializationBehavior>()
        .AddHandler<DnsResolveBehavior>()
        .AddHandler<RetryBehavior>()
        .AddHandler<NoInternetDetectionBehavior>()
        .AddHandler<RequestPostCheckBehavior>()
        .AddHandler<HttpRequestCallingTimingBehavior>()
        .AddHandler<HttpRequestExecutor>();

    private static IServiceCollection AddHandler<T>(this IServiceCollection services)
        where T : class, IHttpProcessorHandler
        => services.AddTransient<IHttpProcessorHandler, T>();

    private static IServiceCollection AddHttp(this IServiceCollection services)
    {
        return services
            .AddSingleton<IHttpRequestProcessor, global::BrareVan.LorbeRel.Infrastructure.Http.HttpRequest.HttpRequestProcessor>()
            .AddSingleton<IUriBuilder, Url.UriBuilder>()
            .AddSingleton<IHttpContentBuilder, HttpContentBuilder>()
            .AddSingleton<IInternetOptionsWrapper, InternetOptionsWrapper>();
    }

    private static IServiceCollection AddAuthorization(this IServiceCollection services)
    {
        // EmptyTokenProvider is only a fallback; a provider registered earlier, for example
        // through AddTokenProvider, is kept.
        services.TryAddSingleton<ITokenProvider, EmptyTokenProvider>();

        return services;
    }
    
    private static IServiceCollection AddResiliency(this IServiceCollection services)
    {
        services
            .AddSingleton<IRetryRuleProvider, RetryRuleProvider>()
            .AddSingleton<IRetryPolicy, RetryPolicy>()
            .AddSingleton<IDomainContainer, DomainContainer>()
            .AddSingleton<IDomainProvider, DomainProvider>()
            .AddSingleton<IDomainIterator, DomainIterator>();

        // Must follow the DomainIterator registration above; otherwise Decorate throws
        // InvalidOperationException.
        services.Decorate<IDomainIterator, BlockedDomainIterator>();

        return services
            .AddSingleton<IDomainRotationFacade, DomainRotationFacade>()
            .AddSingleton<INudlerUrlGenerator, NudlerUrlGenerator>();
    }
    
    
    private static IServiceCollection AddSerialization(this IServiceCollection services)
    {
        return services
            .AddTransient<IHttpContentBuildStrategy, JsonHttpContentBuildStrategy>()
            .AddTransient<IHttpContentBuildStrategy, FormUrlEncodedContentBuildStrategy>();
    }
    
    
    /// <param name="services">ServiceCollection</param>
    /// <typeparam name="TInterface">interface type to decorate</typeparam>
    /// <typeparam name="TDecorator">decorator type</typeparam>
    /// <exception cref="InvalidOperationException">Thrown when the interface type is not registered.</exception>
    private static void Decorate<TInterface, TDecorator>(this IServiceCollection services)
        where TInterface : class where TDecorator : class, TInterface
    {
        // Only the first registration of TInterface is wrapped; Replace swaps that one descriptor
        // and leaves any others in place.
        var wrappedDescriptor = services.FirstOrDefault(s => s.ServiceType == typeof(TInterface));

        if (wrappedDescriptor is null)
        {
            throw new InvalidOperationException($"{typeof(TInterface).Name} is not registered");
        }

        // The factory takes a TInterface instance as an explicit argument and resolves the
        // decorator's other constructor parameters from the provider.
        var objectFactory = ActivatorUtilities.CreateFactory(
            typeof(TDecorator),
            new[] { typeof(TInterface) });

        // The decorator keeps the wrapped service's lifetime, so for a singleton the inner
        // instance and the decorator are each built once.
        services.Replace(ServiceDescriptor.Describe(
            typeof(TInterface),
            s => (TInterface)objectFactory(s, new[] { s.CreateInstance(wrappedDescriptor) }),
            wrappedDescriptor.Lifetime));
    }

    /// <summary>
    /// Builds the inner service straight from its captured descriptor, because resolving TInterface
    /// from the provider would return the decorator itself.
    /// </summary>
    private static object CreateInstance(this IServiceProvider services, ServiceDescriptor descriptor)
    {
        if (descriptor.ImplementationInstance is not null)
        {
            return descriptor.ImplementationInstance;
        }

        if (descriptor.ImplementationFactory is not null)
        {
            return descriptor.ImplementationFactory(services);
        }

        // Reached for type-based registrations. If the implementation type is not registered on
        // its own, as with DomainIterator, a new instance is constructed with its dependencies
        // resolved.
        return ActivatorUtilities.GetServiceOrCreateInstance(services, descriptor.ImplementationType!);
    }
}
