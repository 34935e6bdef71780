/*
 * Fluent builder that fills one ConnectionFlowConfiguration created in the constructor; each With
 * method changes it and returns the builder, and Build returns that same instance, so later calls
 * still affect it. Each provider configuration is hooked before being built so that entry into any
 * provider state is reported to the shared transition pipe.
 */
using System;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers;

namespace BrareVan.LorbeRel.Connection.Flow.Configuration;

internal class FlowConfigurationBuilder : IFlowConfigurationBuilder
{
    private readonly IServiceScopeFactory                _scopeFactory;
    private readonly IProviderTransitionPipe             _transitionPipe;
    private readonly ConnectionFlowConfiguration         _configuration;

    public FlowConfigurationBuilder(IProviderTransitionPipe transitionPipe, IServiceScopeFactory scopeFactory)
    {
        _scopeFactory = scopeFactory;
        _transitionPipe = transitionPipe;
        _configuration = new ConnectionFlowConfiguration();
    }

    public IFlowConfigurationBuilder WithId(Guid id)
    {
        _configuration.Id = id;
        return this;
    }

    public IFlowConfigurationBuilder WithName(string name)
    {
        _configuration.Name = name;
        return this;
    }

    public IFlowConfigurationBuilder WithProvider(IConnectionProviderConfigurationBuilder configuration)
    {
        configuration.WithProviderStateConfiguration(x =>
        {
            x.ForAllStates(c =>
            {
                // register all state transitions to common transition pipe
                c.OnEntry(_transitionPipe.Notify);
            });
        });
        
        var config = configuration.Build();
        // A new service scope is created from the factory for each provider and handed over with
        // its built configuration.
        _configuration.AddProviderConfiguration(_scopeFactory.CreateScope(), config);

        return this;
    }

    public IFlowConfigurationBuilder WithStateConfiguration(
        Action<IStateHandlerConfigurator<FlowState, IConnectionFlow>> configurationBuilder)
    {
        var handlerBuilder = new StateHandlerConfigurator<FlowState, IConnectionFlow>();

        configurationBuilder(handlerBuilder);

        // Each call starts from a fresh configurator, so handlers from an earlier call are not
        // carried into the new set.
        _configuration.RegisteredStateHandlers = handlerBuilder.Build();

        return this;
    }

    public IConnectionFlowConfiguration Build() => _configuration;
}
