/*
 * Sets or clears entries of a context held on the native side, with each public method forwarding
 * exactly one call through UniffiGeneratedFFIMethods and returning a uint. The two setters lower
 * their argument with an FfiConverter inside a lambda, which _UniffiHelpers.RustCall invokes with
 * a RustCallStatus slot. Every other method clears one entry and takes no argument, so the native
 * method itself is handed to RustCall as a method group. Every result passes through
 * FfiConverterUInt32.Lift before it reaches the caller. The class declares no fields, so the
 * context state sits behind the native calls, and the C# side imposes no order on the calls.
 */
namespace moose.bridalia
{
    public static partial class Bridalia
    {
        /// <summary>
        /// Sets the threat-protection flag under the user's subscription current state. The bool is
        /// lowered inside the lambda, so the conversion runs only when RustCall invokes the
        /// delegate, not before RustCall is entered.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionCurrentStateThreatProtectionIsActive(bool value)
        {
            // Lift runs only if RustCall returns normally. The uint is handed back without being
            // inspected, so what the number means is left to the caller.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref RustCallStatus status) =>
            UniffiGeneratedFFIMethods.BridaliaSetContextUserBridaliaSubscriptionCurrentStateThreatProtectionIsActive(FfiConverterBoolean.INSTANCE.Lower(value)
            , ref status)));
        }

        /// <summary>
        /// Sets the subscription history from a string, along the same path as the bool setter
        /// above. The only difference is that FfiConverterString does the lowering, so handling of
        /// a null or empty string is left to that converter and the native side.
        /// </summary>
        public static uint BridaliaSetContextUserBridaliaSubscriptionHistory(string value)
        {
            // The lambda captures value, so it is a closure. The unset methods below have nothing
            // to capture and pass the native method directly instead.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall((ref RustCallStatus status) =>
            UniffiGeneratedFFIMethods.BridaliaSetContextUserBridaliaSubscriptionHistory(FfiConverterString.INSTANCE.Lower(value)
            , ref status)));
        }

        /// <summary>
        /// Clears the Meta half of the active network interface entry. The method group fits
        /// because the native method already has the shape RustCall's delegate needs: it takes only
        /// the ref RustCallStatus and returns the result that Lift converts.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceMeta()
        {
            // Any failure RustCall detects through the status is dealt with inside that helper.
            // Lift only ever receives a value that RustCall returned.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceMeta));
        }

        /// <summary>
        /// Clears the Value half of the same entry. Meta and Value are cleared by separate native
        /// calls, so a caller who wants both gone calls this method and the Meta one, because
        /// nothing here batches them.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveScreenMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveScreenMeta));
        }

        /// <summary>
        /// The active screen entry uses the same Meta/Value split. Its two unset methods are
        /// independent entry points and can be called in either order as far as this code is
        /// concerned.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveScreenValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveScreenValue));
        }

        /// <summary>
        /// Entries without a Meta or Value suffix, such as this dedicated-server flag, have a
        /// single unset method, so one call covers the whole entry from the C# side.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateDedicatedServerEnabled()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateDedicatedServerEnabled));
        }

        /// <summary>
        /// Display protocol is also a single entry. Compare the protocol entry further down, which
        /// is split into a Meta and a Value method.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateDisplayProtocol()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateDisplayProtocol));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateFamilyMonitoringEnabled()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateFamilyMonitoringEnabled));
        }

        /// <summary>
        /// The IPv6 setting is another Meta/Value pair. Clearing it fully takes two calls, for
        /// example this one followed by the Value method below, and each returns its own uint.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIpv6EnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIpv6EnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIpv6EnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIpv6EnabledValue));
        }

        /// <summary>
        /// The logged-in flag is a single entry, cleared by one call that has no payload to lower.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsLoggedIn()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsLoggedIn));
        }

        /// <summary>
        /// Like the IPv6 flag, the on-VPN state is kept as a Meta and a Value entry and needs both
        /// unset calls to clear both.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnValue));
        }

        /// <summary>
        /// The ISP ASN and ISP pairs are separate. Each of their four methods targets a distinct
        /// native function, so clearing the ASN pair never calls the ISP pair's functions.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspAsnMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspAsnMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspAsnValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspAsnValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspValue));
        }

        /// <summary>
        /// The cache date pair follows the Meta/Value layout. The returned uint is the only
        /// feedback, and it is not compared against anything before it is handed back.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateValue));
        }

        /// <summary>
        /// Last remote config sync is a single entry, cleared by one call with no argument to
        /// lower.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateProtocolMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateProtocolMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateProtocolValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateProtocolValue));
        }

        /// <summary>
        /// The recommendation identifier is cleared as one entry. No string conversion happens,
        /// because unset calls carry no payload and only the returned uint is lifted.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateRecommendationUuid()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateRecommendationUuid));
        }

        /// <summary>
        /// Server location is described by four Meta/Value pairs (city, country, domain and group),
        /// which makes eight unset methods, each a separate native call.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCityMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCityMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCityValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCityValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCountryMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCountryMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCountryValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCountryValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerDomainMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerDomainMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerDomainValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerDomainValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerGroupMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerGroupMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerGroupValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerGroupValue));
        }

        /// <summary>
        /// The system color theme pair sits under current state, while the app color theme pair
        /// further down sits under user preferences. The two are cleared by different native
        /// methods.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTechnologyMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTechnologyMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTechnologyValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTechnologyValue));
        }

        /// <summary>
        /// The test group follows the same pair layout, and its Value method comes next.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupValue));
        }

        /// <summary>
        /// Two threat-protection pairs exist under current state: the Lite one here and the
        /// ThreatprotectionEnabled one below. Each pair has its own two native methods, so clearing
        /// one pair does not invoke the other's.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledValue));
        }

        /// <summary>
        /// The token renew date pair is the last current-state entry. The methods that follow clear
        /// user preferences instead.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTokenRenewDateMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTokenRenewDateMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTokenRenewDateValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTokenRenewDateValue));
        }

        /// <summary>
        /// User preference entries start here and use the same scheme: toggles come as Meta/Value
        /// pairs, while ConnectionPreference and ConsentLevel are single entries.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledValue));
        }

        /// <summary>
        /// Auto-connect has two pairs, an enabled flag and a type. Clearing the flag pair does not
        /// call the type pair's native methods, so fully resetting auto-connect from here takes
        /// four calls.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledValue));
        }

        /// <summary>
        /// The connection-after-quitting type is a pair too, so its Meta and Value are cleared
        /// independently.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeValue));
        }

        /// <summary>
        /// Connection preference has one unset method and no Meta/Value split.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionPreference()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionPreference));
        }

        /// <summary>
        /// Consent level is likewise single, and its uint is returned the same way, lifted without
        /// any check.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConsentLevel()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConsentLevel));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledValue));
        }

        /// <summary>
        /// Dark web monitoring has a plain pair and a Pro pair, which are four separate native
        /// entry points. Clearing the plain pair does not touch the Pro methods below.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue));
        }

        /// <summary>
        /// Custom DNS (above) and DNS filtering are distinct pairs with their own native methods,
        /// so clearing one does not call the other's.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue));
        }

        /// <summary>
        /// The hijacked-session alert is cleared through this Value method alone. No Meta method
        /// for it is declared beside it, so there is no second call to make.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta));
        }

        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledValue));
        }

        /// <summary>
        /// The kill switch pair closes the list. Like every method here, it is synchronous and
        /// returns only after RustCall does.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledMeta()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledMeta));
        }

        /// <summary>
        /// Clearing the kill switch fully means calling the Meta method above as well as this one,
        /// and each returns its own lifted uint.
        /// </summary>
        public static uint BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledValue()
        {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(UniffiGeneratedFFIMethods.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledValue));
        }
    }
}
