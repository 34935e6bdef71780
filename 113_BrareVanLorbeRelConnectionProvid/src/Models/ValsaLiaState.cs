/*
 * Extends the provider state set with two extra states, AssignIp and Unknown, each with its own
 * fixed Guid id. The six base states are declared again with the base Id and Name, so their values
 * are typed as ValsaLiaState. They still match the ProviderState values when compared by Id.
 */
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

public class ValsaLiaState : ProviderState
{
    /// <summary>
    /// These reuse the base Id and Name so that comparisons by Id match the base states, while the
    /// field type becomes ValsaLiaState.
    /// </summary>
    public static new readonly ValsaLiaState Init = new(
        ProviderState.Init.Id,
        ProviderState.Init.Name
    );
    public static new readonly ValsaLiaState Connecting = new(
        ProviderState.Connecting.Id,
        ProviderState.Connecting.Name
    );
    public static new readonly ValsaLiaState Connected = new(
        ProviderState.Connected.Id,
        ProviderState.Connected.Name
    );
    public static new readonly ValsaLiaState Disconnecting = new(
        ProviderState.Disconnecting.Id,
        ProviderState.Disconnecting.Name
    );
    public static new readonly ValsaLiaState Disconnected = new(
        ProviderState.Disconnected.Id,
        ProviderState.Disconnected.Name
    );
    public static new readonly ValsaLiaState Failed = new(
        ProviderState.Failed.Id,
        ProviderState.Failed.Name
    );
    /// <summary>
    /// AssignIp has its own id and name rather than reusing a base state's.
    /// </summary>
    public static readonly ValsaLiaState AssignIp = new(
        Guid.Parse("11FB0745-A227-4D08-A595-156E7C1B2627"),
        "AssignIp"
    );
    public static readonly ValsaLiaState Unknown = new(
        Guid.Parse("8B46806F-911A-4268-B17D-0B6644BA5C2F"),
        "Unknown"
    );

    /// <summary>
    /// The constructor is public, so other states can be built from any id and name.
    /// </summary>
    public ValsaLiaState(Guid id, string name) : base(id, name)
    {
    }
}
