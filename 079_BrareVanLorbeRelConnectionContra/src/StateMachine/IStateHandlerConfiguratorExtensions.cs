/*
 * Applies one configuration delegate to every state that BaseEnum.GetAll yields for the state
 * type. It calls ForState once per state, so the delegate adds to any handlers already registered
 * rather than replacing them.
 */
using System;
using BrareVan.LorbeRel.Connection.Contracts.Models;

namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public static class IStateHandlerConfiguratorExtensions
{
    public static IStateHandlerConfigurator<TState, TSubject> ForAllStates<TState, TSubject>(
        this IStateHandlerConfigurator<TState, TSubject> configurator,
        Action<IStateHandlerConfigurationBuilder<TState, TSubject>> configDelegate
    ) where TState : BaseEnum
    {
        foreach (TState state in BaseEnum.GetAll<TState>())
        {
            configurator.ForState(state, configDelegate);
        }
        return configurator;
    }
}
