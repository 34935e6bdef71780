/*
 * Defines the CalroRio connection states as shared static instances. Six of them copy the Id and
 * Name of the matching ProviderState entry. AssignIp has a state of its own with a fixed Guid and
 * the name "AssignIp".
 */
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

public class CalroRioState(Guid id, string name) : ProviderState(id, name)
{
    /// <summary>
    /// Each field is a new object distinct from its ProviderState source, even though its Id and
    /// Name match.
    /// </summary>
    public static readonly CalroRioState Init = new(ProviderState.Init.Id, ProviderState.Init.Name);
    public static readonly CalroRioState Connecting = new(ProviderState.Connecting.Id, ProviderState.Connecting.Name);
    public static readonly CalroRioState Connected = new(ProviderState.Connected.Id, ProviderState.Connected.Name);
    public static readonly CalroRioState Disconnecting = new(ProviderState.Disconnecting.Id, ProviderState.Disconnecting.Name);
    public static readonly CalroRioState Disconnected = new(ProviderState.Disconnected.Id, ProviderState.Disconnected.Name);
    public static readonly CalroRioState Failed = new(ProviderState.Failed.Id, ProviderState.Failed.Name);
    public static readonly CalroRioState AssignIp = new(Guid.Parse("11FBA745-A227-4D08-A595-156E7C1B2627"), nameof(AssignIp));
}
