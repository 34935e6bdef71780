/*
 * Fluent builder for one state's handlers; each registration returns the builder, and Build yields
 * the IStateHandlerConfiguration.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public interface IStateHandlerConfigurationBuilder<TState, TSubject>
{
    IStateHandlerConfigurationBuilder<TState, TSubject> OnExit(Action<ITransition<TState, TSubject>> handler);

    IStateHandlerConfigurationBuilder<TState, TSubject> OnEntry(Action<ITransition<TState, TSubject>> handler);

    /// <summary>
    /// OnTransitionTo keys a handler by target state and OnTransitionFrom by source state, matching
    /// the two dictionaries of the built configuration.
    /// </summary>
    IStateHandlerConfigurationBuilder<TState, TSubject> OnTransitionTo(
        TState targetState,
        Action<ITransition<TState, TSubject>> handler);

    IStateHandlerConfigurationBuilder<TState, TSubject> OnTransitionFrom(
        TState sourceState,
        Action<ITransition<TState, TSubject>> handler);

    IStateHandlerConfiguration<TState, TSubject> Build();
}
