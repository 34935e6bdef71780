using System;
using System.Collections.Generic;
using BrareVan.FendaTo.Core.Interfaces;
using LorbeRel.Core.Models.Analytics;

namespace BrareVan.LorbeRel.Vpn.Helpers;

/// <summary>No-net detection events for the developer analytics; a restored connection is reported once per connection.</summary>
internal class NoNetAnalyticsSendFacade(IDeveloperAnalytics developerAnalytics) : INoNetAnalyticsSendFacade
{
    private Guid _lastRestoredConnectionId;

    public void SendInitialNoNetDetected() => Send("NoNetDetected", "initial");

    public void SendTelioHintingTruePositive() => Send("TelioHinting", "truePositive");

    public void SendTelioHintingDetectedNoNet() => Send("TelioHinting", "detectedNoNet");

    public void SendTelioHintingFalsePositive() => Send("TelioHinting", "falsePositive");

    public void TrySendConnectionRestored(RetryAnalytic? retryAnalytic, in Guid connectionId)
    {
        if (retryAnalytic is null || connectionId == _lastRestoredConnectionId)
        {
            return;
        }

        _lastRestoredConnectionId = connectionId;
        Send("NoNetConnectionRestored", $"{retryAnalytic}:{connectionId}");
    }

    private void Send(string name, string value)
        => developerAnalytics.SendDeveloperAnalyticsEvent(new Dictionary<string, object> { { name, value } });
}
