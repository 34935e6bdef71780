/*
 * Adds a default header configuration to an HttpClientBuilder: the update channel from the loaded
 * service settings, the entry assembly version, and IsApp set to false so the caller is marked as
 * not the app.
 */
using Autofac;
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Http;
using LorbeRel.Service.Settings.Storage;

namespace LorbeRel.Service.Extensions;

internal static class HttpClientBuilderExtensions
{
    public static HttpClientBuilder WithDefaultServiceHeader(this HttpClientBuilder builder, IComponentContext context)
    {
        return builder.WithHeaderConfig(configuration =>
        {
            configuration.UpdateChannel = context.Resolve<ISettingsStorage>().Load().UpdateChannel;
            configuration.Version = SandboxAssembliesCache.EntryAssemblyVersion();
            configuration.IsApp = false;
        });
    }
}
