/*
 * Writes the user's protection preferences into the native application-config context, with one
 * boolean setter per preference. None of these methods returns a value or loads the DLLs. Only
 * cookie-consent hiding and TLS notifications also have an unset method, which removes the key
 * instead of writing false.
 */
using BrareVan.FendaTo.ThreatProtectionApp.Interfaces;

namespace BrareVan.FendaTo.ThreatProtectionApp
{
    public class ThreatProtectionsContext : IThreatProtectionsContext
    {
        public void AdProtectionEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_adProtectionEnabled_value(enabled);
        }
        public void WebMalwareProtectionEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_webMalwareProtectionEnabled_value(enabled);
        }
        public void TrackersProtectionEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_trackersProtectionEnabled_value(enabled);
        }
        /// <summary>
        /// Despite the tracking-URLs method name, the native key written here is
        /// urlStrippingEnabled.
        /// </summary>
        public void TrackingUrlsProtectionEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_urlStrippingEnabled_value(enabled);
        }
        /// <summary>
        /// Writes the cookieConsentHidingEnabled key.
        /// </summary>
        public void CookiesConsentHiderEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_cookieConsentHidingEnabled_value(enabled);
        }
        /// <summary>
        /// Removes the value entirely, so the context holds no setting, rather than false, until
        /// CookiesConsentHiderEnabled is called again.
        /// </summary>
        public void CookiesConsentHiderUnsetContext()
        {
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_application_config_userPreferences_cookieConsentHidingEnabled_value();
        }
        public void TLSNotificationsEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_tlsNotificationsEnabled_value(enabled);
        }
        /// <summary>
        /// Works like the cookie unset, but for the tlsNotificationsEnabled key.
        /// </summary>
        public void TLSNotificationsUnsetContext()
        {
            moosethreatprotectionappcsharp.threatprotectionapp_unset_context_application_config_userPreferences_tlsNotificationsEnabled_value();
        }
        public void FileMalwareProtectionEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_fileMalwareProtectionEnabled_value(enabled);
        }
        public void DeepScanEnabled(bool enabled)
        {
            moosethreatprotectionappcsharp.threatprotectionapp_set_context_application_config_userPreferences_deepScanEnabled_value(enabled);
        }
    }
}
