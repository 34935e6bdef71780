/*
 * Assembles a reduced HTTP request pipeline by subclassing ConfigurationBuilder. The constructor
 * forwards its dependencies to the base and passes null in the base's third and fourth parameter
 * positions. AddPipelineBehaviors registers a fixed chain of open-generic MediatR behaviors, and
 * HttpHandlerLifetime supplies a fixed value. MediatR wraps registered behaviors in registration
 * order, so the order of the Add calls is the order in which requests pass through them.
 */
using System;
using System.Collections.Generic;
using MediatR;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Http.Resiliency.Url;
using BrareVan.LorbeRel.Infrastructure.Http.Configuration;
using BrareVan.LorbeRel.Infrastructure.Http.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Authorization;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Dns;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Error;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Gates;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Headers;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Resiliency;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timeout;
using BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Timing;
using BrareVan.LorbeRel.Security.Contracts.Certificates;

namespace BrareVan.LorbeRel.Infrastructure.Http.Minimal
{
    internal class MinimalConfigurationBuilder : ConfigurationBuilder
    {
        /// <summary>
        /// All six arguments go to the base unchanged, in the same order; the two nulls fill the
        /// base's third and fourth parameters.
        /// </summary>
        public MinimalConfigurationBuilder(
            ILoggerFactory loggerFactory,
            ICertificateValidator certificateValidator,
            HttpAgentHeaderConfiguration httpAgentHeaderConfiguration,
            IBlockedDomainProvider blockedDomainProvider,
            IEnumerable<IHttpRequestPreCheck> preRequestGateChecks,
            IEnumerable<IHttpRequestPostCheck> postRequestGateChecks
        ) : base(loggerFactory, certificateValidator, null, null, httpAgentHeaderConfiguration, blockedDomainProvider, preRequestGateChecks, postRequestGateChecks)
        {
        }

        /// <summary>
        /// Each behavior wraps every one registered after it. UnhandledExceptionBehavior therefore
        /// catches exceptions from the ten behaviors below it but not from AuditBehavior.
        /// RetryBehavior wraps only NoInternetDetection, RequestPostCheck and
        /// HttpRequestCallingTiming, so anything it repeats by calling next again leaves out DNS
        /// resolution, header setup and the pre-checks. Moving a line changes which steps sit
        /// inside the timeout, the exception guard and the retry.
        /// </summary>
        protected override void AddPipelineBehaviors()
        {
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(AuditBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(UnhandledExceptionBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(TotalRequestProcessingTimingBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(TimeoutCancellationBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestPreCheckBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestHeaderBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(DomainRotationBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(DnsResolveBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RetryBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(NoInternetDetectionBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(RequestPostCheckBehavior<,>));
            _serviceCollection.AddTransient(typeof(IPipelineBehavior<,>), typeof(HttpRequestCallingTimingBehavior<,>));
        }

        /// <summary>
        /// Overrides the base value with a fixed 15 seconds.
        /// </summary>
        protected override TimeSpan HttpHandlerLifetime => TimeSpan.FromSeconds(15);
    }
}
