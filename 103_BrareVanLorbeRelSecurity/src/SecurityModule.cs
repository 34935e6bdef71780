/*
 * Autofac module that registers the security services. These cover VPN connection state and
 * checks, dedicated IP and dedicated server data, user data providers, query handlers, TrustPass
 * URL handling, the current user and an access token initializer. Types marked SingleInstance
 * share one object per container; the others get a new object on each resolve. Handlers registered
 * with AutoActivate are constructed when the container is built, not on first request.
 */
using Autofac;
using BrareVan.LorbeRel.Security.BillingInformation;
using BrareVan.LorbeRel.Security.Connection.Vpn;
using BrareVan.LorbeRel.Security.Contracts.Authentication;
using BrareVan.LorbeRel.Security.Contracts.BillingAlert;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Security.Contracts.UserData;
using BrareVan.LorbeRel.Security.DedicatedIp;
using BrareVan.LorbeRel.Security.DedicatedServers;
using BrareVan.LorbeRel.Security.Http;
using BrareVan.LorbeRel.Security.Http.Domains;
using BrareVan.LorbeRel.Security.TrustPass;
using BrareVan.LorbeRel.Security.UserData;
using BrareVan.LorbeRel.Security.UserData.Api;
using BrareVan.LorbeRel.Security.UserData.Context;
using LorbeRel.Infrastructure.Servers.Api;
using System;

namespace BrareVan.LorbeRel.Security
{
    public class SecurityModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // Each of these three is registered under every interface it implements, as one shared
            // instance.
            builder.RegisterType<VpnConnectionState>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<VpnConnectionChangingPreCheck>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<VpnConnectionChangingPostCheck>().AsImplementedInterfaces().SingleInstance();

            builder.RegisterType<UserDedicatedIpProvider>().As<IUserDedicatedIpProvider>();
            builder.RegisterType<UserDedicatedServerFacade>().As<global::LorbeRel.Core.Interfaces.DedicatedServer.IUserDedicatedServerFacade>();
            // Shared single instance, exposed through all its interfaces.
            builder.RegisterType<UserDedicatedIPDataSynchronizer>().AsImplementedInterfaces().SingleInstance();
            // Polls the user's dedicated IP data after a buy or select-location click or a claim deep link.
            builder.RegisterType<UserDedicatedIPDataSyncronizer>().AsImplementedInterfaces().SingleInstance();
            builder.RegisterType<UserDedicatedIPDataRetriever>().As<IUserDedicatedIPDataRetriever>();
            builder.RegisterType<UserDedicatedIpDataManager>().As<IUserDedicatedIpDataManager>();
            
            builder.RegisterType<UserDedicatedServersDataSynchronizer>().AsImplementedInterfaces().SingleInstance();
            
            builder.RegisterType<UserDataRetriever>().As<IUserDataRetriever>();
            builder.RegisterType<DedicatedServerProvider>().As<IDedicatedServerProvider>();
            builder.RegisterType<MfaInformationProvider>().As<IMfaInformationProvider>();
            builder.RegisterType<AlertsApiClient>().As<IAlertsApiClient>();
            builder.RegisterType<CurrentUserProvider>().As<ICurrentUserProvider>();
            builder.RegisterType<UserCredentialsProvider>().As<IUserCredentialsProvider>();
            builder.RegisterType<UserServicesProvider>().As<IUserServicesProvider>();
            builder.RegisterType<UserPurchasesProvider>().As<IUserPurchasesProvider>();
            builder.RegisterType<UserTrustPilotProvider>().As<IUserTrustPilotProvider>();
            builder.RegisterType<BillingAlertProvider>().As<IBillingAlertProvider>();

            builder.RegisterType<HttpRequestProxyHandler>().AsImplementedInterfaces().SingleInstance();
            // AsSelf with AutoActivate: resolved by concrete type and built eagerly at container
            // build, so its constructor runs once at startup.
            builder.RegisterType<GetDomainsQueryHandler>().AsSelf().SingleInstance().AutoActivate();
            builder.RegisterType<TrustPilotQueryHandler>().AsSelf().SingleInstance().AutoActivate();
            builder.RegisterType<SecurityContextQueryHandler>().AsSelf().SingleInstance().AutoActivate();

            builder.RegisterType<TrustPassUrlProvider>().As<ITrustPassUrlProvider>();
            builder.RegisterType<UrlWithTrustPassLauncher>().As<IUrlWithTrustPassLauncher>();
            builder.RegisterType<GetUrlWithTrustPassQueryHandler>().AsSelf().SingleInstance().AutoActivate();

            // One CurrentUser for the whole container, resolvable as ICurrentUser, as CurrentUser
            // itself and through any other interface it implements. A SetUser call on it is
            // therefore seen by every consumer.
            builder.RegisterType<CurrentUser>().As<ICurrentUser>().AsSelf().AsImplementedInterfaces().SingleInstance();

            // No SingleInstance here, so each resolve gets a new notifier.
            builder.RegisterType<SecurityContextChangeNotifier>().AsImplementedInterfaces();
            // Single shared instance, exposed under all implemented interfaces.
            builder.RegisterType<CurrentUserAccessTokenInitializer>().AsImplementedInterfaces().SingleInstance();
          
            // Consumers that take a TimeProvider receive the system clock.
            builder.RegisterInstance(TimeProvider.System).SingleInstance();
        }
    }
}
