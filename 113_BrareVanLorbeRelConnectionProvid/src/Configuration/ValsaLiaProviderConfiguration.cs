using System;
using System.Collections.Generic;
using System.Net;
using BrareVan.LorbeRel.Connection.Contracts.Providers;
using BrareVan.LorbeRel.Connection.Contracts.StateMachine;
using BrareVan.LorbeRel.Connection.Providers.ValsaLia.Models;

namespace BrareVan.LorbeRel.Connection.Providers.ValsaLia.Configuration;

internal sealed class ValsaLiaProviderConfiguration : IConnectionProviderConfiguration<ValsaLiaState>
{
    public required Guid Id { get; init; }
    public required string Name { get; init; }
    public required IPAddress[] DnsHosts { get; init; } = [];
    /// <summary>
    /// The tunnel's ini text ([Interface]/[Peer]), as the legacy ValsaLia config provider writes it.
    /// </summary>
    public required string Config { get; init; } = string.Empty;
    public required IReadOnlyDictionary<ValsaLiaState, IStateHandlerConfiguration<ValsaLiaState, IConnectionProvider>> RegisteredStateHandlers { get; init; } =
        new Dictionary<ValsaLiaState, IStateHandlerConfiguration<ValsaLiaState, IConnectionProvider>>();
}
