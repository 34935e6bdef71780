/*
 * Gives an Autofac ContainerBuilder a fluent way to register gRPC service types. GrpcServices
 * wraps the builder, and each chained Add<T> call registers one type on that same builder and
 * returns the wrapper for the next call.
 */
using Autofac;
using BrareVan.Communication.Ipc.AutoFac;
using BrareVan.Communication.Ipc.Annotations;

namespace LorbeRel.Service.Application;

internal readonly struct GrpcServiceBuilder
{
    private readonly ContainerBuilder _builder;

    public GrpcServiceBuilder(ContainerBuilder builder)
    {
        _builder = builder;
    }

    public GrpcServiceBuilder Add<T>()
        where T : class, IGrpcServiceBuilder
    {
        _builder.RegisterGrpcServiceType<T>();
        return this;
    }
}

public static class GrpcServiceExtensions
{
    internal static GrpcServiceBuilder GrpcServices(this ContainerBuilder builder)
    {
        return new GrpcServiceBuilder(builder);
    }
}
