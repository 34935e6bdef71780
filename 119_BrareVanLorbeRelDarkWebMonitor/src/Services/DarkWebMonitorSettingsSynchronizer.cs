/*
 * Mirrors each DarkWebMonitorStateUpdated event into the app settings. It stores an enabled flag
 * and an enabled meta state holding the monitored emails and the unresolved leak count. Handle
 * performs both updates synchronously through separate Save calls and returns a completed task.
 */
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.DarkWebMonitor.Extensions;
using BrareVan.LorbeRel.DarkWebMonitor.Models;
using BrareVan.LorbeRel.DarkWebMonitor.Models.Notifications;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace BrareVan.LorbeRel.DarkWebMonitor.Services
{
    internal class DarkWebMonitorSettingsSynchronizer : IEventHandler<DarkWebMonitorStateUpdated>
    {
        private readonly IAppSettingsManager _settings;

        public DarkWebMonitorSettingsSynchronizer(IAppSettingsManager settings)
        {
            _settings = settings;
        }

        public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
        {
            // A null EffectiveIsEnabled is saved as false.
            UpdateEnabledSetting(notification.NewState.EffectiveIsEnabled == true);
            UpdateMetaSetting(notification.NewState);

            return Task.CompletedTask;
        }

        private void UpdateEnabledSetting(bool isEnabled)
        {
            _settings.Save((SettingsDto s) =>
            {
                s.UcpDarkWebMonitorEnabled = isEnabled;
            });
        }

        private void UpdateMetaSetting(DarkWebMonitorState newState)
        {
            // Any state that is not explicitly enabled clears the stored meta state.
            if (newState.EffectiveIsEnabled != true)
            {
                _settings.Save((SettingsDto s) =>
                {
                    s.UcpDarkWebMonitorEnabledMetaState = null;
                });

                return;
            }

            var summary = newState.Summary;
            // Enabled with no summary leaves any stored meta state as it was.
            if (summary is not null)
            {
                _settings.Save((SettingsDto s) =>
                {
                    // A meta state is built from the summary only when none is stored. An existing
                    // one is kept and only its emails and leaks are overwritten, so its other
                    // fields keep their earlier values.
                    var metaState = s.UcpDarkWebMonitorEnabledMetaState ??= summary.ToEnabledMetaState();
                    metaState.Emails = summary.MonitoredEmails;
                    metaState.Leaks = summary.TotalUnresolvedBreaches;
                });
            }
        }
    }
}
