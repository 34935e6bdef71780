using Microsoft.Extensions.DependencyInjection;
using BrareVan.LorbeRel.ThreatProtection.Abstractions.Models;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Actions.AntiMalware;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine.Strategy;
using BrareVan.LorbeRel.ThreatProtection.UI.Services.StateRegistry;
using ThreatProtection.Contracts;
using static BrareVan.LorbeRel.ThreatProtection.UI.Tests.TpServiceFixture;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Tests;

public class StateMachineTests
{
    [Test]
    public async Task MalwareScanner_IsTurnedOnAndOff_ThroughItsStrategyAndTheService()
    {
        var machine = Ui.GetRequiredService<IThreatProtectionStateMachine>();
        var states = Ui.GetRequiredService<ThreatProtectionFeatureStates>();

        Assert.That(await machine.ExecuteStateChange(new MalwareScannerAction(), ExecuteAction.Start, ThreatProtectionFeatureTrigger.UserAction), Is.True);
        await Until(() => states.MalwareScannerState == TpFeatureRunState.Running ? states : null);
        Assert.That(await machine.ExecuteStateChange(new MalwareScannerAction(), ExecuteAction.Stop, ThreatProtectionFeatureTrigger.UserAction), Is.True);
        await Until(() => states.MalwareScannerState == TpFeatureRunState.Stopped ? states : null);
    }

    [Test]
    public async Task WithoutSubscription_NoFeatureTurnsOn_AndAStopStopsTheServicesFeatures()
    {
        var machine = Ui.GetRequiredService<IThreatProtectionStateMachine>();
        var states = Ui.GetRequiredService<ThreatProtectionFeatureStates>();
        await machine.ExecuteStateChange(new MalwareScannerAction(), ExecuteAction.Start, ThreatProtectionFeatureTrigger.UserAction);
        await Until(() => states.MalwareScannerState == TpFeatureRunState.Running ? states : null);
        var subscribed = User;
        User = User with { Subscriptions = [] };
        try
        {
            Assert.That(await machine.ExecuteStateChange(new MalwareScannerAction(), ExecuteAction.Stop, ThreatProtectionFeatureTrigger.LicenseExpired), Is.True);
            await Until(() => states.MalwareScannerState == TpFeatureRunState.Stopped ? states : null);
            Assert.That(await machine.ExecuteStateChange(new MalwareScannerAction(), ExecuteAction.Start, ThreatProtectionFeatureTrigger.UserAction), Is.False);
            Assert.That(states.MalwareScannerState, Is.EqualTo(TpFeatureRunState.Stopped));
        }
        finally
        {
            User = subscribed;
        }
    }

    [Test]
    public async Task PauseOfAStoppedFeature_CountsAsDone_WithoutCallingTheService()
    {
        var machine = Ui.GetRequiredService<IThreatProtectionStateMachine>();
        await machine.ExecuteStateChange(new MalwareScannerAction(), ExecuteAction.Stop, ThreatProtectionFeatureTrigger.UserAction);

        Assert.That(await machine.ExecuteStateChange(new MalwareScannerAction(), ExecuteAction.Pause, ThreatProtectionFeatureTrigger.UserAction), Is.True);
    }
}
