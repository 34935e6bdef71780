/*
 * Registers the packet-divert manager, its driver control and its configuration with an Autofac
 * container builder, choosing the driver control implementation by operating system. The action
 * overload prepares a configuration and passes it to the instance overload, which does all the
 * registration.
 */
using Autofac;
using BrareVan.Liberation.PacketDivert.Models;
using BrareVan.Liberation.PacketDivert.Wrapper;
using BrareVan.Utils.Drivers.Extensions.Autofac;
using System;

namespace BrareVan.Liberation.PacketDivert.Extensions.Autofac
{
    public static class AutofacExtensions
    {
        public static ContainerBuilder AddPacketDivert(this ContainerBuilder builder, Action<IPacketDivertManagerConfiguration> configure = null)
        {
            // The callback edits this default configuration in place; a null callback leaves the
            // defaults unchanged.
            IPacketDivertManagerConfiguration configuration = PacketDivertManagerConfiguration.Default;
            configure?.Invoke(configuration);

            return builder.AddPacketDivert(configuration);
        }

        public static ContainerBuilder AddPacketDivert(this ContainerBuilder builder, IPacketDivertManagerConfiguration configuration)
        {
            builder.AddDriverInstaller();
            // With SingleInstance, every resolution from the container shares one manager.
            builder.RegisterType<PacketDivertManager>().As<IPacketDivertManager>().SingleInstance();
            // Off Windows the driver is a stand-in that keeps the rules it is given.
            if (OperatingSystem.IsWindows())
            {
                builder.RegisterType<NDivertControl>().As<INDivertControl>().SingleInstance();
            }
            else
            {
                builder.RegisterType<StandInNDivertControl>().As<INDivertControl>().SingleInstance();
            }
            builder.RegisterInstance(configuration).As<IPacketDivertManagerConfiguration>().SingleInstance();

            // Returning the builder lets registration calls be chained.
            return builder;
        }
    }
}
