/*
 * Autofac module that registers the updater service's health checker, registration checker and
 * installer as singletons.
 */
using Autofac;
using LorbeRel.Service.HealthCheck;
using LorbeRel.Service.Updater;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

internal class UpdaterModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // The health checker is also exposed under its implemented interfaces; the installer is
        // resolved through IUpdaterServiceInstaller.
        builder.Singletons()
            .Add<UpdaterServiceHealthChecker>(asSingletonImplementedInterfaces: true)
            .Add<UpdaterServiceRegistrationChecker>()
            .Add<UpdaterServiceInstaller, IUpdaterServiceInstaller>();
    }
}
