/*
 * Autofac module that builds one MinimalConfigurationBuilder per container and exposes its request
 * processor as IMinimalHttpRequestProcessor. The builder is created once, from services resolved
 * out of the container, and Build is called on it at that point. Each resolution of the processor
 * interface asks that shared builder for its processor again.
 */
using System.Collections.Generic;
using Autofac;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Security.Contracts.Certificates;

namespace BrareVan.LorbeRel.Infrastructure.Http.Minimal
{
    public class MinimalHttpModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            // The cast binds to the result of Build(), not to the new object, so the lambda
            // returns MinimalConfigurationBuilder and the registration is keyed by that type. If
            // Build returns an object of another type, resolving it throws InvalidCastException.
            builder.Register(c =>
            {
                var resolveContext = c.Resolve<IComponentContext>();

                return (MinimalConfigurationBuilder)new MinimalConfigurationBuilder(
                    resolveContext.Resolve<ILoggerFactory>(),
                    resolveContext.Resolve<ICertificateValidator>(),
                    resolveContext.Resolve<HttpAgentHeaderConfiguration>(),
                    resolveContext.Resolve<IBlockedDomainProvider>(),
                    resolveContext.Resolve<IEnumerable<IHttpRequestPreCheck>>(),
                    resolveContext.Resolve<IEnumerable<IHttpRequestPostCheck>>()
                )
               .Build();
            }).SingleInstance();

            // No lifetime is given, so Autofac's default of one call per resolve applies and
            // GetHttpRequestProcessor runs every time; the cast throws if the processor does not
            // implement the interface.
            builder.Register<IMinimalHttpRequestProcessor>(context => (IMinimalHttpRequestProcessor)context.Resolve<MinimalConfigurationBuilder>().GetHttpRequestProcessor());
        }
    }
}
