/*
 * A module with an id that contributes layout, service configuration, and a callback receiving the
 * built service provider.
 */
using System;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IModule
{
    string Id { get; }

    void InitializeLayout(ILayoutManager layoutManager);

    void Configure(IModuleConfigurationBuilder builder);

    void AfterContainerBuilt(IServiceProvider provider);
}
