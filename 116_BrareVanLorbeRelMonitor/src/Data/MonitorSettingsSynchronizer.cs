/*
 * Mirrors each MonitorDataUpdated notification into app settings: the enabled flag, plus a meta
 * state holding the monitored email count and the unresolved breach count. The flag and the meta
 * state are saved in separate Save calls.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace BrareVan.LorbeRel.Monitor.Data;

internal class MonitorSettingsSynchronizer
    : IEventHandler<MonitorDataUpdated>
{
    private readonly IAppSettingsManager _settings;

    public MonitorSettingsSynchronizer(IAppSettingsManager settings)
    {
        _settings = settings;
    }

    public Task Handle(MonitorDataUpdated notification, CancellationToken cancellationToken)
    {
        // A null EffectiveIsEnabled is saved as false.
        UpdateEnabledSetting(notification.NewData.EffectiveIsEnabled ?? false);
        UpdateMetaSetting(notification.NewData);
        return Task.CompletedTask;
    }

    private void UpdateEnabledSetting(bool isEnabled)
    {
        _settings.Save(s =>
        {
            s.UcpDarkWebMonitorEnabled = isEnabled;
        });
    }

    private void UpdateMetaSetting(MonitorData newData)
    {
        // Anything other than true, including null, clears the meta state.
        if (newData.EffectiveIsEnabled != true)
        {
            _settings.Save(s =>
            {
                s.UcpDarkWebMonitorEnabledMetaState = null;
            });
            return;
        }

        // Enabled but with no summary leaves the existing meta state as it was.
        if (newData.Summary is not { } summary)
        {
            return;
        }

        _settings.Save(s =>
        {
            // The meta state is created from the summary only when it is absent. The two counts
            // are overwritten on every update, while any other fields keep their values from when
            // it was created.
            s.UcpDarkWebMonitorEnabledMetaState ??= summary.ToEnabledMetaState();
            s.UcpDarkWebMonitorEnabledMetaState.Emails = summary.MonitoredEmails;
            s.UcpDarkWebMonitorEnabledMetaState.Leaks = summary.TotalUnresolvedBreaches;
        });
    }
}
