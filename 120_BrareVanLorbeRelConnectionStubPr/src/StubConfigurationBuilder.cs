/*
 * Turns builder settings into a StubConfiguration. Build copies the inherited Name, maps IsFailing
 * to Fail, and builds the handler dictionary from the inherited state configurator.
 */
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.StubProvider;

public class StubConfigurationBuilder
    : BaseConnectionProviderConfigurationBuilder<StubState>
{
    public bool IsFailing { get; set; }

    public override IConnectionProviderConfiguration Build()
    {
        return new StubConfiguration
        {
            Name = Name,
            Fail = IsFailing,
            RegisteredStateHandlers = StateConfigurator.Build()
        };
    }
}
