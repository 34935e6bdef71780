/*
 * Maps seven concrete implementations to their interfaces when the module loads, so callers
 * resolve only the interfaces.
 */
using Autofac;
using BrareVan.FendaTo.BridaLia.Interfaces;

namespace BrareVan.FendaTo.BridaLia.Extensions.Autofac;

internal class FendatoModule : global::Autofac.Module
{
    /// <summary>
    /// No lifetime is set, so Autofac's default applies: each resolve creates a new instance, and
    /// because of As&lt;&gt;, the concrete classes themselves can't be resolved directly.
    /// </summary>
    protected override void Load(ContainerBuilder builder)
    {
        builder.RegisterType<BridaLiaLoggingInit>().As<IBridaLiaLoggingInit>();
        builder.RegisterType<BridaLiaUiEvents>().As<IBridaLiaUiEvents>();
        builder.RegisterType<BridaLiaContext>().As<IBridaLiaContext>();
        builder.RegisterType<BridaLiaUserContextSetter>().As<IBridaLiaUserContextSetter>();
        builder.RegisterType<BridaLiaDeviceContextSetter>().As<IBridaLiaDeviceContextSetter>();
        // ServiceQualityEvents lacks the BridaLia prefix but is still exposed only through its
        // interface.
        builder.RegisterType<ServiceQualityEvents>().As<IBridaLiaServiceQualityEvents>();
        builder.RegisterType<BridaLiaDeveloperEvents>().As<IBridaLiaDeveloperEvents>();
    }
}
