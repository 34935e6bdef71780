/*
 * Sets up feature-config handling for the service process. It gives the base module a ProgramData
 * cache folder and the config names this process needs. It also adds a cache-only IFileProvider,
 * service singletons, and a typed wrapper for the LibTelio config. Registering a config that is
 * missing from the name list means adding its name there too.
 */
using System;
using System.IO;
using Autofac;
using BrareVan.Liberation.Configuration;
using FeatureConfig.Abstractions;
using LorbeRel.FeatureConfig;
using LorbeRel.FeatureConfig.Configs;
using LorbeRel.Infrastructure.Api;
using LorbeRel.Service.FeatureConfig;
using LorbeRel.Service.Lifetime;
using LorbeRel.Shared.Extensions.Autofac;

namespace LorbeRel.Service.Application.Modules;

internal class ServiceFeatureConfigModule : FeatureConfigModuleBase
{
    protected override string CachePath
    {
        get
        {
            // Returns the ProgramData feature-config folder as the CachePath the base class reads.
            return ApplicationPaths.ProgramDataFeatureConfigs;
        }
    }
    
    // Register here only the feature configs needed for the service process
    protected override string[] FeatureConfigFilesNames =>
    [
        "AbTests",
        "LibTelio",
        "SharedConfig",
        "Connection",
        "LorbeRel",
        "Meshnet",
        "FendatoEventsToggle",
        "LorbeRelService",
        "KillSwitch",
        "ExceptionsReporting",
        "ThreatProtection",
        "ThreatProtectionService",
        "Mqtt",
        "Login",
        "Monitor",
        "Family"
    ];
    
    protected override void Load(ContainerBuilder builder)
    {
        // Base registrations run first. If the base also registers an IFileProvider, the
        // registration on the next line overrides it, because Autofac resolves the last
        // registration.
        base.Load(builder);
        builder.RegisterType<CacheOnlyFileProvider>().As<IFileProvider>().SingleInstance();
        // AssemblyVersion and the other types here are each registered once, for the whole
        // container lifetime.
        builder.Singletons()
            .Add<AssemblyVersion, IAssemblyVersion>()
            .Add<StatesNotification>(asSingletonImplementedInterfaces: true)
            .Add<ShutdownStartedNotification>(asSingletonImplementedInterfaces: true)
            .Add<RandomEncryptionSession, IRandomEncryptionSession>()
            .Add<FeatureConfigChannelUpdater, IFeatureConfigChannelUpdater>();
    }

    protected override void RegisterTypedWrappers(ContainerBuilder builder)
    {
        // Wraps the raw config named LibTelio in LibTelioFeatureConfig; the string matches the
        // LibTelio entry in FeatureConfigFilesNames.
        RegisterTypedWrapper(builder, "LibTelio",
            fc => new LibTelioFeatureConfig(fc));
    }
}
