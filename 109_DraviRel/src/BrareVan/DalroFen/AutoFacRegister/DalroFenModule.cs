/*
 * Registers the transfer components in an Autofac container, each as one shared instance for the
 * container's lifetime. A small extension method wraps the type-to-interface registration and
 * returns the builder, so Load can chain all registrations in one expression. The Transfers
 * service is registered on its own, under two interfaces at once.
 */
using Autofac;

using BrareVan.DalroFen.Core.Logging;
using BrareVan.DalroFen.Services;
using BrareVan.DalroFen.Entities;
using BrareVan.DalroFen.DalroFenWrap;
using BrareVan.DalroFen.Common;

namespace BrareVan.DalroFen.AutoFacRegister
{
    static class AutofacExtensions
    {
        /// <summary>
        /// Maps TClass to TInterface with SingleInstance and returns the same builder so calls
        /// chain; the constraint makes a TClass that does not implement TInterface fail at compile
        /// time.
        /// </summary>
        public static ContainerBuilder AddSingleton<TClass, TInterface>(this ContainerBuilder containerBuilder)
            where TClass : class, TInterface
        {
            containerBuilder.RegisterType<TClass>().As<TInterface>().SingleInstance();
            return containerBuilder;
        }
    };

    public class DalroFenModule : Autofac.Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.AddSingleton<PeerKeyRepository, IPeerKeyRepository>()
                   .AddSingleton<DalroFenLogging, IDalroFenLogging>()
                   .AddSingleton<DalroFenFactory, IDalroFenFactory>()
                   .AddSingleton<TransferEventNotifier, TransferEventNotifier>()
                   .AddSingleton<SingleThreadEventHandlerLoop, IEventHandlerLoop>()
                   .AddSingleton<DalroFenControl, IDalroFenManagerClient>()
                   .AddSingleton<DalroFenWrapper, IDalroFenManagerService>()
                   .AddSingleton<TransferRepository, ITransferRepository>();

            // One registration exposed as two interfaces means ITransfersEntities and
            // ITransfersEntitiesEx resolve to the same object; two separate SingleInstance
            // registrations would each create their own instance.
            builder.RegisterType<Services.Transfers>()
                   .As<ITransfersEntities>()
                   .As<ITransfersEntitiesEx>()
                   .SingleInstance();
        }
    }
}
