using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Connection.Contracts.Providers;

namespace BrareVan.LorbeRel.Connection.Contracts.Flow;

/// <summary>
/// Configuration with a linked service scope for the <see cref="Providers.IConnectionProvider"/>
/// </summary>
/// <param name="Scope">Linked service scope</param>
/// <param name="Configuration">Configuration that is inside the linked service scope</param>
public record ScopedConnectionProviderConfiguration(IServiceScope Scope, IConnectionProviderConfiguration Configuration);
