using BrareVan.LorbeRel.Infrastructure.States.Entities;

namespace BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;

/// <summary>
/// Implementors can be used with the <see cref="StateRegistryPipesFrontEnd"/>.
/// </summary>
internal interface IStateRegistryPipesFrontEnd
{
    /// <summary>
    /// Set instance to notify (must call after registering in DI)
    /// </summary>
    /// <param name="instanceToNotify"></param>
    void SetInstanceToNotify(IPipeStateCallback instanceToNotify);

    /// <summary>
    /// Overrides this registry states.
    /// </summary>
    /// <param name="valuesSync">Message data</param>
    void ResetValues(StateValuesSync valuesSync);

    /// <summary>
    /// Sets a state by a StateChanged request from another application.
    /// </summary>
    /// <param name="featureStateChanged">Message data</param>
    void SetState(StateChanged featureStateChanged);
}
