/*
 * The write contract for the analytics context, with one member per context field. Fields cover
 * app identity, current state, user preferences, device, family and developer fetches, using
 * parameter types from moose.bridalia. IAnalyticsContext.Set receives an instance of this
 * interface, and each context source writes its fields through these calls. Most fields have a
 * setter plus an Unset that clears the field. Many also have a separate string Meta field with its
 * own Set and Unset. A few members return uint instead of void.
 */
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

public interface IBridaLiaContext
{
    /// <summary>
    /// The clears for these two are UnsetContextApplicationBridaliaName and
    /// UnsetContextApplicationBridaliaVersion further down; there is no UnsetAppName.
    /// </summary>
    void SetAppName(string appName);
    void SetAppVersion(string appVersion);
    /// <summary>
    /// The active screen has a string Meta field beside its value, and each has its own Unset. A
    /// caller that wants both cleared calls UnsetCurrentStateActiveScreenMeta and
    /// UnsetCurrentStateActiveScreen.
    /// </summary>
    void SetCurrentStateActiveScreenMeta(string value);
    void UnsetCurrentStateActiveScreenMeta();
    void SetCurrentStateActiveScreen(string value);
    void UnsetCurrentStateActiveScreen();
    void SetUserPreferencesConnectionAfterQuittingTypeMeta(string value);
    void UnsetUserPreferencesConnectionAfterQuittingTypeMeta();
    /// <summary>
    /// The quitting behaviour is passed as BridaliaVpnConnectionAfterQuittingType; its string meta
    /// is the separate field set two lines above.
    /// </summary>
    void SetUserPreferencesConnectionAfterQuittingType(BridaliaVpnConnectionAfterQuittingType type);
    void UnsetUserPreferencesConnectionAfterQuittingType();
    /// <summary>
    /// From here many current-state setters drop the Set prefix, while their clears keep the Unset
    /// prefix. For example, CurrentStateIsp pairs with UnsetCurrentStateIsp in the block below.
    /// </summary>
    void CurrentStateActiveNetworkInterface(BridaliaNetworkInterfaceType activeNetworkType);
    void CurrentStateThreatProtectionLiteEnabled(bool enabled);
    /// <summary>
    /// The parameter feeds the field for being on VPN.
    /// </summary>
    void CurrentStateIsOnVpn(bool isOnVpn);
    /// <summary>
    /// ISP ASN and ISP name are plain strings. Their meta fields are set through
    /// SetContextApplicationBridaliaConfigCurrentStateIspAsnMeta and
    /// SetContextApplicationBridaliaConfigCurrentStateIspMeta in the long-named group.
    /// </summary>
    void CurrentStateIspAsn(string ispAsn);
    void CurrentStateIsp(string isp);
    /// <summary>
    /// Dates travel as int, so callers must convert any date type to an integer that fits in 32
    /// bits. The same holds for CurrentStateTokenRenewDate and
    /// SetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync.
    /// </summary>
    void CurrentStateLastCacheDate(int date);
    /// <summary>
    /// Returns a uint where the neighbouring setters return void, and a caller that discards it
    /// drops what the call reports. The current protocol uses BridaliaVpnConnectionProtocolCurrent,
    /// while UserPreferencesProtocol takes BridaliaVpnConnectionProtocol. The preferred and actual
    /// protocol are therefore different types and need mapping between them. CurrentStateTechnology
    /// has the same shape against UserPreferencesTechnology.
    /// </summary>
    uint CurrentStateProtocol(BridaliaVpnConnectionProtocolCurrent protocol);
    void CurrentStateProtocolMeta(string protocol);
    void CurrentStateServerCity(string serverCity);
    void CurrentStateServerCountry(string serverCountry);
    void CurrentStateServerDomain(string serverDomain);
    /// <summary>
    /// BridaliaServerGroup is shared with SetUserPreferencesServerGroup. This member records
    /// current state and the other records the preference, and each has its own Unset.
    /// </summary>
    void CurrentStateServerGroup(BridaliaServerGroup serverGroup);
    uint CurrentStateTechnology(BridaliaVpnConnectionTechnologyCurrent technology);
    void CurrentStateTechnologyMeta(string technology);
    void CurrentStateTestGroup(string testGroup);
    void CurrentStateLocationCity(string city);
    void CurrentStateLocationCountry(string country);
    void CurrentStateLocationRegion(string region);
    void CurrentStateTokenRenewDate(int date);
    void CurrentStateTokenRenewDateMeta(string value);
    void CurrentStateActiveNetworkInterfaceMeta(string value);
    /// <summary>
    /// Auto-connect is split into an enabled flag, a BridaliaVpnAutoConnectType and a meta string.
    /// The flag's meta goes through
    /// SetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta, which is a
    /// different member from SetUserPreferencesAutoConnectMeta.
    /// </summary>
    void UserPreferencesAutoConnectEnabled(bool autoConnectEnabled);
    void UserPreferencesAutoConnectType(BridaliaVpnAutoConnectType autoConnectType);
    void SetUserPreferencesAutoConnectMeta(string value);
    void UnsetUserPreferencesAutoConnectMeta();
    void UserPreferencesCustomDnsEnabled(bool customDnsEnabled);
    void UserPreferencesCustomDnsMeta(string value);
    /// <summary>
    /// Threat protection lite has this preference field and a separate current-state field,
    /// CurrentStateThreatProtectionLiteEnabled, each with its own Unset.
    /// </summary>
    void UserPreferencesThreatProtectionLiteEnabled(bool threatProtectionLiteEnabled);
    void UserPreferencesBackgroundProcessesEnabled(bool value);
    /// <summary>
    /// Sets the preferred theme. The system theme goes through
    /// SetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue with the same
    /// BridaliaColorTheme type.
    /// </summary>
    void UserPreferencesColorTheme(BridaliaColorTheme colorTheme);
    void UserPreferencesDarkWebMonitorEnabled(bool darkWebMonitorEnabled);
    void UserPreferencesDarkWebMonitorEnabledMeta(string value);
    void UserPreferencesInAppNotificationsEnabled(bool inAppNotificationsEnabled);
    void UserPreferencesKillSwitchEnabled(bool killSwitchEnabled);
    /// <summary>
    /// Takes a string named mode, separate from the bool of UserPreferencesKillSwitchEnabled; each
    /// has its own Unset.
    /// </summary>
    void UserPreferencesKillSwitchEnabledMeta(string mode);
    void UserPreferencesLocalNetworkDiscoveryAllowed(bool localNetworkDiscoveryAllowed);
    void UserPreferencesMfaEnabled(bool mfaEnabled);
    void UserPreferencesProtocol(BridaliaVpnConnectionProtocol protocol);
    void UserPreferencesSplitTunnelingEnabled(bool splitTunnelingEnabled);
    void UserPreferencesTechnology(BridaliaVpnConnectionTechnology technology);
    void UserPreferencesTechnologyProtocol(string technologyProtocol);
    void UserPreferencesThreatProtectionMeta(string threatProtectionMetaValue);
    /// <summary>
    /// Its clear is spelled UnsetUserPreferencesThreatprotectionEnabled, with a lower-case p, which
    /// matters when searching for the pair.
    /// </summary>
    void UserPreferencesThreatProtectionEnabled(bool threatProtectionEnabled);
    void UserPreferencesUiLanguage(BridaliaUiLanguage language);
    void UserPreferencesPrivateNetworkEnabled(bool privateNetworkEnabled);
    void UserPreferencesProtocolMeta(string val);
    /// <summary>
    /// Start of the Unset block. Each member here takes no value and clears one field, and many
    /// mirror a setter declared above.
    /// </summary>
    void UnsetCurrentStateActiveNetworkInterface();
    void UnsetCurrentStateThreatProtectionLiteEnabled();
    void UnsetCurrentStateIsOnVpn();
    void UnsetCurrentStateIspAsn();
    void UnsetCurrentStateIsp();
    void UnsetCurrentStateLastCacheDate();
    void UnsetCurrentStateProtocol();
    void UnsetCurrentStateServerCity();
    void UnsetCurrentStateServerCountry();
    void UnsetCurrentStateServerDomain();
    void UnsetCurrentStateServerGroup();
    void UnsetCurrentStateTechnology();
    void UnsetCurrentStateTechnologyMeta();
    void UnsetCurrentStateTechnologyProtocol();
    void UnsetCurrentStateTestGroup();
    void UnsetCurrentStateTokenRenewDate();
    void UnsetCurrentStateTokenRenewDateMeta();
    void UnsetCurrentStateActiveNetworkInterfaceMeta();
    void UnsetUserPreferencesProtocolMeta();
    void UnsetUserPreferencesAutoConnectEnabled();
    void UnsetUserPreferencesAutoConnectType();
    void UnsetUserPreferencesCustomDnsEnabled();
    void UnsetUserPreferencesCustomDnsMeta();
    void UnsetUserPreferencesThreatProtectionLiteEnabled();
    void UnsetUserPreferencesBackgroundProcessesEnabled();
    void UnsetUserPreferencesColorTheme();
    void UnsetUserPreferencesDarkWebMonitorEnabled();
    void UnsetUserPreferencesDarkWebMonitorEnabledMeta();
    void UnsetUserPreferencesInAppNotificationsEnabled();
    void UnsetUserPreferencesKillSwitchEnabled();
    void UnsetUserPreferencesKillSwitchEnabledMeta();
    void UnsetUserPreferencesLocalNetworkDiscoveryAllowed();
    void UnsetUserPreferencesMfaEnabled();
    void UnsetUserPreferencesProtocol();
    /// <summary>
    /// Remote access uses explicit Set and Unset names for both its meta string and its bool value,
    /// four members in all.
    /// </summary>
    void SetUserPreferencesRemoteAccessEnabledMeta(string metadata);
    void UnsetUserPreferencesRemoteAccessEnabledMeta();
    void SetUserPreferencesRemoteAccessEnabledValue(bool value);
    void UnsetUserPreferencesRemoteAccessEnabledValue();
    void UnsetUserPreferencesSplitTunnelingEnabled();
    void UnsetUserPreferencesTechnology();
    void UnsetUserPreferencesTechnologyProtocol();
    void UnsetUserPreferencesThreatprotectionEnabled();
    void UnsetUserPreferencesUiLanguage();
    void UnsetUserPreferencesPrivateNetworkEnabled();
    void UnsetCurrentStateProtocolMeta();
    /// <summary>
    /// These three act on the history of the CurrentStateActiveScreen value rather than on the
    /// value itself. They clear it, set a capacity as uint and set a squash length as long.
    /// </summary>
    void HistoryClearCurrentStateActiveScreenValue();
    void HistorySetCapacityCurrentStateActiveScreenValue(uint capacity);
    void HistorySetSquashCurrentStateActiveScreenValue(long squashLen);
    /// <summary>
    /// IPv6 follows the value-plus-meta pattern. The setters carry no Set prefix, while their
    /// clears do.
    /// </summary>
    void CurrentStateIpv6EnabledMeta(string value);
    void UnsetCurrentStateIpv6EnabledMeta();
    void CurrentStateIpv6Enabled(bool value);
    void UnsetCurrentStateIpv6Enabled();
    void UserPreferencesSplitTunnelingEnabledMeta(string betaIndicator);
    void UnsetUserPreferencesSplitTunnelingEnabledMeta();
    /// <summary>
    /// These protection flags have no Value in their names. Their clears are the
    /// UnsetContextApplicationBridaliaConfigUserPreferences members ending in EnabledValue for
    /// AdProtection, WebMalwareProtection, TrackersProtection, FileMalwareProtection and DeepScan.
    /// </summary>
    void SetAdProtectionEnabled(bool enabled);
    void SetWebMalwareProtectionEnabled(bool enabled);
    void SetTrackersProtectionEnabled(bool enabled);
    void SetFileMalwareProtectionEnabled(bool enabled);
    void SetDeepScanEnabled(bool enabled);
    /// <summary>
    /// Post-quantum has a bool value and a string meta, each with its own Set and Unset.
    /// </summary>
    void SetUserPreferencesPostQuantumEnabledValue(bool enables);
    void UnsetUserPreferencesPostQuantumEnabledValue();
    void SetUserPreferencesPostQuantumEnabledMeta(string metaDataPlaceholder);
    void UnsetUserPreferencesPostQuantumEnabledMeta();
    /// <summary>
    /// The DNS filtering value is set and cleared here. Its meta goes through
    /// SetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta in the long-named
    /// group.
    /// </summary>
    void SetDnsFilteringEnabledValue(bool enabled);
    void UnsetDnsFilteringEnabledValue();


