/*
 * Adds HandleResolvingMiddleWare to the resolve pipeline of each registration the module is
 * attached to, so every instance the container creates passes through that middleware's
 * event-aggregator subscription check.
 */
using Autofac;
using Autofac.Core;
using Autofac.Core.Registration;
using Autofac.Core.Resolving.Pipeline;
using BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc.ResolutionMiddleware;

namespace BrareVan.LorbeRel.DiagnosticsTool.Application.Ioc.AutofacBootstrapping;
public sealed class EventAggregationAutoSubscriptionModule : Autofac.Module
{
    /// <inheritdoc />
    protected override void AttachToComponentRegistration(IComponentRegistryBuilder componentRegistry, IComponentRegistration registration)
    {
        registration.PipelineBuilding += (_, pipeline) =>
        {
            pipeline.Use(new HandleResolvingMiddleWare());
        };
    }
}
