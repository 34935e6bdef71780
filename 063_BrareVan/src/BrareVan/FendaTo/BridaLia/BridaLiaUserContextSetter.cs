using System.Globalization;
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Models;
using BrareVan.FendaTo.BridaLia.Interfaces;
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia;

/// <summary>
/// Pushes the signed-in user's fingerprint, subscription and app adoption into the tracker's user
/// context. The email itself is never sent, only its fingerprint; an app flag left null is unset.
/// </summary>
public class BridaLiaUserContextSetter : IBridaLiaUserContextSetter
{
    public void Set(string userEmail, string subscriptionHistory, SubscriptionInfo subscriptionInfo)
    {
        Bridalia.BridaliaSetContextUserBridaliaFp(FingerprintGenerator.Generate(userEmail));
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionHistory(subscriptionHistory);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateActivationDate(subscriptionInfo.ActivationDate);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanId(subscriptionInfo.PlanId);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStatePlanType(subscriptionInfo.PlanType);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyInterval(subscriptionInfo.FrequencyInterval);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateFrequencyUnit(subscriptionInfo.FrequencyUnit);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentStatus(subscriptionInfo.PaymentStatus);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentAmount(subscriptionInfo.PaymentAmount.ToString(CultureInfo.InvariantCulture));
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentCurrency(subscriptionInfo.PaymentCurrency);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateMerchantId(subscriptionInfo.MerchantId);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStatePaymentProvider(subscriptionInfo.PaymentProvider);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsActive(subscriptionInfo.IsActive);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateIsNewCustomer(subscriptionInfo.IsNewCustomer);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateSubscriptionStatus(subscriptionInfo.SubscriptionStatus);
        Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateServiceExpiresAt(subscriptionInfo.ServiceExpiresAt);
    }

    /// <summary>
    /// Unsets what Set writes; the dedicated IP fields stay until ClearDipFields.
    /// </summary>
    public void Clear()
    {
        Bridalia.BridaliaUnsetContextUserBridaliaFp();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionHistory();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateActivationDate();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePlanId();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePlanType();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFrequencyInterval();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFrequencyUnit();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentStatus();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentAmount();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentCurrency();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMerchantId();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStatePaymentProvider();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateIsActive();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateIsNewCustomer();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateSubscriptionStatus();
        Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateServiceExpiresAt();
    }

    public void ClearDipFields()
    {
        UnsetCurrentStateActiveDips();
        UnsetCurrentStateDipCountryActivated();
        UnsetCurrentStateDipIsFirstSubscription();
        UnsetCurrentStateDipPlanLength();
        UnsetCurrentStateDipPlanType();
    }

    public void SetAppsSubscriptions(AppsSubscriptions appsSubscription)
    {
        SetOrUnset(appsSubscription.Meldetra, Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeldetraIsActive, Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMeldetraIsActive);
        SetOrUnset(appsSubscription.EvriLix, Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateEvriLixIsActive, Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateEvriLixIsActive);
        SetOrUnset(appsSubscription.RalreRa, Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateRalreRaIsActive, Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateRalreRaIsActive);
        SetOrUnset(appsSubscription.MelranexProtect, Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateMelranexProtectIsActive, Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateMelranexProtectIsActive);
    }

    public void UnsetAppsSubscriptions() => SetAppsSubscriptions(default);

    public void SetAppsSetup(AppsSetup appsSetup)
    {
        SetOrUnset(appsSetup.Meldetra, Bridalia.BridaliaSetContextUserBridaliaAdoptionMeldetraSetupComplete, Bridalia.BridaliaUnsetContextUserBridaliaAdoptionMeldetraSetupComplete);
        SetOrUnset(appsSetup.MelranexProtect, Bridalia.BridaliaSetContextUserBridaliaAdoptionMelranexProtectSetupComplete, Bridalia.BridaliaUnsetContextUserBridaliaAdoptionZalteTraSetupComplete);
        SetOrUnset(appsSetup.EvriLixMasterPassword, Bridalia.BridaliaSetContextUserBridaliaAdoptionEvriLixMasterPasswordSetUp, Bridalia.BridaliaUnsetContextUserBridaliaAdoptionEvriLixMasterPasswordSetUp);
        SetOrUnset(appsSetup.RalreRaMasterPassword, Bridalia.BridaliaSetContextUserBridaliaAdoptionRalreRaMasterPasswordSetUp, Bridalia.BridaliaUnsetContextUserBridaliaAdoptionRalreRaMasterPasswordSetUp);
        SetOrUnset(appsSetup.EvriLixUsed, Bridalia.BridaliaSetContextUserBridaliaAdoptionEvriLixUsedOnce, Bridalia.BridaliaUnsetContextUserBridaliaAdoptionEvriLixUsedOnce);
        SetOrUnset(appsSetup.RalreRaUsed, Bridalia.BridaliaSetContextUserBridaliaAdoptionRalreRaUsedOnce, Bridalia.BridaliaUnsetContextUserBridaliaAdoptionRalreRaUsedOnce);
    }

    public void UnsetAppsSetup() => SetAppsSetup(default);

    public uint SetCurrentStateActiveDips(int activeDips) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsActive(activeDips);

    public uint UnsetCurrentStateActiveDips() => Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipIsActive();

    public void SetCurrentStateDipCountryActivated(string country) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipCountryActivated(country);

    public void UnsetCurrentStateDipCountryActivated() => Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipCountryActivated();

    public void SetCurrentStateDipIsFirstSubscription(bool firstSubscription) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipIsFirstSubscription(firstSubscription);

    public void UnsetCurrentStateDipIsFirstSubscription() => Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipIsFirstSubscription();

    public void SetCurrentStateDipPlanLength(string length) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanLength(length);

    public void UnsetCurrentStateDipPlanLength() => Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipPlanLength();

    public void SetCurrentStateDipPlanType(string type) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateDipPlanType(type);

    public void UnsetCurrentStateDipPlanType() => Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDipPlanType();

    public uint SetDarkWebMonitorProIsActive(bool isActive) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateDarkWebMonitorProIsActive(isActive);

    public uint SetMeshnetIsActive(bool isActive) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateMeshnetIsActive(isActive);

    public uint SetThreatProtectionIsActive(bool isActive) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateThreatProtectionIsActive(isActive);

    public uint SetMessageProtectionIsActive(bool isActive) => Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateMessageProtectionIsActive(isActive);

    private static void SetOrUnset(bool? value, Func<bool, uint> set, Func<uint> unset)
    {
        if (value is { } flag)
        {
            set(flag);
        }
        else
        {
            unset();
        }
    }
}
