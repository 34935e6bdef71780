/*
 * Carries the finished CalroRio provider settings that the builder's Build produces: identity,
 * adapter name and address, DNS hosts, a JSON config string and the handler map for each state.
 * Every property is required and init-only, so each must be set in the object initializer and none
 * can change afterwards.
 */
using System;
using System.Collections.Generic;
using System.Net;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers.CalroRio.Models;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Configuration;

internal sealed class CalroRioProviderConfiguration : IConnectionProviderConfiguration<CalroRioState>
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required string AdapterName { get; init; }
    public required IPAddress InterfaceAddress { get; init; }
    public required IPAddress[] DnsHosts { get; init; } = [];
    public required string Config { get; init; } = string.Empty;

    /// <summary>
    /// Maps each CalroRioState to the configuration of the handler that runs in that state.
    /// </summary>
    public required IReadOnlyDictionary<CalroRioState, IStateHandlerConfiguration<CalroRioState, IConnectionProvider>> RegisteredStateHandlers { get; init; } =
        new Dictionary<CalroRioState, IStateHandlerConfiguration<CalroRioState, IConnectionProvider>>();
}
