/*
 * Registers the module on an Autofac builder and returns that builder for chaining.
 */
using Autofac;

namespace BrareVan.FendaTo.BridaLia.Extensions.Autofac;

public static class ContainerBuilderExtensions
{
    public static ContainerBuilder AddFendaToForBridaLia(this ContainerBuilder builder)
    {
        builder.RegisterModule<FendatoModule>();
        return builder;
    }
}