    /// <summary>
    /// The Fetch members take a context path and return void, so nothing comes back through this
    /// interface. FetchContextEnum also takes an enumName alongside the path.
    /// </summary>
    void FetchContextBoolean(string path);
    void FetchContextEnum(string path, string enumName);
    void FetchContextFloat(string path);
    void FetchContextInteger(string path);
    void FetchContextLong(string path);
    void FetchContextString(string path);
    /// <summary>
    /// Members in this group spell out the full context path in their names. Many are meta partners
    /// of values set earlier; for example, this one pairs with CurrentStateIsOnVpn.
    /// </summary>
    void SetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateIspAsnMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateIspMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(bool enabled);
    void SetContextApplicationBridaliaConfigCurrentStateServerCityMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateServerCountryMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateServerDomainMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateServerGroupMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue(BridaliaColorTheme colorTheme);
    void SetContextApplicationBridaliaConfigCurrentStateTestGroupMeta(string value);
    void SetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta(string value);
    /// <summary>
    /// These two and their clears return uint and spell Threatprotection with a lower-case p. They
    /// are current-state fields, distinct from the user-preference threat protection value and
    /// meta.
    /// </summary>
    uint SetCurrentStateThreatprotectionEnabledMeta(string value);
    uint SetCurrentStateThreatprotectionEnabledValue(bool enabled);
    void SetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta(string value);
    /// <summary>
    /// Cookie consent hiding has a bool value and a string meta, each with its own Unset below.
    /// </summary>
    void SetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue(bool enabled);
    void SetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue(bool enabled);
    void SetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta(string value);
    /// <summary>
    /// Preemptive scanning also pairs a bool value with a string meta, each with its own Unset
    /// below.
    /// </summary>
    void SetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue(bool enabled);
    void SetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta(string value);
    void SetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta(string value);
    /// <summary>
    /// Device fields are plain strings, cleared by UnsetContextDeviceCpuArchitecture and
    /// UnsetContextDeviceDesktopEnvironment.
    /// </summary>
    void SetContextDeviceCpuArchitecture(string cpuArchitecture);
    void SetContextDeviceDesktopEnvironment(string desktopEnvironment);
    /// <summary>
    /// Login state is a bool field here. IAppAnalyticsContextInitializer.OnUserChanged also takes
    /// an isLoggedIn flag, but this interface does not link the two.
    /// </summary>
    void SetContextApplicationBridaliaConfigCurrentStateIsLoggedIn(bool loggedIn);
    void SetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync(int value);
    /// <summary>
    /// The consent level here is a context field; the logger's own consent gate is set through
    /// IBridaLiaLoggingInit.SetConsentLevel.
    /// </summary>
    void SetContextApplicationBridaliaConfigUserPreferencesConsentLevel(BridaliaConsentLevel consentLevel);
    void UnsetContextApplicationBridaliaConfigUserPreferencesConsentLevel();
    void UnsetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync();
    void UnsetContextApplicationBridaliaConfigCurrentStateIsLoggedIn();
    void UnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateIspAsnMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateIspMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled();
    void UnsetContextApplicationBridaliaConfigCurrentStateServerCityMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateServerCountryMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateServerDomainMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateServerGroupMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue();
    void UnsetContextApplicationBridaliaConfigCurrentStateTestGroupMeta();
    void UnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta();
    uint UnsetCurrentStateThreatprotectionEnabledMeta();
    uint UnsetCurrentStateThreatprotectionEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValue();
    void UnsetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta();
    void UnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValue();
    void UnsetContextApplicationBridaliaName();
    void UnsetContextApplicationBridaliaVersion();
    void UnsetContextDeviceCpuArchitecture();
    void UnsetContextDeviceDesktopEnvironment();
    /// <summary>
    /// The display protocol is a free string, separate from the enum-typed CurrentStateProtocol and
    /// its meta.
    /// </summary>
    void SetContextApplicationBridaliaConfigCurrentStateDisplayProtocol(string value);
    /// <summary>
    /// Connection preference, server city, server country and server group are preferences, each
    /// with a Set and an Unset. The group reuses BridaliaServerGroup from the current-state field.
    /// </summary>
    void SetUserPreferencesConnectionPreference(BridaliaConnectionPreference preference);
    void UnsetUserPreferencesConnectionPreference();
    void SetUserPreferencesServerCity(string city);
    void UnsetUserPreferencesServerCity();
    void SetUserPreferencesServerCountry(string country);
    void UnsetUserPreferencesServerCountry();
    void SetUserPreferencesServerGroup(BridaliaServerGroup serverGroup);
    void UnsetUserPreferencesServerGroup();
    /// <summary>
    /// The recommendation UUID is passed as a string, so nothing in the type enforces UUID format.
    /// </summary>
    void SetCurrentStateRecommendationUuid(string uuid);
    void UnsetCurrentStateRecommendationUuid();

