/*
 * Adds a state configuration to a flow: on entry to every FlowState, it resolves IStateEmitter
 * from the transition's services and emits the target state together with the transition's error.
 */
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Flow;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;

namespace BrareVan.LorbeRel.Connection.StateEmitter;

public static class FlowConfigurationBuilderExtensions
{
    public static IFlowConfigurationBuilder WithStateEmitter(this IFlowConfigurationBuilder builder)
    {
        return builder.WithStateConfiguration(ConfigureStateEmission);
    }

    private static void ConfigureStateEmission(Contracts.StateMachine.IStateHandlerConfigurator<FlowState,
        Contracts.Flow.IConnectionFlow> configurator)
    {
        configurator.ForAllStates(config => config.OnEntry(transition =>
        {
            // The emitter is resolved per transition from transition.Services rather than captured
            // when the configuration is built.
            var emitter = transition.Services.GetRequiredService<IStateEmitter>();
            emitter.EmitState(transition.To, transition.Error);
        }));
    }
}
