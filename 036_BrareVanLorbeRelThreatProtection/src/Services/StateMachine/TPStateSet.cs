/*
 * Holds the run state of thirteen threat-protection features as one value, and turns the
 * differences between two such values into readable text. The record struct gets value equality
 * from the language, so two snapshots can be compared as a whole or field by field. DiffText walks
 * every field, writes one entry for each field whose state differs, and returns a fixed marker
 * when nothing differs.
 */
using ThreatProtection.Contracts;

namespace BrareVan.LorbeRel.ThreatProtection.UI.Services.StateMachine;

/// <summary>
/// Positional record struct, so each parameter becomes a property, and equality compares all
/// thirteen states by value. Any feature added here also needs its own block in DiffText, or its
/// changes will never show in the text.
/// </summary>
internal record struct TPStateSet(
    TpFeatureRunState VulnerabilityScannerState,
    TpFeatureRunState MalwareScannerState,
    TpFeatureRunState CloudBasedThreatScannerState,
    TpFeatureRunState MaliciousWebsiteBlockerState,
    TpFeatureRunState ScamAndFraudAlertState,
    TpFeatureRunState SearchResultsSafetyIndicatorState,
    TpFeatureRunState CryptoWalletAddressCheckerState,
    TpFeatureRunState SessionHijackState,
    TpFeatureRunState EmailProtectionState,
    TpFeatureRunState AdBlockerState,
    TpFeatureRunState TrackerBlockerState,
    TpFeatureRunState CookieBannerHiderState,
    TpFeatureRunState UrlCleanerState);

internal static class TPStateSetExtensions
{
    /// <summary>
    /// The receiver is the earlier state and other is the later one. For example, if only
    /// AdBlockerState differs, going from Running to Stopped, the result is "AdBlockerState changed
    /// from 'Running' to 'Stopped'; ".
    /// </summary>
    internal static string DiffText(this TPStateSet state, TPStateSet other)
    {
        // Collects one entry for each differing field; its length after all the checks tells
        // whether anything changed.
        var stringBuilder = new System.Text.StringBuilder();

        // The checks are independent ifs rather than an else-if chain, so every changed field gets
        // an entry, in the order of these checks.
        if (state.VulnerabilityScannerState != other.VulnerabilityScannerState)
        {
            // nameof puts the property name in the text, so renaming a property also changes the
            // logged text.
            stringBuilder.Append(nameof(TPStateSet.VulnerabilityScannerState));
            stringBuilder.Append(" changed from '");
            // Appending the enum writes its member name through ToString; a value with no named
            // member is written as its number.
            stringBuilder.Append(state.VulnerabilityScannerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.VulnerabilityScannerState);
            stringBuilder.Append("'; ");
        }

        if (state.MalwareScannerState != other.MalwareScannerState)
        {
            stringBuilder.Append(nameof(TPStateSet.MalwareScannerState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.MalwareScannerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.MalwareScannerState);
            stringBuilder.Append("'; ");
        }

        if (state.CloudBasedThreatScannerState != other.CloudBasedThreatScannerState)
        {
            stringBuilder.Append(nameof(TPStateSet.CloudBasedThreatScannerState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.CloudBasedThreatScannerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.CloudBasedThreatScannerState);
            stringBuilder.Append("'; ");
        }

        if (state.MaliciousWebsiteBlockerState != other.MaliciousWebsiteBlockerState)
        {
            stringBuilder.Append(nameof(TPStateSet.MaliciousWebsiteBlockerState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.MaliciousWebsiteBlockerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.MaliciousWebsiteBlockerState);
            stringBuilder.Append("'; ");
        }

        if (state.ScamAndFraudAlertState != other.ScamAndFraudAlertState)
        {
            stringBuilder.Append(nameof(TPStateSet.ScamAndFraudAlertState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.ScamAndFraudAlertState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.ScamAndFraudAlertState);
            stringBuilder.Append("'; ");
        }

        if (state.SearchResultsSafetyIndicatorState != other.SearchResultsSafetyIndicatorState)
        {
            stringBuilder.Append(nameof(TPStateSet.SearchResultsSafetyIndicatorState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.SearchResultsSafetyIndicatorState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.SearchResultsSafetyIndicatorState);
            stringBuilder.Append("'; ");
        }

        if (state.CryptoWalletAddressCheckerState != other.CryptoWalletAddressCheckerState)
        {
            stringBuilder.Append(nameof(TPStateSet.CryptoWalletAddressCheckerState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.CryptoWalletAddressCheckerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.CryptoWalletAddressCheckerState);
            stringBuilder.Append("'; ");
        }

        if (state.SessionHijackState != other.SessionHijackState)
        {
            stringBuilder.Append(nameof(TPStateSet.SessionHijackState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.SessionHijackState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.SessionHijackState);
            stringBuilder.Append("'; ");
        }

        if (state.AdBlockerState != other.AdBlockerState)
        {
            stringBuilder.Append(nameof(TPStateSet.AdBlockerState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.AdBlockerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.AdBlockerState);
            stringBuilder.Append("'; ");
        }

        if (state.TrackerBlockerState != other.TrackerBlockerState)
        {
            stringBuilder.Append(nameof(TPStateSet.TrackerBlockerState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.TrackerBlockerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.TrackerBlockerState);
            stringBuilder.Append("'; ");
        }

        if (state.CookieBannerHiderState != other.CookieBannerHiderState)
        {
            stringBuilder.Append(nameof(TPStateSet.CookieBannerHiderState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.CookieBannerHiderState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.CookieBannerHiderState);
            stringBuilder.Append("'; ");
        }

        if (state.UrlCleanerState != other.UrlCleanerState)
        {
            stringBuilder.Append(nameof(TPStateSet.UrlCleanerState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.UrlCleanerState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.UrlCleanerState);
            stringBuilder.Append("'; ");
        }

        // EmailProtectionState is checked last, although it is declared ninth, so its entry always
        // comes at the end of the text.
        if (state.EmailProtectionState != other.EmailProtectionState)
        {
            stringBuilder.Append(nameof(TPStateSet.EmailProtectionState));
            stringBuilder.Append(" changed from '");
            stringBuilder.Append(state.EmailProtectionState);
            stringBuilder.Append("' to '");
            stringBuilder.Append(other.EmailProtectionState);
            stringBuilder.Append("'; ");
        }

        // The builder is only empty when all thirteen states match, so a caller gets "no change"
        // instead of an empty string.
        if (stringBuilder.Length == 0)
        {
            return "no change";
        }

        // Each entry ends with "; ", so a non-empty result keeps that separator at its end.
        return stringBuilder.ToString();
    }
}
