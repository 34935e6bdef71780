/*
 * Keeps the dark web monitor entries in the application context in step with the monitor state.
 * Set fills them once from the manager's current state, and Handle refreshes them on each
 * DarkWebMonitorStateUpdated event. Both paths run the same two updates in order: first the basic
 * enabled flag and meta, then the Pro value and meta. Meta strings are built from the summary
 * extensions. They are removed whenever monitoring is not enabled or no summary exists, so old
 * counts are not left in the context.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Interfaces;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using LorbeRel.Core.Contracts.Interfaces.Startup;

namespace BrareVan.LorbeRel.DarkWebMonitor.Common;

internal class DarkWebMonitorContextInitializer
    : IAnalyticsContext,
    IEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IBridaLiaContext _appContext;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;
    private readonly IDarkWebMonitorAccessStatus _accessStatus;

    public DarkWebMonitorContextInitializer(
        IBridaLiaContext appContext,
        IDarkWebMonitorManager darkWebMonitorManager,
        IDarkWebMonitorAccessStatus accessStatus)
    {
        _appContext = appContext;
        _darkWebMonitorManager = darkWebMonitorManager;
        _accessStatus = accessStatus;
    }

    public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken ct)
    {
        UpdateDarkWebMonitorContext(notification.NewState);
        UpdateDarkWebMonitorProContext(notification.NewState);
        return Task.CompletedTask;
    }

    /// <summary>
    /// Reads state from the manager rather than from the context argument, and writes to the
    /// injected _appContext.
    /// </summary>
    public Task Set(IBridaLiaContext context)
    {
        UpdateDarkWebMonitorContext(_darkWebMonitorManager.CurrentState);
        UpdateDarkWebMonitorProContext(_darkWebMonitorManager.CurrentState);
        return Task.CompletedTask;
    }

    private void UpdateDarkWebMonitorContext(DarkWebMonitorState state)
    {
        // A null EffectiveIsEnabled is reported as false.
        _appContext.UserPreferencesDarkWebMonitorEnabled(state.EffectiveIsEnabled ?? false);

        if (state is
                {
                    EffectiveIsEnabled: true,
                    Summary: { } summary
                })
        {
            _appContext.UserPreferencesDarkWebMonitorEnabledMeta(
                summary.ToEnabledMetaState().ToString());
        }
        else
        {
            _appContext.UnsetUserPreferencesDarkWebMonitorEnabledMeta();
        }
    }

    private void UpdateDarkWebMonitorProContext(DarkWebMonitorState state)
    {
        // Without Pro access, both Pro entries are removed rather than set to false, so non-Pro
        // users have no Pro values at all.
        var isProEnabled = _accessStatus.IsProEnabledForUser;
        if (!isProEnabled)
        {
            _appContext.UnsetDarkWebMonitorProEnabledValue();
            _appContext.UnsetDarkWebMonitorProEnabledMeta();
        }
        else
        {
            _appContext.SetDarkWebMonitorProEnabledValue(state.EffectiveIsEnabled ?? false);

            // Follows the same rule as the basic meta: it is written only when enabled is true and
            // a summary exists. For example, enabled true with a null Summary unsets the meta.
            if (state is
                    {
                        EffectiveIsEnabled: true,
                        Summary: { } summary
                    })
            {
                _appContext.SetDarkWebMonitorProEnabledMeta(
                    summary.ToProEnabledMetaState().ToString());
            }
            else
            {
                _appContext.UnsetDarkWebMonitorProEnabledMeta();
            }
        }
    }
}
