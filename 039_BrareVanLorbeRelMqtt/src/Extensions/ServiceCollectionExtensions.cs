/*
 * Registers the MQTT client and its connection, subscription, diagnostics and options components
 * as singletons, so the client, policy and restorer share one MQTTnet client and one set of
 * reconnection state. The MQTTnet client is built by a factory that receives the logging adapter.
 * The configuration overload binds a named section before applying the optional delegate, and the
 * two Configure helpers replace the certificate validator or add a delay provider.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using MQTTnet;
using BrareVan.LorbeRel.Mqtt.Contracts;
using BrareVan.LorbeRel.Mqtt.Implementation;
using BrareVan.LorbeRel.Mqtt.Implementation.Connection;
using BrareVan.LorbeRel.Mqtt.Implementation.Diagnostics;
using BrareVan.LorbeRel.Mqtt.Implementation.Messaging;
using System;

namespace BrareVan.LorbeRel.Mqtt.Extensions;

public static class ServiceCollectionExtensions
{
    /// <summary>
    /// When configure is null and the configuration overload is not used, MqttOptions keeps its
    /// property defaults unless something else configures it.
    /// </summary>
    public static IServiceCollection AddMqtt(this IServiceCollection services, Action<MqttOptions>? configure = null)
    {
        if (configure is not null)
        {
            services.Configure(configure);
        }
        // TryAdd keeps a validator that was registered earlier, so a custom one registered before
        // AddMqtt survives this call.
        services.TryAddSingleton<IMqttCertificateValidator, SystemCertificateValidator>();
        return services
            .AddSingleton<Contracts.IMqttClient, Implementation.MqttClient>()
            .AddSingleton<ISubscriber, Subscriber>()
            .AddSingleton<IConnectionRestorer, ConnectionRestorer>()
            .AddSingleton<IConnectionInitiator, ConnectionInitiator>()
            .AddSingleton<IConnectionPolicy, ConnectionPolicy>()
            .AddSingleton<IInternetConnectivityProbe, InternetConnectivityProbe>()
            .AddSingleton<IErrorReporter, ErrorReporter>()
            .AddSingleton<IClientOptionsProvider, ClientOptionsProvider>()
            .AddSingleton<NetLoggerAdapter>()
            .AddSingleton<MQTTnet.IMqttClient>(sp =>
            {
                // The adapter is passed at creation so MQTTnet's internal logging goes through the
                // application's logger.
                var factory = new MqttClientFactory();
                var internalLogger = sp.GetRequiredService<NetLoggerAdapter>();
                return factory.CreateMqttClient(internalLogger);
            });
    }

    public static IServiceCollection AddMqtt(
        this IServiceCollection services,
        IConfiguration configuration,
        Action<MqttOptions>? configure = null,
        string sectionName = "Mqtt")
    {
        ArgumentNullException.ThrowIfNull(configuration);

        // The section is registered before the delegate, and options configurations run in
        // registration order, so values set by the delegate override values from the section.
        services.Configure<MqttOptions>(configuration.GetSection(sectionName));
        return services.AddMqtt(configure);
    }

    public static IServiceCollection ConfigureMqttCertificateValidation<T>(
        this IServiceCollection services)
        where T : class, IMqttCertificateValidator
    {
        // Removing first makes this work whether called before or after AddMqtt, since AddMqtt
        // only adds its default validator when none is registered.
        services.RemoveAll<IMqttCertificateValidator>();
        return services.AddSingleton<IMqttCertificateValidator, T>();
    }

    public static IServiceCollection ConfigureMqttConnectionDelay<T>(
        this IServiceCollection services)
        where T : class, IMqttConnectionDelayProvider
    {
        // AddMqtt registers no delay provider of its own; ConnectionPolicy takes it as an optional
        // dependency that defaults to null.
        services.RemoveAll<IMqttConnectionDelayProvider>();
        return services.AddSingleton<IMqttConnectionDelayProvider, T>();
    }
}
