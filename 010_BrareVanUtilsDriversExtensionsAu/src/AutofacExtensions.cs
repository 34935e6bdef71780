/*
 * Registers driver services with Autofac, picking the IDriverInstaller implementation by operating
 * system and adding the other services on every platform.
 */
#nullable enable
using System.Runtime.Versioning;
using Autofac;
using BrareVan.Utils.Drivers.DcoDriver;
using BrareVan.Utils.Drivers.TapDriver;
using BrareVan.Validation.FileSigning;

namespace BrareVan.Utils.Drivers.Extensions.Autofac;

public static class AutofacExtensions
{
    [SupportedOSPlatform("windows5.1.2600")]
    public static void AddDriverInstaller(this ContainerBuilder builder)
    {
        // Checked once, when this method runs, not on each resolution.
        if (OperatingSystem.IsWindows())
        {
            builder.RegisterType<DriverInstaller>().As<IDriverInstaller>();
        }
        else
        {
            // Shared as one instance, whereas the Windows branch gets Autofac's default new
            // instance per dependency.
            builder.RegisterType<StandInDriverInstaller>().As<IDriverInstaller>().SingleInstance();
        }

        // These keep Autofac's default per-dependency lifetime.
        builder.RegisterType<FileSigningValidatorAdapter>().As<IFileSigningValidator>();
        builder.RegisterType<TapCtlUtility>().As<ITapCtlUtility>();
        builder.RegisterType<TapDriverInterfaceManager>().As<ITapDriverInterfaceManager>();
        builder.RegisterType<DcoDriverInterfaceManager>().As<IDcoDriverInterfaceManager>();
        builder.RegisterType<TapDevices>().As<ITapDevices>();
    }
}
