using System.Net;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.Contracts.Providers;

/// <summary>
/// Configuration builder for a provider
/// </summary>
public interface IConnectionProviderConfigurationBuilder
{
    /// <summary>
    /// Optional provider identification number. This could be used to support cases
    /// like multiple connections and use configurations for the same classes for different connections.
    /// 
    /// By default, all configurations use the <see cref="Guid.Empty"/>, that suggests that
    /// there are single instance of all providers and the library will be operating only over
    /// a single connection.
    /// </summary>
    /// <remarks>
    /// This setting is optional.
    /// </remarks>
    Guid Id { get; set; }

    /// <summary>
    /// Optional name that is associated with a connection provider. This property could be used by the
    /// technologies around to directly cherry-pick between providers that have such configuration.
    /// </summary>
    /// <remarks>
    /// This setting is optional.
    /// </remarks>
    string Name { get; set; }

    /// <summary>
    /// Gets or sets the IP address that is used as an endpoint for connection.
    /// </summary>
    IPAddress Server { get; set; }

    /// <summary>
    /// Gets or sets the array of IP addresses that are used as DNS hosts.
    /// </summary>
    IPAddress[] DnsHosts { get; set; }

    /// <summary>
    /// Builds a new configuration instance
    /// </summary>
    /// <returns>Configuration for a provider</returns>
    IConnectionProviderConfiguration Build();

    /// <summary>
    /// Change the default state machine configurator.
    /// </summary>
    /// <param name="configurationBuilder">Configurator</param>
    /// <returns>Configuration builder with the initial state configuration</returns>
    IConnectionProviderConfigurationBuilder WithProviderStateConfiguration(Action<IStateHandlerConfigurator<ProviderState, IConnectionProvider>> configurationBuilder);
}
