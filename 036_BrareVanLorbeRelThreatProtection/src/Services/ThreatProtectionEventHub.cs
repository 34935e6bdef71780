/*
 * Ties Threat Protection start and stop to the host's startup and shutdown hooks. Startup hands
 * the initiator's TryStart task to SafeIgnore instead of awaiting it, and the hook returns at
 * once. At shutdown, the live AllowBackgroundProcesses setting chooses the path. When it is on, a
 * StopFeatures command is sent, but only while some feature is not yet stopped. When it is off,
 * the initiator is told to stop without waiting.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.Communication.Pipes.PubSub;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Settings;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts.FeaturesControl;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services;

internal sealed class ThreatProtectionEventHub : IBeforeStartup, IBeforeShutdown
{
    private readonly IThreatProtectionInitiator _control;
    private readonly ICommandSource _command;
    private readonly IOptionsMonitor<ThreatProtectionSettings> _settings;
    private readonly ThreatProtectionFeatureStates _threatProtectionFeatureStates;
    private readonly ILogger<ThreatProtectionEventHub> _logger;

    public ThreatProtectionEventHub(
        IThreatProtectionInitiator control,
        ICommandSource command,
        IOptionsMonitor<ThreatProtectionSettings> settings,
        ThreatProtectionFeatureStates threatProtectionFeatureStates,
        ILogger<ThreatProtectionEventHub> logger)
    {
        _control = control;
        _command = command;
        _settings = settings;
        _threatProtectionFeatureStates = threatProtectionFeatureStates;
        _logger = logger;
    }

    public Task OnBeforeStartup()
    {
        // CancellationToken.None means the caller never cancels this start.
        _control.TryStart(CancellationToken.None).SafeIgnore(_logger);
        return Task.CompletedTask;
    }

    public Task OnBeforeShutdown(CancellationToken ct)
    {
        // CurrentValue is read at shutdown time, so a setting changed while the app runs decides
        // which path is taken.
        if (_settings.CurrentValue.AllowBackgroundProcesses)
        {
            if (!_threatProtectionFeatureStates.AllFeaturesStopped())
            {
                TryStopTpFeatures().SafeIgnore(_logger);
            }
            return Task.CompletedTask;
        }

        _control.StopWithoutWaiting();
        return Task.CompletedTask;
    }

    private async Task TryStopTpFeatures()
    {
        try
        {
            // Exceptions from the command are caught and logged here, so none reaches the
            // un-awaited call in OnBeforeShutdown.
            await _command.Command<StopFeatures>(new StopFeatures(), CancellationToken.None)
                .ConfigureAwait(false);
        }
        catch (Exception e)
        {
            _logger.LogErrorReport(e, e.Message);
        }
    }
}
