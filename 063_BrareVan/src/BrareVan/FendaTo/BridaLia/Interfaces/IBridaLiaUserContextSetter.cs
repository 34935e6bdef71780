/*
 * Declares how user analytics context is written. A bulk Set takes email, subscription history and
 * SubscriptionInfo, and Clear and ClearDipFields reset state. Paired Set/Unset methods cover app
 * subscriptions, app setup and each current-state Dip field. The four feature-active setters
 * return a uint and have no Unset counterpart.
 */
using BrareVan.FendaTo.Core.Models;
using BrareVan.FendaTo.BridaLia.Enums;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IBridaLiaUserContextSetter
{
    void Set(string userEmail, string subscriptionHistory, SubscriptionInfo subscriptionInfo);
    void Clear();
    void ClearDipFields();
    void SetAppsSubscriptions(AppsSubscriptions appsSubscription);
    void UnsetAppsSubscriptions();
    void SetAppsSetup(AppsSetup appsSetup);
    void UnsetAppsSetup();
    /// <summary>
    /// Returns a uint, as does its Unset pair, while the other Dip setters and unsetters return
    /// void.
    /// </summary>
    uint SetCurrentStateActiveDips(int activeDips);
    uint UnsetCurrentStateActiveDips();
    void SetCurrentStateDipCountryActivated(string country);
    void UnsetCurrentStateDipCountryActivated();
    void SetCurrentStateDipIsFirstSubscription(bool firstSubscription);
    void UnsetCurrentStateDipIsFirstSubscription();
    void SetCurrentStateDipPlanLength(string length);
    void UnsetCurrentStateDipPlanLength();
    void SetCurrentStateDipPlanType(string type);
    void UnsetCurrentStateDipPlanType();
    uint SetDarkWebMonitorProIsActive(bool isActive);
    uint SetMeshnetIsActive(bool isActive);
    uint SetThreatProtectionIsActive(bool isActive);
    uint SetMessageProtectionIsActive(bool isActive);
}
