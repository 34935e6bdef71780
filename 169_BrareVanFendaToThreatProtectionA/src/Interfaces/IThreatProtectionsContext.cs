namespace BrareVan.FendaTo.ThreatProtectionApp.Interfaces
{
    /// <summary>
    /// <para>Context is used to
    /// set some information on local basis that should be present with each event,
    /// but it's not relevant to set it with each event.</para>
    /// </summary>
    public interface IThreatProtectionsContext
    {
        /// <summary>
        /// <para>Set context if Ad Protection is enabled or not.</para>
        /// </summary>
        /// <param name="enabled">Ad Protection status</param>
        void AdProtectionEnabled(bool enabled);

        /// <summary>
        /// <para>Set context if Web malware protection is enabled or not.</para>
        /// </summary>
        /// <param name="enabled">Web malware protection status</param>
        void WebMalwareProtectionEnabled(bool enabled);

        /// <summary>
        /// <para>Set context if Trackers protection is enabled or not.</para>
        /// </summary>
        /// <param name="enabled">Trackers protection status</param>
        void TrackersProtectionEnabled(bool enabled);

        /// <summary>
        /// <para>Set context if Tracking URLs protection is enabled or not.</para>
        /// </summary>
        /// <param name="enabled">Tracking URLs protection status</param>
        void TrackingUrlsProtectionEnabled(bool enabled);

        /// <summary>
        /// <para>Set context if cookie banners and consent requests hider feature is enabled.</para>
        /// </summary>
        /// <param name="enabled">cookie banners and consent requests hider status.</param>
        void CookiesConsentHiderEnabled(bool enabled);

        /// <summary>
        /// <para>Clears cookie banners and consent requests hider feature context.</para>
        /// </summary>
        void CookiesConsentHiderUnsetContext();

        /// <summary>
        /// <para>Set context if TLS Notifications is enabled.</para>
        /// </summary>
        /// <param name="enabled">Enable/Disable TLSNotifications.</param>
        void TLSNotificationsEnabled(bool enabled);

        /// <summary>
        /// <para>Clears TLS Notifications feature context.</para>
        /// </summary>
        void TLSNotificationsUnsetContext();

        /// <summary>
        /// <para>Set context if File malware protection status.</para>
        /// </summary>
        /// <param name="enabled">File malware protection status.</param>
        void FileMalwareProtectionEnabled(bool enabled);

        /// <summary>
        /// <para>Set context if Deep Scan status.</para>
        /// </summary>
        /// <param name="enabled">Deep Scan status.</param>
        void DeepScanEnabled(bool enabled);
    }
}
