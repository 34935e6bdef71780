using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Exceptions;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Configuration;

public interface IValsaLiaProviderConfigurationBuilder : IConnectionProviderConfigurationBuilder
{
    string Config { get; set; }
}

internal class ValsaLiaProviderConfigurationBuilder
    : BaseConnectionProviderConfigurationBuilder<ValsaLiaState>, IValsaLiaProviderConfigurationBuilder
{
    public string Config { get; set; } = string.Empty;

    /// <summary>
    /// Throws ValsaLiaException when no tunnel config was given.
    /// </summary>
    public override IConnectionProviderConfiguration Build()
    {
        if (string.IsNullOrWhiteSpace(Config))
        {
            throw new ValsaLiaException("ValsaLia configuration is empty.");
        }

        return new ValsaLiaProviderConfiguration
        {
            Id = Id,
            Name = Name,
            DnsHosts = DnsHosts,
            Config = Config,
            RegisteredStateHandlers = StateConfigurator.Build()
        };
    }
}
