/*
 * Shorthand for single-instance Autofac registrations that returns the builder for chaining; the
 * two-type form exposes the implementation only as the interface, not as the concrete class.
 */
using Autofac;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc;
internal static class Extensions
{
    public static ContainerBuilder AddSingleton<T>(this ContainerBuilder builder)
        where T : class
    {
        builder.RegisterType<T>().SingleInstance();
        return builder;
    }

    public static ContainerBuilder AddSingleton<TImplementor, TInterface>(this ContainerBuilder builder)
        where TImplementor : TInterface
        where TInterface : class
    {
        builder.RegisterType<TImplementor>().As<TInterface>().SingleInstance();
        return builder;
    }
}
