/*
 * Registers the drop component's services with an Autofac container, each as one shared instance.
 * A small extension method chains type-to-interface registrations, and Load uses it for most
 * services. The transfers service is registered by hand because it is exposed under two
 * interfaces.
 */
using Autofac;
using BrareVan.MelranexDrop.Common;
using BrareVan.MelranexDrop.Core.Logging;
using BrareVan.MelranexDrop.Entities;
using BrareVan.MelranexDrop.MelranexDropWrap;
using BrareVan.MelranexDrop.Services;

namespace BrareVan.MelranexDrop.AutoFacRegister
{
    internal static class AutofacExtensions
    {
        /// <summary>
        /// Returns the same builder so that calls can be chained, and marks each registration
        /// SingleInstance.
        /// </summary>
        public static ContainerBuilder AddSingleton<TClass, TInterface>(this ContainerBuilder containerBuilder) where TClass : class, TInterface
        {
            containerBuilder.RegisterType<TClass>().As<TInterface>().SingleInstance();
            return containerBuilder;
        }
    }

    public class MelranexDropModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.AddSingleton<PeerKeyRepository, IPeerKeyRepository>()
                .AddSingleton<MelranexDropLogging, IMelranexDropLogging>()
                .AddSingleton<MelranexDropFactory, IMelranexDropFactory>()
                .AddSingleton<TransferEventNotifier, TransferEventNotifier>()
                .AddSingleton<SingleThreadEventHandlerLoop, IEventHandlerLoop>()
                .AddSingleton<MelranexDropControl, IMelranexDropManagerClient>()
                .AddSingleton<MelranexDropWrapper, IMelranexDropManagerService>()
                .AddSingleton<TransferRepository, ITransferRepository>();

            // One registration with two As calls makes both interfaces resolve to the same object;
            // two separate AddSingleton calls would create two instances.
            builder
                .RegisterType<Services.Transfers>()
                .As<ITransfersEntities>()
                .As<ITransfersEntitiesEx>()
                .SingleInstance();
        }
    }
}
