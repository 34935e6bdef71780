using Autofac;
using BrareVan.LorbeRel.Startup.Autofac;

namespace LorbeRel.Startup;

/// <summary>
/// The step runner (021/043) the service's startup and shutdown executors run their steps through.
/// </summary>
public class StartupModule : Module
{
    protected override void Load(ContainerBuilder builder) => builder.AddStartupSteps();
}
