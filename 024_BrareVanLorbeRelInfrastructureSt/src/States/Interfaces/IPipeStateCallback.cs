using System.Threading.Tasks;
using BrareVan.LorbeRel.Infrastructure.States.Entities;

namespace BrareVan.LorbeRel.Infrastructure.States.States.Interfaces;

/// <summary>
/// Receives changes and full snapshots that arrive from other processes.
/// </summary>
internal interface IPipeStateCallback
{
    /// <summary>
    /// Invoked when a state change occurs.
    /// </summary>
    /// <param name="stateChanged">State changed data</param>
    Task OnStateChanged(StateChanged stateChanged);

    /// <summary>
    /// Invoked when a state value sync event occurs.
    /// </summary>
    /// <param name="valuesSync">State values sync data</param>
    Task OnStateValuesSync(StateValuesSync valuesSync);
}
