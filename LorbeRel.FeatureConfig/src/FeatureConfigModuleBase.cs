using Autofac;
using BrareVan.Infrastructure.Settings.FeatureConfig.Configuration;
using FeatureConfig.Abstractions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace LorbeRel.FeatureConfig;

/// <summary>
/// Registers one feature config factory cached under <see cref="CachePath"/>, each listed config as
/// a named (and plain) IFeatureConfig, then the typed wrappers of the derived module.
/// </summary>
public abstract class FeatureConfigModuleBase : Module
{
    protected abstract string CachePath { get; }

    protected abstract string[] FeatureConfigFilesNames { get; }

    protected override void Load(ContainerBuilder builder)
    {
        builder.Register(c => new global::FeatureConfig.FeatureConfigFactoryBuilder()
                .WithLogger(c.ResolveOptional<ILoggerFactory>() ?? NullLoggerFactory.Instance)
                .WithFileBackedCache(CachePath)
                .WithFileProvider(c.Resolve<IFileProvider>())
                .WithBridaLiaEnvironment(c.ResolveOptional<IBridaLiaMetadata>() ?? AppMetadata.Default)
                .Build())
            .As<IFeatureConfigFactory>()
            .SingleInstance();

        foreach (var name in FeatureConfigFilesNames)
        {
            builder.Register(c => c.Resolve<IFeatureConfigFactory>().Create(name))
                .Named<IFeatureConfig>(name)
                .As<IFeatureConfig>()
                .SingleInstance();
        }

        RegisterTypedWrappers(builder);
    }

    protected virtual void RegisterTypedWrappers(ContainerBuilder builder)
    {
    }

    /// <summary>
    /// Registers the wrapper under all its interfaces, built on the config registered by that name.
    /// </summary>
    protected static void RegisterTypedWrapper<T>(ContainerBuilder builder, string configName, Func<IFeatureConfig, T> create)
        where T : notnull =>
        builder.Register(c => create(c.ResolveNamed<IFeatureConfig>(configName)))
            .AsImplementedInterfaces()
            .SingleInstance();
}
