/*
 * Sends threat-protection WFP commands through an IPipeCaller obtained from pipe discovery, and
 * checks whether the service's pipe server is available. Only IsServiceRunning uses the retry
 * policy built in the constructor. The enable and disable calls are made once, with no
 * cancellation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Options;
using BrareVan.Communication.Pipes;
using BrareVan.Communication.Pipes.Discovery;
using BrareVan.LorbeRel.ThreatProtection.Runner.Contracts;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Clients;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure.Interfaces;
using LorbeRel.Core;
using Polly;
using Polly.Retry;
using PipeServerNames = BrareVan.LorbeRel.ThreatProtection.UI.Common.PipeServerNames;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.Infrastructure;

internal class ThreatProtectionWfpProxyClient : IThreatProtectionWfpProxyClient
{
    private readonly IPipeCaller<IThreatProtectionWfpGrpc> _threatProtectionWfpGrpc;
    private readonly AsyncRetryPolicy<bool> _threatProtectionWfpRetryPolicy;

    public ThreatProtectionWfpProxyClient(
        IOptions<ThreatProtectionWFPProxyGrpcCallSettings> settings,
        IPipeDiscovery pipeDiscovery)
    {
        _threatProtectionWfpGrpc = pipeDiscovery.GetCaller<IThreatProtectionWfpGrpc>();

        // A false result or a PipeException counts as a failure and is retried RetryCount times.
        // Each wait is BaseRetryTimeoutSeconds raised to the attempt number, so with base 2 and
        // three retries the waits are 2, 4 and 8 seconds. If every attempt returns false, false is
        // returned; a PipeException on the last attempt is rethrown.
        _threatProtectionWfpRetryPolicy = Policy.HandleResult<bool>(r => r == false)
            .Or<PipeException>()
            .WaitAndRetryAsync(
                settings.Value.RetryCount,
                retryAttempt =>
                TimeSpan.FromSeconds(Math.Pow(
                    settings.Value.BaseRetryTimeoutSeconds,
                    retryAttempt))
            );
    }

    public async Task DisableThreatProtectionWfpRule()
    {
        await _threatProtectionWfpGrpc.InvokeFirst(c => c.DisableThreatProtectionWfpRule(), CancellationToken.None);
    }

    public async Task DisableThreatProtectionLayers()
    {
        await _threatProtectionWfpGrpc.InvokeFirst(c => c.DisableThreatProtectionLayers(), CancellationToken.None);
    }

    public async Task EnableThreatProtectionWfpRule()
    {
        await _threatProtectionWfpGrpc.InvokeFirst(c => c.EnableThreatProtectionWfpRule(), CancellationToken.None);
    }

    public async Task<bool> EnableThreatProtectionLayers()
    {
        // Unlike the other calls, which use InvokeFirst, this one passes false as the default
        // result.
        return await _threatProtectionWfpGrpc.InvokeFirstOrDefault(c => c.EnableThreatProtectionLayers(), false,
            CancellationToken.None);
    }

    public async Task<bool> IsServiceRunning()
    {
        // IsAvailable runs inside the lambda, so each retry checks the pipe server again instead
        // of reusing the first answer.
        return await _threatProtectionWfpRetryPolicy.ExecuteAsync(
            () => Task.FromResult(PipeServerNames.LorbeRelServiceServer.IsAvailable()));
    }
}
