/*
 * Registers the consent service and the request handler as Autofac singletons. AutoActivate builds
 * the handler when the container is built, so its pipe registrations exist right away.
 */
using Autofac;
using BrareVan.LorbeRel.Security.Contracts.DataConsent;

namespace BrareVan.LorbeRel.Security.UserData.DataConsent;

public class DataConsentModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        builder
            .RegisterType<DataConsentRequestHandler>()
            .AutoActivate()
            .SingleInstance();

        builder
            .RegisterType<DataConsentService>()
            .As<IDataConsentService>()
            .SingleInstance();
    }
}
