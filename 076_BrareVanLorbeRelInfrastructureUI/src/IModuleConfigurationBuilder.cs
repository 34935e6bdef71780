/*
 * Gives a module service collections for its own and host registrations, the configuration
 * manager, and an obsolete Autofac ContainerBuilder.
 */
using Autofac;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

public interface IModuleConfigurationBuilder
{
    IServiceCollection Services { get; }
    IServiceCollection HostServices { get; }

    [System.Obsolete("Use IModuleConfigurationBuilder.Services")]
    ContainerBuilder ContainerBuilder { get; }

    IConfigurationManager Configuration { get; }
}
