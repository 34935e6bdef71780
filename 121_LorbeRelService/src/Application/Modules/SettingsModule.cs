/*
 * Autofac module that registers the service's settings components through the shared Singletons()
 * helper. These cover the kill-switch and local-network-block managers, the kill-switch state
 * notifier, the settings manager and saver, remote config settings, the JSON serializer, the
 * key-value accessor, and the update channel provider.
 */
using Autofac;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Infrastructure.Settings;
using LorbeRel.Service.KillSwitch;
using LorbeRel.Service.LocalNetworking;
using LorbeRel.Service.Settings;
using BrareVan.LorbeRel.Infrastructure.Serialization;
using SettingsSave = LorbeRel.Service.Settings.SettingsSave;
using LorbeRel.Service.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch;
using LorbeRel.Service.Contracts.Interfaces.Settings;
using LorbeRel.Shared.Extensions.Autofac;
using IKillSwitchSettingsManager = LorbeRel.Service.KillSwitch.IKillSwitchSettingsManager;
using JsonSerializer = BrareVan.LorbeRel.Infrastructure.Serialization.JsonSerializer;

namespace LorbeRel.Service.Application.Modules;

internal class SettingsModule : Module
{
    protected override void Load(ContainerBuilder builder)
    {
        // SettingsSave, JsonSerializer and IKillSwitchSettingsManager resolve through the using
        // aliases at the top. Those aliases pick these types over same-named types in the other
        // imported namespaces, so removing an alias can make the name ambiguous or bind a
        // different type. Only the entries flagged makeAutoActivate are also requested to start
        // with the container.
        builder.Singletons()
            .Add<KillSwitchSettingsManager, IKillSwitchSettingsManager>()
            .Add<LocalNetworkBlockSettingsManager>(
                asSingletonImplementedInterfaces: true, 
                makeAutoActivate: true)
            .Add<InternetKillSwitchSettingsManager,
                IInternetKillSwitchSettingsManager>(
                asSingletonImplementedInterfaces: true)
            .Add<KillSwitchStateNotifier>(asSingletonImplementedInterfaces: true)
            .Add<SettingsManager, ISettingsManager>(makeAutoActivate: true, asSelf: true)
            .Add<ServiceRemoteConfigSettings, IServiceRemoteConfigSettings>(asSingletonImplementedInterfaces: true)
            .Add<JsonSerializer, IJsonSerializer>()
            .Add<SettingsKeyValueAccessor, IKeyValueAccessor>()
            .Add<SettingsSave, ISettingsSave>(
                makeAutoActivate: true, 
                isSingleInstance: true)
            .Add<UpdateChannelProvider, IUpdateChannelProvider>();
    }
}
