using Autofac;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions;

namespace LorbeRel.Application.ViewModels.Shell;

/// <summary>
/// Pairs a plug-in module with the services it registers; the shell asks each one to place its
/// views once the layout exists.
/// </summary>
public class ModuleConfigurationBuilder(
    IModule module,
    IServiceCollection services,
    IServiceCollection hostServices,
    ContainerBuilder containerBuilder,
    IConfigurationManager configuration) : IModuleConfigurationBuilder
{
    public IModule Module { get; } = module;
    public IServiceCollection Services { get; } = services;
    public IServiceCollection HostServices { get; } = hostServices;
    public ContainerBuilder ContainerBuilder { get; } = containerBuilder;
    public IConfigurationManager Configuration { get; } = configuration;

    public void Configure() => Module.Configure(this);

    public void InitializeLayout(ILayoutManager layoutManager) => Module.InitializeLayout(layoutManager);
}
