/*
 * Singletons() wraps a ContainerBuilder in a small readonly struct. Each Add call on the struct
 * registers one type as a single shared instance under one interface.
 */
using Autofac;

namespace BrareVan.Liberation.NDivert.Extensions.Autofac;

internal static class ContainerBuilderExtensions
{
    public static FluentContainerBuilder Singletons(this ContainerBuilder builder) =>
        new(builder);
}

internal readonly struct FluentContainerBuilder
{
    private readonly ContainerBuilder _builder;

    public FluentContainerBuilder(ContainerBuilder builder) =>
        _builder = builder;

    /// <summary>
    /// Returning this copies the struct, but every copy writes to the same builder, so the calls
    /// chain.
    /// </summary>
    public FluentContainerBuilder Add<TImplementation, TInterface>()
        where TImplementation : TInterface
    {
        _builder.RegisterType<TImplementation>()
                .As<TInterface>()
                .SingleInstance();

        return this;
    }
}
