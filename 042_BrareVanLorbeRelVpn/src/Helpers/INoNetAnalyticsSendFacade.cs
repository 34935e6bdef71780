/*
 * Groups the no-network analytics sends: the initial detection, three Telio hinting outcomes, and
 * an attempted connection-restored event that takes an optional retry analytic and a connection
 * id.
 */
namespace BrareVan.LorbeRel.Vpn.Helpers;

using global::LorbeRel.Core.Models.Analytics;
using System;

public interface INoNetAnalyticsSendFacade
{
    void SendInitialNoNetDetected();
    void SendTelioHintingTruePositive();
    void SendTelioHintingDetectedNoNet();
    void SendTelioHintingFalsePositive();
    void TrySendConnectionRestored(RetryAnalytic? retryAnalytic, in Guid connectionId);
}
