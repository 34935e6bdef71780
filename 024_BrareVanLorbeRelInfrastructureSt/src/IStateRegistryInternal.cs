namespace BrareVan.LorbeRel.Infrastructure.States;

/// <summary>
/// Defines internal methods and properties for state registry operations.
/// </summary>
internal interface IStateRegistryInternal
{
    /// <summary>
    /// Gets the process identifier of the current process that owns state changes.
    /// </summary>
    int OwnerPid { get; }

    /// <summary>
    /// Clears all state values associated with the specified process identifier.
    /// </summary>
    /// <param name="pidApp">The process identifier whose states should be cleared.</param>
    void ClearStatesByPid(int pidApp);
}