    /// <summary>
    /// From here every member returns uint, including the Unset calls, unlike the mostly void
    /// members above.
    /// </summary>
    uint SetDarkWebMonitorProEnabledMeta(string value);
    uint UnsetDarkWebMonitorProEnabledMeta();
    uint SetDarkWebMonitorProEnabledValue(bool enabled);
    uint UnsetDarkWebMonitorProEnabledValue();
    /// <summary>
    /// Dedicated server enabled and dedicated server active are separate bool fields, set and
    /// cleared independently.
    /// </summary>
    uint UnsetDedicatedServerEnabled();
    uint UnsetDedicatedServerIsActive();
    uint SetDedicatedServerIsActive(bool isActive);
    uint SetDedicatedServerEnabled(bool enabled);
    /// <summary>
    /// Launch on startup pairs a bool value with a string meta, each with explicit Set and Unset.
    /// </summary>
    uint SetUserPreferencesLaunchOnStartupEnabledMeta(string value);
    uint UnsetUserPreferencesLaunchOnStartupEnabledMeta();
    uint SetUserPreferencesLaunchOnStartupEnabledValue(bool enabled);
    uint UnsetUserPreferencesLaunchOnStartupEnabledValue();

    /// <summary>
    /// Family state is split into an active flag, a BridaliaFamilyRole, a member count and a
    /// monitoring flag. The count is an int, so the type allows negative values.
    /// </summary>
    uint SetFamilyIsActive(bool isActive);
    uint UnsetFamilyIsActive();
    uint SetFamilyRole(BridaliaFamilyRole role);
    uint UnsetFamilyRole();
    uint SetFamilyMembersCount(int count);
    uint UnsetFamilyMembersCount();
    uint SetFamilyMonitoringEnabled(bool enabled);
    uint UnsetFamilyMonitoringEnabled();
}
