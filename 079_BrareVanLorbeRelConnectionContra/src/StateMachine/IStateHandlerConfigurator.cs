/*
 * ForState configures one state through a builder delegate; Build returns the resulting
 * configurations keyed by state.
 */
namespace BrareVan.LorbeRel.Connection.Contracts.StateMachine;

public interface IStateHandlerConfigurator<TState, TSubject>
{
    IStateHandlerConfigurator<TState, TSubject> ForState(
        TState state,
        Action<IStateHandlerConfigurationBuilder<TState, TSubject>> configDelegate);

    IReadOnlyDictionary<TState, IStateHandlerConfiguration<TState, TSubject>> Build();
}
