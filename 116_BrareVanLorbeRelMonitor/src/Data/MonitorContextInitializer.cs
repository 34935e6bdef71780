/*
 * Mirrors monitor state into analytics properties on the app context: a basic enabled flag with
 * optional meta, and a pro enabled flag with optional meta. Set fills them from the manager's
 * current data, and Handle refreshes them whenever a MonitorDataUpdated event arrives. Both paths
 * run the same two updates in the same order. Meta values are written only when monitoring is
 * effectively enabled and a summary is present; otherwise they are unset, so stale counts never
 * remain.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace BrareVan.LorbeRel.Monitor.Data;

internal class MonitorContextInitializer :
    IAnalyticsContext,
    IEventHandler<MonitorDataUpdated>
{
    private readonly IBridaLiaContext _appContext;
    private readonly IMonitorManager _monitorManager;
    private readonly IMonitorAccessStatus _accessStatus;

    public MonitorContextInitializer(
        IBridaLiaContext appContext,
        IMonitorManager monitorManager,
        IMonitorAccessStatus accessStatus)
    {
        _appContext = appContext;
        _monitorManager = monitorManager;
        _accessStatus = accessStatus;
    }

    public Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        UpdateMonitorContext(notification.NewData);
        UpdateMonitorProContext(notification.NewData);

        return Task.CompletedTask;
    }

    /// <summary>
    /// The passed context is not used; values are written to the injected app context.
    /// </summary>
    public Task Set(IBridaLiaContext context)
    {
        UpdateMonitorContext(_monitorManager.CurrentData);
        UpdateMonitorProContext(_monitorManager.CurrentData);

        return Task.CompletedTask;
    }

    private void UpdateMonitorContext(in MonitorData state)
    {
        // A null EffectiveIsEnabled, as in MonitorData.Empty, is reported as false.
        _appContext.UserPreferencesDarkWebMonitorEnabled(state.EffectiveIsEnabled ?? false);

        if (state is { EffectiveIsEnabled: true, Summary: { } summary })
        {
            _appContext.UserPreferencesDarkWebMonitorEnabledMeta(summary.ToEnabledMetaState().ToString());
        }
        else
        {
            _appContext.UnsetUserPreferencesDarkWebMonitorEnabledMeta();
        }
    }

    private void UpdateMonitorProContext(in MonitorData state)
    {
        // Users without pro access have both pro properties removed rather than set to false, so
        // the properties are absent for them.
        if (!_accessStatus.IsProEnabledForUser)
        {
            _appContext.UnsetDarkWebMonitorProEnabledValue();
            _appContext.UnsetDarkWebMonitorProEnabledMeta();
            return;
        }

        _appContext.SetDarkWebMonitorProEnabledValue(state.EffectiveIsEnabled ?? false);

        if (state is { EffectiveIsEnabled: true, Summary: { } summary })
        {
            _appContext.SetDarkWebMonitorProEnabledMeta(summary.ToProEnabledMetaState().ToString());
        }
        else
        {
            _appContext.UnsetDarkWebMonitorProEnabledMeta();
        }
    }
}
