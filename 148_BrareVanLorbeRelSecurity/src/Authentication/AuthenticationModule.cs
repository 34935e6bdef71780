/*
 * Autofac module for authentication: registers AuthAnalyticsHandler behind its interfaces as one
 * auto-activated shared instance, plus two auto-activated query handlers; AssemblyMarker exposes
 * this assembly.
 */
using System.Reflection;
using Autofac;
using BrareVan.LorbeRel.Security.Authentication.Analytics;

namespace BrareVan.LorbeRel.Security.Authentication;

public static class AssemblyMarker
{
    public static readonly Assembly Value = typeof(AssemblyMarker).Assembly;
}

public class AuthenticationModule : Autofac.Module
{
    protected override void Load(ContainerBuilder builder)
    {
        _ = builder
            .RegisterType<AuthAnalyticsHandler>()
            .AsImplementedInterfaces()
            .AutoActivate()
            .SingleInstance();
        // Without SingleInstance these use Autofac's default of a new instance per resolve;
        // AutoActivate still creates one when the container is built.
        _ = builder
            .RegisterType<TokenProviderQueryHandler>()
            .AutoActivate()
            .AsImplementedInterfaces();
        _ = builder
            .RegisterType<VpnServiceCredentialsQueryHandler>()
            .AutoActivate()
            .AsImplementedInterfaces();
    }
}
