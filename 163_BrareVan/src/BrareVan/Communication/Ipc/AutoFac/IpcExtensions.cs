using System;
using BrareVan.Communication.Ipc.Annotations;
using BrareVan.Communication.Ipc.Chaining.Routing.Client;
using BrareVan.Communication.Ipc.Routing.Client;
using BrareVan.Communication.Ipc.Routing.Server;

namespace BrareVan.Communication.Ipc.AutoFac
{
    using Autofac;

    public static class IpcExtensions
    {
        /// <summary>
        /// Register a gRpc service client class.
        /// </summary>
        /// <typeparam name="T">Type to register.</typeparam>
        /// <param name="builder">The autofac container builder.</param>
        /// <param name="clientRpcRouter">The MelranexGrpcClientRouter instance to be shared by all client services.</param>
        public static void RegisterClientOfType<T>(this ContainerBuilder builder, MelranexGrpcClientRouter clientRpcRouter) where T : class
        {
            // The lambda delays calling Get<T>() until T is first resolved. SingleInstance means
            // it is called only once per container. The captured router must stay usable for as
            // long as the container does.
            builder.Register(c => clientRpcRouter.Get<T>()).As<T>().SingleInstance();
        }

        /// <summary>
        /// Register a gRpc service client class.
        /// </summary>
        /// <typeparam name="T">Type to register.</typeparam>
        /// <param name="builder">The autofac container builder.</param>
        /// <param name="clientRpcRouter">The ChainableRoutingIpcClient instance to be shared by all client services.</param>
        public static void RegisterClientOfType<T>(this ContainerBuilder builder, ChainableRoutingIpcClient clientRpcRouter) where T : class
        {
            // Same deferral and single-instance rule as the other overload. It applies to the
            // chainable client instead.
            builder.Register(c => clientRpcRouter.Get<T>()).As<T>().SingleInstance();
        }

        /// <summary>
        /// Register a gRpc service server class.
        /// </summary>
        /// <typeparam name="T">Type to register.</typeparam>
        /// <param name="builder">The autofac container builder.</param>
        public static void RegisterGrpcServiceType<T>(this ContainerBuilder builder) where T : class, IGrpcServiceBuilder
        {
            // With AsImplementedInterfaces, T can be resolved only through its interfaces, not as
            // T itself. All of those interfaces share one instance.
            builder.RegisterType<T>().AsImplementedInterfaces().SingleInstance();
        }

        /// <summary>
        /// Register a gRpc service class and automatically resolve the client service to notify.
        /// </summary>
        /// <typeparam name="T">Type to register.</typeparam>
        /// <typeparam name="TNotifier">Return the client type to notify.</typeparam>
        /// <param name="builder">The autofac container builder.</param>
        /// <param name="clientRpcRouter">The MelranexGrpcClientRouter instance to be shared by all client services.</param>
        public static void RegisterNotifiedService<T, TNotifier>(this ContainerBuilder builder, MelranexGrpcClientRouter clientRpcRouter)
            where T : class, IGrpcServiceBuilder
            where TNotifier : class
        {
            // If TNotifier was already registered, this adds another registration. Autofac then
            // resolves the last one registered.
            RegisterClientOfType<TNotifier>(builder, clientRpcRouter);
            RegisterGrpcServiceType<T>(builder);
        }

        /// <summary>
        /// Register a gRpc service class and automatically resolve the client service to notify.
        /// </summary>
        /// <typeparam name="T">Type to register.</typeparam>
        /// <typeparam name="TNotifier">Return the client type to notify.</typeparam>
        /// <param name="builder">The autofac container builder.</param>
        /// <param name="clientRpcRouter">The ChainableRoutingIpcClient instance to be shared by all client services.</param>
        public static void RegisterNotifiedService<T, TNotifier>(this ContainerBuilder builder, ChainableRoutingIpcClient clientRpcRouter)
            where T : class, IGrpcServiceBuilder
            where TNotifier : class
        {
            RegisterClientOfType<TNotifier>(builder, clientRpcRouter);
            RegisterGrpcServiceType<T>(builder);
        }

        /// <summary>
        /// Register MelranexGrpcServerRouter.
        /// </summary>
        /// <param name="builder">The autofac container builder.</param>
        /// <param name="serverName">The channel name of the server.</param>
        /// <param name="instanceName">The optional instance name of type <see cref="MelranexGrpcServerRouter"/> to be registered.</param>
        /// <param name="capabilities">The capabilities this server supports.</param>
        public static void BuildIpcServer(this ContainerBuilder builder, string serverName, string instanceName = "", string capabilities = "")
        {
            // Autofac matches these parameters by constructor parameter name, so renaming a
            // constructor parameter only fails when the type is resolved. The server type is
            // always Client here.
            var server = builder
                .RegisterType<MelranexGrpcServerRouter>()
                .WithParameter("channel", serverName)
                .WithParameter("capabilities", capabilities)
                .WithParameter("serverType", MelranexGrpcServerType.Client)
                .SingleInstance();

            // A null, empty or whitespace name leaves the router resolvable by its type.
            if (!string.IsNullOrWhiteSpace(instanceName))
            {
                // Naming the router replaces its default typed service. After this it resolves
                // only by name, not through a plain Resolve<MelranexGrpcServerRouter>().
                server.Named<MelranexGrpcServerRouter>(instanceName);
            }
        }
    }
}
