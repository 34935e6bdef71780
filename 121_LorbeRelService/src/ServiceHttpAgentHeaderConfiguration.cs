/*
 * Supplies the HTTP agent header configuration for the service, passing both providers to the
 * base. It overrides IsApp with a settable auto-property, which the header handler reads to choose
 * between app and service names.
 */
using BrareVan.Liberation.Configuration;
using BrareVan.LorbeRel.Infrastructure.Http;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Service;

public class ServiceHttpAgentHeaderConfiguration : HttpAgentHeaderConfiguration
{
    public ServiceHttpAgentHeaderConfiguration(IUpdateChannelProvider updateChannelProvider,
        ISandboxAssembliesCacheProvider sandboxAssembliesCacheProvider)
        : base(updateChannelProvider, sandboxAssembliesCacheProvider)
    { }

    public override bool IsApp { get; set; }
}
