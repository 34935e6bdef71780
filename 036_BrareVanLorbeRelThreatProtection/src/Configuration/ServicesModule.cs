/*
 * Registers the threat protection services as singletons through the shared Singletons() builder,
 * then supplies the service options with fixed timeouts. These services range from user settings
 * and availability checks to state control, the event hub, the MQTT subscriber and the token
 * provider. Each Add call passes its own three boolean flags unchanged.
 */
using System;
using Autofac;
using Microsoft.Extensions.Options;
using LorbeRel.Shared.Extensions.Autofac;
using BrareVan.LorbeRel.ThreatProtection.UI.Services;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Initiator;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Mqtt;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.Token;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.UserData;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Configuration;

internal class ServicesModule : Autofac.Module
{
    protected override void Load(Autofac.ContainerBuilder builder)
    {
        builder.Singletons()
            .Add<ThreatProtectionResiliency>(null, true, false, true)
            .Add<ThreatProtectionUserSettingsHelper>(null, true, false, false)
            .Add<ThreatProtectionUserSettingsManager>(null, true, false, false)
            .Add<ThreatProtectionAvailabilityCheck>(null, true, false, false)
            .Add<ThreatProtectionAvailabilityHelper>(null, true, false, false)
            .Add<ThreatProtectionReferrersPopupsManager>(null, true, false, false)
            .Add<DemanderProgressKeeper>(null, true, false, false)
            .Add<ThreatProtectionDemandResolver>(null, true, false, false)
            .Add<ThreatProtectionStateController>(null, true, false, false)
            .Add<ThreatProtectionEventHub>(null, true, true, true)
            .Add<ThreatProtectionMqttSubscriber>(null, false, true, true)
            .Add<ThreatProtectionStateSynchronizer>(null, true, false, false)
            .Add<FirefoxClosedDemander, IThreatProtectionFirefoxDemander>(null, true, false, false)
            .Add<ThreatProtectionInAppNotifications>(null, true, false, true)
            .Add<UserContextProvider, IUserContextProvider>(null, false, false, false)
            .Add<ThreatProtectionTokenProvider, IThreatProtectionTokenProvider>(null, false, false, true)
            ;

        // The options are built in code and not bound from configuration. SingleInstance makes
        // this lambda run once, so every consumer of IOptions<ThreatProtectionServiceOptions>
        // shares one object: 45 seconds each for TimeoutStart and TimeoutStop, and 15 seconds for
        // TimeoutPipesUp.
        builder.Register<IOptions<ThreatProtectionServiceOptions>>(_ =>
            Options.Create(new ThreatProtectionServiceOptions
            {
                TimeoutStart = TimeSpan.FromSeconds(45),
                TimeoutStop = TimeSpan.FromSeconds(45),
                TimeoutPipesUp = TimeSpan.FromSeconds(15)
            }))
            .SingleInstance();
    }
}
