/*
 * gRPC settings endpoint that forwards each call to the component that owns the setting: kill
 * switch, internet kill switch, local network block, leak guard, the settings store, the
 * feature-config channel updater, or the app startup scheduler. It keeps no state of its own
 * beyond these references. Many methods do synchronous work and then return a completed task,
 * either directly or through an await of Task.CompletedTask. The internet kill switch and local
 * network block calls return or await the manager's own task, so the caller sees their completion
 * and any exception from them.
 */
using System.Threading.Tasks;
using BrareVan.Communication.Pipes;
using BrareVan.LorbeRel.Connection.Telio.Meshnet.Interfaces;
using BrareVan.Liberation.OS.TaskScheduler;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.Security;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.Service.FeatureConfig;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.Settings;
using LorbeRel.ServiceProxy.Settings;
using LorbeRel.Shared;
using System;

namespace LorbeRel.Service.SettingsService
{
    public sealed class WinServiceSettingsGrpc : IServe<ISettingsGrpc>, ISettingsGrpc
    {
        private readonly IKillSwitchSettingsManager _killSwitchSettingsManager;
        private readonly IInternetKillSwitchSettingsManager _internetKillSwitchSettingsManager;
        private readonly LocalNetworkBlockSettingsManager _localNetworkBlockSettingsManager;
        private readonly IValsaliaAdapterStateProvider _valsaliaAdapterStateProvider;
        private readonly IAppStartupScheduler _appStartupScheduler;
        private readonly SettingsManager _settings;
        private readonly IFeatureConfigChannelUpdater _featureConfigChannelUpdater;
        private readonly ILeakGuard _leakGuard;

        public WinServiceSettingsGrpc(
            IKillSwitchSettingsManager killSwitchSettingsManager,
            IInternetKillSwitchSettingsManager internetKillSwitchSettingsManager,
            LocalNetworkBlockSettingsManager localNetworkBlockSettingsManager,
            SettingsManager settings,
            IFeatureConfigChannelUpdater featureConfigChannelUpdater,
            ILeakGuard leakGuard,
            IValsaliaAdapterStateProvider valsaliaAdapterStateProvider,
            IAppStartupScheduler appStartupScheduler)
        {
            _killSwitchSettingsManager = killSwitchSettingsManager;
            _internetKillSwitchSettingsManager = internetKillSwitchSettingsManager;
            _localNetworkBlockSettingsManager = localNetworkBlockSettingsManager;
            _valsaliaAdapterStateProvider = valsaliaAdapterStateProvider;
            _appStartupScheduler = appStartupScheduler;
            _settings = settings;
            _featureConfigChannelUpdater = featureConfigChannelUpdater;
            _leakGuard = leakGuard;
        }

        /// <summary>
        /// Keeps the stored enabled flag and replaces the whitelist with the given paths. A null
        /// array throws; an empty array results in no whitelisted apps.
        /// </summary>
        public async Task ApplyStoredKillSwitchSettings(string[] whitelistApps)
        {
            ArgumentNullException.ThrowIfNull(whitelistApps, nameof(whitelistApps));

            await _internetKillSwitchSettingsManager.SetInternetKillSwitch(new InternetKillSwitchSettings
            {
                IsEnabled = _settings.GetInternetKillSwitchSettings().IsEnabled,
                WhitelistedApps = whitelistApps.SelectToArray(path => new WhitelistedApp(path))
            }).ConfigureAwait(false);
        }

        public async Task PauseKillSwitch()
        {
            // Pause runs synchronously; the await below only completes an already finished task.
            _killSwitchSettingsManager.Pause();

            await Task.CompletedTask;
        }

        public async Task UnpauseKillSwitch()
        {
            _killSwitchSettingsManager.Unpause();

            await Task.CompletedTask;
        }

        /// <summary>
        /// The same id is written to both the settings store and the adapter state provider so that
        /// the two agree.
        /// </summary>
        public Task SetUserId(int userId)
        {
            _settings.UserId = userId;
            _valsaliaAdapterStateProvider.UserId = userId;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The channel is saved first and then pushed to the feature config updater.
        /// </summary>
        public async Task SetUpdateChannel(string updateChannel)
        {
            _settings.SetUpdateChannel(updateChannel);
            _featureConfigChannelUpdater.SetUpdateChannels(updateChannel);

            await Task.CompletedTask;
        }

        public async Task SetInternetKillSwitch(InternetKillSwitchSettingsProxy settings)
        {
            ArgumentNullException.ThrowIfNull(settings, nameof(settings));

            // Map converts the proxy model into the internal settings passed to the manager.
            await _internetKillSwitchSettingsManager.SetInternetKillSwitch(settings.Map()).ConfigureAwait(false);
        }

        public Task SetLocalNetworkBlock(bool enable)
        {
            return _localNetworkBlockSettingsManager.SetLocalNetworkBlock(enable);
        }

        public Task PauseInternetKillSwitch()
        {
            return _internetKillSwitchSettingsManager.PauseKillSwitch();
        }

        public Task UnpauseInternetKillSwitch()
        {
            return _internetKillSwitchSettingsManager.UnpauseKillSwitch();
        }

        public async Task SetAllowIncomingConnection(bool allowIncomingConnection)
        {
            _settings.SetAllowIncomingConnection(allowIncomingConnection);

            await Task.CompletedTask;
        }

        /// <summary>
        /// The argument is not used; the call completes immediately without changing anything.
        /// </summary>
        public Task ChangeUserConnectionPreference(bool userRequestedDisconnect)
        {
            return Task.CompletedTask;
        }

        public async Task<bool> IsLeakBlockEnabled()
        {
            // The leak guard is queried synchronously and the result wrapped in a task.
            return await Task.FromResult(_leakGuard.IsLeakBlockEnabled());
        }

        /// <summary>
        /// enable refers to internet access. true turns off the NDivert leak block and returns the
        /// guard's result. false reapplies leak protection and always returns true once it
        /// completes.
        /// </summary>
        public async Task<bool> ToggleInternetUsingLeakBlock(bool enable)
        {
            if (enable)
            {
                return _leakGuard.DisableNDivertLeakBlock();
            }

            await _leakGuard.ReapplyLeakProtection();
            return true;
        }

        public Task SetMeshnetWindowsMultiUserTurnOffEnabled(bool meshnetWindowsMultiUserTurnOffEnabled)
        {
            _settings.SetMeshnetWindowsMultiUserTurnOffEnabled(meshnetWindowsMultiUserTurnOffEnabled);
            return Task.CompletedTask;
        }

        public Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled)
        {
            _settings.SetPostQuantumCryptographyEnabled(postQuantumCryptographyEnabled);
            return Task.CompletedTask;
        }

        public Task RemoveAppStartScheduledTask()
        {
            // The task is removed by this fixed name, so it must match the name the task was
            // scheduled under.
            _appStartupScheduler.RemoveAppStartScheduledTask("LorbeRel scheduled start");
            return Task.CompletedTask;
        }
    }
}
