/*
 * Pushes the app's own state into the Bridalia bindings, one field per call. That state covers its
 * name and version, the user's settings, the live connection, the device, and the user's
 * subscription. Callers set or clear each field whenever it changes, and nothing is cached,
 * batched or compared here. String parameters declared nullable become an empty string through ??,
 * while those declared as plain string are passed through as they are. Methods typed uint return
 * the binding's result unchanged, and the void ones return nothing. Besides setters and unsetters,
 * there are history controls for the active screen Value and typed fetches by path.
 */
using moose.bridalia;
using BrareVan.FendaTo.BridaLia.Interfaces;

#nullable enable

namespace BrareVan.FendaTo.BridaLia
{
/// <summary>
/// Thin wrapper over the generated Bridalia bindings. Every member forwards exactly one call, and
/// no state is held here. Each context field therefore lives only in the library, and the order of
/// calls is the only thing that decides its value. Most fields come as a Value and a Meta pair with
/// separate setters and unsetters. Setting or clearing one half never touches the other half.
/// </summary>
public class BridaLiaContext : IBridaLiaContext
{
    /// <summary>
    /// A null name is sent as an empty string, so the field is still set rather than left out. Call
    /// UnsetContextApplicationBridaliaName to remove it.
    /// </summary>
    public void SetAppName(string? appName)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaName(appName ?? string.Empty);
    }

    /// <summary>
    /// A null version is sent as an empty string, not cleared.
    /// UnsetContextApplicationBridaliaVersion is the way to remove the field.
    /// </summary>
    public void SetAppVersion(string? appVersion)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaVersion(appVersion ?? string.Empty);
    }

    /// <summary>
    /// Writes only the Meta half of the active screen field; SetCurrentStateActiveScreen writes the
    /// Value. A null here is sent as an empty string, so to drop the Meta call
    /// UnsetCurrentStateActiveScreenMeta instead of passing null.
    /// </summary>
    public void SetCurrentStateActiveScreenMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveScreenMeta(value ?? string.Empty);
    }

    /// <summary>
    /// Clears the active screen Meta only. Clearing the Value, and the history controls on that
    /// Value, are separate calls further down.
    /// </summary>
    public void UnsetCurrentStateActiveScreenMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveScreenMeta();
    }

    /// <summary>
    /// Sets the active screen Value, with null sent as an empty string.
    /// HistoryClearCurrentStateActiveScreenValue, HistorySetCapacityCurrentStateActiveScreenValue
    /// and HistorySetSquashCurrentStateActiveScreenValue act on this same Value field.
    /// </summary>
    public void SetCurrentStateActiveScreen(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveScreenValue(value ?? string.Empty);
    }

    /// <summary>
    /// Removes the active screen Value. It is a separate call from
    /// HistoryClearCurrentStateActiveScreenValue, which targets the history binding rather than the
    /// Value itself.
    /// </summary>
    public void UnsetCurrentStateActiveScreen()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveScreenValue();
    }

    /// <summary>
    /// Meta half of the after-quitting connection type under user preferences. A null becomes an
    /// empty string and is still written, so use the matching unsetter to drop it.
    /// </summary>
    public void SetUserPreferencesConnectionAfterQuittingTypeMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeMeta(value ?? string.Empty);
    }

    public void UnsetUserPreferencesConnectionAfterQuittingTypeMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeMeta();
    }

    /// <summary>
    /// The enum goes straight to the binding, and no check of its range happens in this layer.
    /// </summary>
    public void SetUserPreferencesConnectionAfterQuittingType(BridaliaVpnConnectionAfterQuittingType type)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeValue(type);
    }

    /// <summary>
    /// Clears the after-quitting type Value set just above. The Meta half has its own unsetter.
    /// </summary>
    public void UnsetUserPreferencesConnectionAfterQuittingType()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeValue();
    }

    /// <summary>
    /// Although the name has no Set prefix, this sets the active network interface Value.
    /// UnsetCurrentStateActiveNetworkInterface clears it, and
    /// CurrentStateActiveNetworkInterfaceMeta writes the Meta half.
    /// </summary>
    public void CurrentStateActiveNetworkInterface(BridaliaNetworkInterfaceType activeNetworkType)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceValue(
            activeNetworkType);
    }

    /// <summary>
    /// Sets the current-state Threat Protection Lite flag. This is a different field from
    /// UserPreferencesThreatProtectionLiteEnabled, and each has its own unsetter.
    /// </summary>
    public void CurrentStateThreatProtectionLiteEnabled(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledValue(enabled);
    }

    /// <summary>
    /// Whatever is passed is stored as the is-on-VPN flag.
    /// UnsetCurrentStateIsOnVpn removes the flag, and the Meta half is handled by the
    /// SetContext…IsOnVpnMeta pair.
    /// </summary>
    public void CurrentStateIsOnVpn(bool isOnVpn)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIsOnVpnValue(isOnVpn);
    }

    /// <summary>
    /// The ISP ASN is written as a string, not a number. A null becomes an empty string, and
    /// UnsetCurrentStateIspAsn is the call that removes the field.
    /// </summary>
    public void CurrentStateIspAsn(string? ispAsn)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIspAsnValue(ispAsn ??
            string.Empty);
    }

    /// <summary>
    /// ISP name Value. Its Meta half is SetContextApplicationBridaliaConfigCurrentStateIspMeta,
    /// which takes a plain string and does no null replacement, unlike this method.
    /// </summary>
    public void CurrentStateIsp(string? isp)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIspValue(isp ?? string.Empty);
    }

    /// <summary>
    /// The int is forwarded unchanged and no conversion to or from a date type happens in this
    /// layer. Callers must already hold the value in the form the binding takes.
    /// </summary>
    public void CurrentStateLastCacheDate(int date)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateLastCacheDateValue(date);
    }

    /// <summary>
    /// Returns the binding's uint for the current protocol Value unchanged. CurrentStateTechnology
    /// below does the same, while most other current-state setters return nothing.
    /// </summary>
    public uint CurrentStateProtocol(BridaliaVpnConnectionProtocolCurrent protocol)
    {
        return
            Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateProtocolValue(
                protocol);
    }

    /// <summary>
    /// Writes the Meta half of the current protocol field, separate from the Value that
    /// CurrentStateProtocol sets. UnsetCurrentStateProtocolMeta clears it.
    /// </summary>
    public void CurrentStateProtocolMeta(string? protocol)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateProtocolMeta(protocol ?? string.Empty);
    }

    /// <summary>
    /// Server city, country and domain each map to their own current-state Value, with null
    /// replaced by an empty string. Their Meta halves are set by the SetContext…Meta methods, which
    /// take plain strings.
    /// </summary>
    public void CurrentStateServerCity(string? serverCity)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCityValue(serverCity ?? string.Empty);
    }

    /// <summary>
    /// Current-state server country Value. It is separate from SetUserPreferencesServerCountry,
    /// which writes the user's chosen country without null replacement.
    /// </summary>
    public void CurrentStateServerCountry(string? serverCountry)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCountryValue(serverCountry ?? string.Empty);
    }

    /// <summary>
    /// Current-state server domain Value. UnsetCurrentStateServerDomain clears it, and the Meta
    /// half is SetContextApplicationBridaliaConfigCurrentStateServerDomainMeta.
    /// </summary>
    public void CurrentStateServerDomain(string? serverDomain)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerDomainValue(serverDomain ?? string.Empty);
    }

    /// <summary>
    /// Current-state server group. The user's chosen group is a separate field written by
    /// SetUserPreferencesServerGroup, although both use BridaliaServerGroup.
    /// </summary>
    public void CurrentStateServerGroup(BridaliaServerGroup serverGroup)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerGroupValue(serverGroup);
    }

    /// <summary>
    /// Like CurrentStateProtocol, this returns the binding's uint unchanged for the current
    /// technology Value.
    /// </summary>
    public uint CurrentStateTechnology(BridaliaVpnConnectionTechnologyCurrent technology)
    {
        return
            Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateTechnologyValue(technology);
    }

    /// <summary>
    /// Writes the current technology Meta. UnsetCurrentStateTechnologyMeta and
    /// UnsetCurrentStateTechnologyProtocol both clear this same field.
    /// </summary>
    public void CurrentStateTechnologyMeta(string? technology)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateTechnologyMeta(technology ?? string.Empty);
    }

    /// <summary>
    /// Routed through Internal.BridaliaTracker instead of the Bridalia class.
    /// UnsetCurrentStateTestGroup takes the same route, while the test group Meta pair calls
    /// Bridalia.
    /// </summary>
    public void CurrentStateTestGroup(string? testGroup)
    {
        Internal.BridaliaTracker.BridaliaSetContextApplicationBridaliaConfigCurrentStateTestGroupValue(testGroup ?? string.Empty);
    }

    /// <summary>
    /// Despite the CurrentState prefix, the three location methods write the device location fields
    /// and not the application config. A null becomes an empty string.
    /// </summary>
    public void CurrentStateLocationCity(string? city)
    {
        Bridalia.BridaliaSetContextDeviceLocationCity(city ?? string.Empty);
    }

    /// <summary>
    /// Writes the device location country, in the same way as the city and region calls beside it.
    /// </summary>
    public void CurrentStateLocationCountry(string? country)
    {
        Bridalia.BridaliaSetContextDeviceLocationCountry(country ?? string.Empty);
    }

    /// <summary>
    /// Writes the device location region, with null sent as an empty string.
    /// </summary>
    public void CurrentStateLocationRegion(string? region)
    {
        Bridalia.BridaliaSetContextDeviceLocationRegion(region ?? string.Empty);
    }

    /// <summary>
    /// The setter goes through Internal.BridaliaTracker, while UnsetCurrentStateTokenRenewDate and
    /// the token renew Meta pair call Bridalia directly. The int is forwarded unchanged.
    /// </summary>
    public void CurrentStateTokenRenewDate(int date)
    {
        Internal.BridaliaTracker.BridaliaSetContextApplicationBridaliaConfigCurrentStateTokenRenewDateValue(date);
    }

    /// <summary>
    /// Meta half of the token renew date, with null sent as an empty string. It is cleared by
    /// UnsetCurrentStateTokenRenewDateMeta.
    /// </summary>
    public void CurrentStateTokenRenewDateMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateTokenRenewDateMeta(
            value ?? string.Empty);
    }

    /// <summary>
    /// Meta half of the active network interface. It is cleared by
    /// UnsetCurrentStateActiveNetworkInterfaceMeta, which is a separate call from
    /// UnsetCurrentStateActiveNetworkInterface.
    /// </summary>
    public void CurrentStateActiveNetworkInterfaceMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceMeta(
            value ?? string.Empty);
    }

    /// <summary>
    /// Auto-connect has two Values: this enabled flag, and the type set by
    /// UserPreferencesAutoConnectType. Each has its own unsetter, and the enabled flag's Meta uses
    /// the SetContext…AutoConnectEnabledMeta name.
    /// </summary>
    public void UserPreferencesAutoConnectEnabled(bool autoConnectEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledValue(
            autoConnectEnabled);
    }

    /// <summary>
    /// Auto-connect type Value, forwarded as the enum. Its Meta is written by
    /// SetUserPreferencesAutoConnectMeta.
    /// </summary>
    public void UserPreferencesAutoConnectType(BridaliaVpnAutoConnectType autoConnectType)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeValue(
            autoConnectType);
    }

    /// <summary>
    /// Writes the AutoConnect type Meta, not the AutoConnectEnabled Meta. The enabled Meta is set
    /// through SetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta.
    /// </summary>
    public void SetUserPreferencesAutoConnectMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeMeta(
            value ?? string.Empty);
    }

    /// <summary>
    /// Clears the AutoConnect type Meta, which is the field SetUserPreferencesAutoConnectMeta
    /// writes.
    /// </summary>
    public void UnsetUserPreferencesAutoConnectMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeMeta();
    }

    /// <summary>
    /// Custom DNS flag Value. Its Meta is set by UserPreferencesCustomDnsMeta.
    /// </summary>
    public void UserPreferencesCustomDnsEnabled(bool customDnsEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledValue(
            customDnsEnabled);
    }

    /// <summary>
    /// Although the name has no Enabled in it, this writes the CustomDnsEnabled Meta, and
    /// UnsetUserPreferencesCustomDnsMeta clears the same field.
    /// </summary>
    public void UserPreferencesCustomDnsMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledMeta(
            value ?? string.Empty);
    }

    /// <summary>
    /// User preference for Threat Protection Lite. It is kept apart from
    /// CurrentStateThreatProtectionLiteEnabled and from the Threatprotection fields that have a
    /// lower-case p.
    /// </summary>
    public void UserPreferencesThreatProtectionLiteEnabled(bool threatProtectionLiteEnabled)
    {
        Bridalia
            .BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledValue(
                threatProtectionLiteEnabled);
    }

    /// <summary>
    /// Background processes flag Value. Its Meta pair uses the SetContext… and UnsetContext… names
    /// further down.
    /// </summary>
    public void UserPreferencesBackgroundProcessesEnabled(bool value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledValue(value);
    }

    /// <summary>
    /// Writes the AppColorTheme Value. The current-state system color theme is a separate field,
    /// set by SetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue with the same
    /// enum type.
    /// </summary>
    public void UserPreferencesColorTheme(BridaliaColorTheme colorTheme)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAppColorThemeValue(colorTheme);
    }

    /// <summary>
    /// Dark Web Monitor flag Value under user preferences. It is distinct from the Pro variant,
    /// whose set and unset methods return uint.
    /// </summary>
    public void UserPreferencesDarkWebMonitorEnabled(bool darkWebMonitorEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledValue(
            darkWebMonitorEnabled);
    }

    /// <summary>
    /// Meta half of the Dark Web Monitor flag, with null sent as an empty string.
    /// UnsetUserPreferencesDarkWebMonitorEnabledMeta clears it.
    /// </summary>
    public void UserPreferencesDarkWebMonitorEnabledMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledMeta(value ?? string.Empty);
    }

    /// <summary>
    /// In-app notifications flag Value. Its Meta is set by
    /// SetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta.
    /// </summary>
    public void UserPreferencesInAppNotificationsEnabled(bool inAppNotificationsEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledValue(
            inAppNotificationsEnabled);
    }

    /// <summary>
    /// Kill Switch flag Value. It is paired with UserPreferencesKillSwitchEnabledMeta for the Meta
    /// half.
    /// </summary>
    public void UserPreferencesKillSwitchEnabled(bool killSwitchEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledValue(
            killSwitchEnabled);
    }

    /// <summary>
    /// The parameter, named mode, is stored as the Kill Switch Meta, and a null is sent as an empty
    /// string.
    /// </summary>
    public void UserPreferencesKillSwitchEnabledMeta(string? mode)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledMeta(
            mode ?? string.Empty);
    }

    /// <summary>
    /// Local network discovery Value. Its Meta pair goes through the SetContext… and UnsetContext…
    /// methods below.
    /// </summary>
    public void UserPreferencesLocalNetworkDiscoveryAllowed(bool localNetworkDiscoveryAllowed)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedValue(
            localNetworkDiscoveryAllowed);
    }

    /// <summary>
    /// MFA flag Value. Its Meta goes through
    /// SetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta.
    /// </summary>
    public void UserPreferencesMfaEnabled(bool mfaEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesMfaEnabledValue(mfaEnabled);
    }

    /// <summary>
    /// The user's chosen protocol, separate from the current protocol that CurrentStateProtocol
    /// writes. The enum types differ too: BridaliaVpnConnectionProtocol here and
    /// BridaliaVpnConnectionProtocolCurrent there.
    /// </summary>
    public void UserPreferencesProtocol(BridaliaVpnConnectionProtocol protocol)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolValue(
            protocol);
    }

    /// <summary>
    /// Split tunneling flag Value. UnsetUserPreferencesSplitTunnelingEnabled clears it.
    /// </summary>
    public void UserPreferencesSplitTunnelingEnabled(bool splitTunnelingEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledValue(
            splitTunnelingEnabled);
    }

    /// <summary>
    /// The parameter, named betaIndicator, is written as the split tunneling Meta, with null sent
    /// as an empty string.
    /// </summary>
    public void UserPreferencesSplitTunnelingEnabledMeta(string? betaIndicator)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledMeta(
            betaIndicator ?? string.Empty);
    }

    /// <summary>
    /// Follows the same split as protocol: BridaliaVpnConnectionTechnology for the preference, and
    /// BridaliaVpnConnectionTechnologyCurrent for CurrentStateTechnology.
    /// </summary>
    public void UserPreferencesTechnology(BridaliaVpnConnectionTechnology technology)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyValue(
            technology);
    }

    /// <summary>
    /// Despite its name, this writes the user-preference Technology Meta, which is the field
    /// UnsetUserPreferencesTechnologyProtocol clears.
    /// </summary>
    public void UserPreferencesTechnologyProtocol(string? technologyProtocol)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesTechnologyMeta(
            technologyProtocol ?? string.Empty);
    }

    /// <summary>
    /// Writes the user-preference Threatprotection enabled Meta, with a lower-case p. The Lite
    /// variant is a separate field.
    /// </summary>
    public void UserPreferencesThreatProtectionMeta(string? threatProtectionMetaValue)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMeta(
            threatProtectionMetaValue ?? string.Empty);
    }

    /// <summary>
    /// User-preference Threatprotection Value. UnsetUserPreferencesThreatprotectionEnabled clears
    /// it.
    /// </summary>
    public void UserPreferencesThreatProtectionEnabled(bool threatProtectionEnabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledValue(
            threatProtectionEnabled);
    }

    /// <summary>
    /// UI language enum, forwarded without checks. Its Meta is set by
    /// SetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta.
    /// </summary>
    public void UserPreferencesUiLanguage(BridaliaUiLanguage language)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageValue(language);
    }

    /// <summary>
    /// Writes the Meshnet enabled Value under user preferences, through Internal.BridaliaTracker.
    /// UnsetUserPreferencesPrivateNetworkEnabled clears the same Meshnet field by calling Bridalia.
    /// </summary>
    public void UserPreferencesPrivateNetworkEnabled(bool privateNetworkEnabled)
    {
        Internal.BridaliaTracker.BridaliaSetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledValue(
            privateNetworkEnabled);
    }

    /// <summary>
    /// User-preference protocol Meta, with null sent as an empty string. It is cleared by
    /// UnsetUserPreferencesProtocolMeta.
    /// </summary>
    public void UserPreferencesProtocolMeta(string? val)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesProtocolMeta(val ?? string.Empty);
    }

    public void UnsetCurrentStateActiveNetworkInterfaceMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceMeta();
    }

    public void UnsetUserPreferencesProtocolMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesProtocolMeta();
    }

    /// <summary>
    /// Clears the active network interface Value that CurrentStateActiveNetworkInterface sets.
    /// </summary>
    public void UnsetCurrentStateActiveNetworkInterface()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceValue();
    }

    /// <summary>
    /// Clears the current-state Threat Protection Lite Value. The user-preference flag of the same
    /// name has its own unsetter.
    /// </summary>
    public void UnsetCurrentStateThreatProtectionLiteEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledValue();
    }

    public void UnsetCurrentStateIsOnVpn()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnValue();
    }

    public void UnsetCurrentStateIspAsn()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspAsnValue();
    }

    public void UnsetCurrentStateIsp()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspValue();
    }

    public void UnsetCurrentStateLastCacheDate()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateValue();
    }

    /// <summary>
    /// Clears the current protocol Value. The Meta half is cleared by the next method.
    /// </summary>
    public void UnsetCurrentStateProtocol()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateProtocolValue();
    }

    public void UnsetCurrentStateProtocolMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateProtocolMeta();
    }

    /// <summary>
    /// The three history calls act on the active screen Value only, and none of them writes a
    /// screen name.
    /// </summary>
    public void HistoryClearCurrentStateActiveScreenValue()
    {
        Bridalia.BridaliaHistoryClearContextApplicationBridaliaConfigCurrentStateActiveScreenValue();
    }

    /// <summary>
    /// Sets the history capacity for the active screen value, not the value itself. The uint is
    /// forwarded unchanged.
    /// </summary>
    public void HistorySetCapacityCurrentStateActiveScreenValue(uint capacity)
    {
        Bridalia.BridaliaHistorySetCapacityContextApplicationBridaliaConfigCurrentStateActiveScreenValue(capacity);
    }

    /// <summary>
    /// The squash length is a long passed through unchanged, while the capacity above is a uint. No
    /// range check happens in this layer.
    /// </summary>
    public void HistorySetSquashCurrentStateActiveScreenValue(long squashLen)
    {
        Bridalia.BridaliaHistorySetSquashLenContextApplicationBridaliaConfigCurrentStateActiveScreenValue(squashLen);
    }

    /// <summary>
    /// IPv6 has all four calls: Meta set and unset, and Value set and unset. A null Meta is sent as
    /// an empty string.
    /// </summary>
    public void CurrentStateIpv6EnabledMeta(string? value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIpv6EnabledMeta(value ?? string.Empty);
    }

    public void UnsetCurrentStateIpv6EnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIpv6EnabledMeta();
    }

    /// <summary>
    /// Current-state IPv6 flag Value. UnsetCurrentStateIpv6Enabled clears it.
    /// </summary>
    public void CurrentStateIpv6Enabled(bool value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIpv6EnabledValue(value);
    }

    public void UnsetCurrentStateIpv6Enabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIpv6EnabledValue();
    }

    public void UnsetCurrentStateServerCity()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCityValue();
    }

    public void UnsetCurrentStateServerCountry()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCountryValue();
    }

    public void UnsetCurrentStateServerDomain()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerDomainValue();
    }

    /// <summary>
    /// Clears the current-state server group. The user-preference group is cleared by
    /// UnsetUserPreferencesServerGroup.
    /// </summary>
    public void UnsetCurrentStateServerGroup()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerGroupValue();
    }

    public void UnsetCurrentStateTechnology()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTechnologyValue();
    }

    /// <summary>
    /// Calls the same binding as UnsetCurrentStateTechnologyMeta below, so the two methods have the
    /// same effect.
    /// </summary>
    public void UnsetCurrentStateTechnologyProtocol()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTechnologyMeta();
    }

    public void UnsetCurrentStateTechnologyMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTechnologyMeta();
    }

    /// <summary>
    /// Like the test group setter, this goes through Internal.BridaliaTracker.
    /// </summary>
    public void UnsetCurrentStateTestGroup()
    {
        Internal.BridaliaTracker.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupValue();
    }

    /// <summary>
    /// Clears the token renew Value by calling Bridalia, although the setter goes through
    /// Internal.BridaliaTracker.
    /// </summary>
    public void UnsetCurrentStateTokenRenewDate()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTokenRenewDateValue();
    }

    public void UnsetCurrentStateTokenRenewDateMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTokenRenewDateMeta();
    }

    public void UnsetUserPreferencesAutoConnectEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledValue();
    }

    /// <summary>
    /// Clears the auto-connect type Value. The enabled flag is cleared by
    /// UnsetUserPreferencesAutoConnectEnabled just above.
    /// </summary>
    public void UnsetUserPreferencesAutoConnectType()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeValue();
    }

    public void UnsetUserPreferencesCustomDnsEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledValue();
    }

    public void UnsetUserPreferencesCustomDnsMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledMeta();
    }

    public void UnsetUserPreferencesThreatProtectionLiteEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledValue();
    }

    public void UnsetUserPreferencesBackgroundProcessesEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledValue();
    }

    /// <summary>
    /// Clears the AppColorTheme Value written by UserPreferencesColorTheme.
    /// </summary>
    public void UnsetUserPreferencesColorTheme()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeValue();
    }

    public void UnsetUserPreferencesDarkWebMonitorEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledValue();
    }

    public void UnsetUserPreferencesDarkWebMonitorEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledMeta();
    }

    public void UnsetUserPreferencesInAppNotificationsEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledValue();
    }

    public void UnsetUserPreferencesKillSwitchEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledValue();
    }

    public void UnsetUserPreferencesKillSwitchEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledMeta();
    }

    public void UnsetUserPreferencesLocalNetworkDiscoveryAllowed()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedValue();
    }

    public void UnsetUserPreferencesMfaEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMfaEnabledValue();
    }

    public void UnsetUserPreferencesProtocol()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesProtocolValue();
    }

    /// <summary>
    /// RemoteAccess has all four calls. This Meta setter is the only one of the four that replaces
    /// a null, sending an empty string.
    /// </summary>
    public void SetUserPreferencesRemoteAccessEnabledMeta(string? metadata)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledMeta(metadata ?? string.Empty);
    }

    public void UnsetUserPreferencesRemoteAccessEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledMeta();
    }

    public void SetUserPreferencesRemoteAccessEnabledValue(bool value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledValue(value);
    }

    public void UnsetUserPreferencesRemoteAccessEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesRemoteAccessEnabledValue();
    }

    public void UnsetUserPreferencesSplitTunnelingEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledValue();
    }

    public void UnsetUserPreferencesSplitTunnelingEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesSplitTunnelingEnabledMeta();
    }

    public void UnsetUserPreferencesTechnology()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTechnologyValue();
    }

    /// <summary>
    /// Clears the user-preference Technology Meta, which is the field
    /// UserPreferencesTechnologyProtocol writes.
    /// </summary>
    public void UnsetUserPreferencesTechnologyProtocol()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTechnologyMeta();
    }

    /// <summary>
    /// Clears the Threatprotection Value, with a lower-case p, that
    /// UserPreferencesThreatProtectionEnabled writes.
    /// </summary>
    public void UnsetUserPreferencesThreatprotectionEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledValue();
    }

    public void UnsetUserPreferencesUiLanguage()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesUiLanguageValue();
    }

    /// <summary>
    /// Clears the Meshnet Value that UserPreferencesPrivateNetworkEnabled sets, calling Bridalia
    /// rather than Internal.BridaliaTracker.
    /// </summary>
    public void UnsetUserPreferencesPrivateNetworkEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledValue();
    }

    /// <summary>
    /// The five protection setters starting here write user-preference Values. Their unsetters and
    /// Meta halves appear among the SetContext… and UnsetContext… methods further down.
    /// </summary>
    public void SetAdProtectionEnabled(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue(enabled);
    }

    public void SetWebMalwareProtectionEnabled(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValue(enabled);
    }

    public void SetTrackersProtectionEnabled(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValue(enabled);
    }

    public void SetFileMalwareProtectionEnabled(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue(enabled);
    }

    public void SetDeepScanEnabled(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue(enabled);
    }

    /// <summary>
    /// Post-quantum has all four calls, and each returns nothing.
    /// </summary>
    public void SetUserPreferencesPostQuantumEnabledValue(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledValue(enabled);
    }

    public void UnsetUserPreferencesPostQuantumEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledValue();
    }

    /// <summary>
    /// The parameter is a plain string and goes across with no null replacement, unlike the Meta
    /// setters above that take string?.
    /// </summary>
    public void SetUserPreferencesPostQuantumEnabledMeta(string metaDataPlaceholder)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledMeta(metaDataPlaceholder);
    }

    public void UnsetUserPreferencesPostQuantumEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPostQuantumEnabledMeta();
    }

    /// <summary>
    /// DNS filtering Value. Its Meta pair is SetContext…DnsFilteringEnabledMeta and
    /// UnsetContext…DnsFilteringEnabledMeta.
    /// </summary>
    public void SetDnsFilteringEnabledValue(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledValue(enabled);
    }

    public void UnsetDnsFilteringEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledValue();
    }

    /// <summary>
    /// Each fetch forwards the path unchanged and returns nothing to its caller. The type in the
    /// method name chooses which binding is called.
    /// </summary>
    public void FetchContextBoolean(string path)
    {
        Bridalia.MooseBridaliaFetchContextBoolean(path);
    }

    /// <summary>
    /// The enum fetch needs the enum's name as well as the path, and both are forwarded unchanged.
    /// </summary>
    public void FetchContextEnum(string path, string enumName)
    {
        Bridalia.MooseBridaliaFetchContextEnum(path, enumName);
    }

    public void FetchContextFloat(string path)
    {
        Bridalia.MooseBridaliaFetchContextFloat(path);
    }

    public void FetchContextInteger(string path)
    {
        Bridalia.MooseBridaliaFetchContextInteger(path);
    }

    public void FetchContextLong(string path)
    {
        Bridalia.MooseBridaliaFetchContextLong(path);
    }

    public void FetchContextString(string path)
    {
        Bridalia.MooseBridaliaFetchContextString(path);
    }

    /// <summary>
    /// From here on, the Meta setters take a plain string and pass it without null replacement.
    /// Each pairs with an UnsetContext… method further down.
    /// </summary>
    public void SetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta(value);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateIspAsnMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIspAsnMeta(value);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateIspMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIspMeta(value);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta(value);
    }

    /// <summary>
    /// Current-state Meshnet flag, set through Internal.BridaliaTracker. Its unsetter calls
    /// Bridalia, and the field is distinct from the user-preference Meshnet Value.
    /// </summary>
    public void SetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(bool enabled)
    {
        Internal.BridaliaTracker.BridaliaSetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(enabled);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateServerCityMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCityMeta(value);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateServerCountryMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCountryMeta(value);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateServerDomainMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerDomainMeta(value);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateServerGroupMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateServerGroupMeta(value);
    }

    /// <summary>
    /// Meta half of the current-state system color theme. It is cleared by
    /// UnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta.
    /// </summary>
    public void SetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta(value);
    }

    /// <summary>
    /// Current-state system color theme Value. It is separate from the user's AppColorTheme,
    /// although both use BridaliaColorTheme.
    /// </summary>
    public void SetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue(BridaliaColorTheme colorTheme)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue(colorTheme);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateTestGroupMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateTestGroupMeta(value);
    }

    public void SetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta(value);
    }

    /// <summary>
    /// Returns the binding's uint, and a null becomes an empty string. This is the current-state
    /// Threatprotection Meta, not the user-preference one.
    /// </summary>
    public uint SetCurrentStateThreatprotectionEnabledMeta(string? value)
    {
        return
            Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledMeta(
                    value ?? string.Empty);
    }

    /// <summary>
    /// Current-state Threatprotection Value, returning the binding's uint unchanged.
    /// UnsetCurrentStateThreatprotectionEnabledValue clears it.
    /// </summary>
    public uint SetCurrentStateThreatprotectionEnabledValue(bool enabled)
    {
        return
            Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledValue(enabled);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta(value);
    }

    /// <summary>
    /// Cookie consent hiding has its Meta and Value setters here, and both unsetters further down.
    /// </summary>
    public void SetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue(enabled);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta(value);
    }

    /// <summary>
    /// Hijacked session alert Value. It is cleared by
    /// UnsetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue.
    /// </summary>
    public void SetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue(enabled);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta(value);
    }

    /// <summary>
    /// Preemptive scanning Value. It pairs with the Meta setter above and with two unsetters below.
    /// </summary>
    public void SetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue(bool enabled)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue(enabled);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta(value);
    }

    public void SetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta(value);
    }

    /// <summary>
    /// Device fields sit outside the application config, and the string goes through unchanged with
    /// no null replacement.
    /// </summary>
    public void SetContextDeviceCpuArchitecture(string cpuArchitecture)
    {
        Bridalia.BridaliaSetContextDeviceCpuArchitecture(cpuArchitecture);
    }

    public void SetContextDeviceDesktopEnvironment(string deskopEnvironment)
    {
        Bridalia.BridaliaSetContextDeviceDesktopEnvironment(deskopEnvironment);
    }

    /// <summary>
    /// Logged-in flag under current state.
    /// UnsetContextApplicationBridaliaConfigCurrentStateIsLoggedIn clears it.
    /// </summary>
    public void SetContextApplicationBridaliaConfigCurrentStateIsLoggedIn(bool loggedIn)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateIsLoggedIn(loggedIn);
    }

    /// <summary>
    /// The sync time is passed as an int unchanged, in the same way as the cache date and token
    /// renew date.
    /// </summary>
    public void SetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync(int value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync(value);
    }

    /// <summary>
    /// Consent level enum, forwarded unchanged.
    /// UnsetContextApplicationBridaliaConfigUserPreferencesConsentLevel removes it.
    /// </summary>
    public void SetContextApplicationBridaliaConfigUserPreferencesConsentLevel(BridaliaConsentLevel consentlevel)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesConsentLevel(consentlevel);
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesConsentLevel()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConsentLevel();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateIsLoggedIn()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsLoggedIn();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateIspAsnMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspAsnMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateIspMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateIspMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta();
    }

    /// <summary>
    /// Clears the current-state Meshnet flag by calling Bridalia, while its setter goes through
    /// Internal.BridaliaTracker.
    /// </summary>
    public void UnsetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateServerCityMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCityMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateServerCountryMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerCountryMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateServerDomainMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerDomainMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateServerGroupMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateServerGroupMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateTestGroupMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateTestGroupMeta();
    }

    public void UnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta();
    }

    /// <summary>
    /// Both current-state Threatprotection unsetters return the binding's uint unchanged.
    /// </summary>
    public uint UnsetCurrentStateThreatprotectionEnabledMeta()
    {
        return Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledMeta();
    }

    public uint UnsetCurrentStateThreatprotectionEnabledValue()
    {
        return Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesPreemptiveScanningEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatProtectionLiteEnabledMeta();
    }

    /// <summary>
    /// Clears the user-preference Threatprotection Meta that UserPreferencesThreatProtectionMeta
    /// writes.
    /// </summary>
    public void UnsetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesThreatprotectionEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesTrackersProtectionEnabledValue();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesUiLanguageMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledMeta();
    }

    public void UnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValue()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesWebMalwareProtectionEnabledValue();
    }

    public void UnsetContextApplicationBridaliaName()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaName();
    }

    public void UnsetContextApplicationBridaliaVersion()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaVersion();
    }

    /// <summary>
    /// Clears the CPU architecture field that SetContextDeviceCpuArchitecture sets. The desktop
    /// environment unsetter below works the same way.
    /// </summary>
    public void UnsetContextDeviceCpuArchitecture()
    {
        Bridalia.BridaliaUnsetContextDeviceCpuArchitecture();
    }

    public void UnsetContextDeviceDesktopEnvironment()
    {
        Bridalia.BridaliaUnsetContextDeviceDesktopEnvironment();
    }

    /// <summary>
    /// The display protocol is a plain string forwarded without null replacement. It is separate
    /// from the enum-typed current protocol Value.
    /// </summary>
    public void SetContextApplicationBridaliaConfigCurrentStateDisplayProtocol(string value)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateDisplayProtocol(value);
    }

    /// <summary>
    /// Connection preference enum under user preferences, with a matching unsetter below.
    /// </summary>
    public void SetUserPreferencesConnectionPreference(BridaliaConnectionPreference preference)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesConnectionPreference(
            preference);
    }

    public void UnsetUserPreferencesConnectionPreference()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesConnectionPreference();
    }

    /// <summary>
    /// The user-preference server city and country take plain strings without null replacement.
    /// They are separate from the CurrentStateServerCity and CurrentStateServerCountry Values.
    /// </summary>
    public void SetUserPreferencesServerCity(string city)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCity(
            city);
    }

    public void UnsetUserPreferencesServerCity()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesServerCity();
    }

    public void SetUserPreferencesServerCountry(string country)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerCountry(country);
    }

    public void UnsetUserPreferencesServerCountry()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesServerCountry();
    }

    /// <summary>
    /// Preferred server group, separate from CurrentStateServerGroup although both use
    /// BridaliaServerGroup.
    /// </summary>
    public void SetUserPreferencesServerGroup(BridaliaServerGroup serverGroup)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigUserPreferencesServerGroup(serverGroup);
    }

    public void UnsetUserPreferencesServerGroup()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesServerGroup();
    }

    /// <summary>
    /// The uuid string is forwarded as given, and no format check happens in this layer.
    /// </summary>
    public void SetCurrentStateRecommendationUuid(string uuid)
    {
        Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateRecommendationUuid(uuid);
    }

    public void UnsetCurrentStateRecommendationUuid()
    {
        Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateRecommendationUuid();
    }

    /// <summary>
    /// The Dark Web Monitor Pro methods all return the binding's uint unchanged, unlike the plain
    /// Dark Web Monitor calls, which return nothing.
    /// </summary>
    public uint SetDarkWebMonitorProEnabledMeta(string value)
    {
        return
            Bridalia
                .BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledMeta(value);
    }

    public uint UnsetDarkWebMonitorProEnabledMeta()
    {
        return
            Bridalia
                .BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledMeta();
    }

    public uint SetDarkWebMonitorProEnabledValue(bool enabled)
    {
        return
            Bridalia
                .BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledValue(enabled);
    }

    public uint UnsetDarkWebMonitorProEnabledValue()
    {
        return
            Bridalia
                .BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledValue();
    }

    /// <summary>
    /// Dedicated server enabled lives under the application config's current state, while IsActive
    /// below goes to the user subscription branch. The two are separate fields.
    /// </summary>
    public uint SetDedicatedServerEnabled(bool enabled)
    {
        return Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateDedicatedServerEnabled(enabled);
    }

    public uint SetDedicatedServerIsActive(bool isActive)
    {
        return Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateDedicatedServerIsActive(isActive);
    }

    public uint UnsetDedicatedServerEnabled()
    {
        return Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateDedicatedServerEnabled();
    }

    public uint UnsetDedicatedServerIsActive()
    {
        return Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateDedicatedServerIsActive();
    }

    /// <summary>
    /// Although value is declared as a plain string, a null is still swapped for an empty string
    /// here.
    /// </summary>
    public uint SetUserPreferencesLaunchOnStartupEnabledMeta(string value)
    {
        return
            Bridalia
                .BridaliaSetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledMeta(value ??
                 string.Empty);
    }

    public uint UnsetUserPreferencesLaunchOnStartupEnabledMeta()
    {
        return
            Bridalia
                .BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledMeta();
    }

    public uint SetUserPreferencesLaunchOnStartupEnabledValue(bool enabled)
    {
        return
            Bridalia
                .BridaliaSetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledValue(
                    enabled);
    }

    public uint UnsetUserPreferencesLaunchOnStartupEnabledValue()
    {
        return
            Bridalia
                .BridaliaUnsetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledValue();
    }

    /// <summary>
    /// The bool becomes an int before the call, so true sends 1 and false sends 0. Most other bool
    /// setters in this class pass the bool itself.
    /// </summary>
    public uint SetFamilyIsActive(bool isActive)
    {
        return Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyIsActive(isActive ? 1 : 0);
    }

    public uint UnsetFamilyIsActive()
    {
        return Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFamilyIsActive();
    }

    /// <summary>
    /// Family role enum in the user subscription branch. The uint result is returned unchanged.
    /// </summary>
    public uint SetFamilyRole(BridaliaFamilyRole role)
    {
        return Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyRole(role);
    }

    public uint UnsetFamilyRole()
    {
        return Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFamilyRole();
    }

    /// <summary>
    /// The member count goes across as an int, with no check in this layer, so a negative number is
    /// forwarded as it is.
    /// </summary>
    public uint SetFamilyMembersCount(int count)
    {
        return Bridalia.BridaliaSetContextUserBridaliaSubscriptionCurrentStateFamilyMembersCount(count);
    }

    public uint UnsetFamilyMembersCount()
    {
        return Bridalia.BridaliaUnsetContextUserBridaliaSubscriptionCurrentStateFamilyMembersCount();
    }

    /// <summary>
    /// Uses the same 1/0 conversion as SetFamilyIsActive, but this field is under the application
    /// config's current state rather than the subscription.
    /// </summary>
    public uint SetFamilyMonitoringEnabled(bool enabled)
    {
        return Bridalia.BridaliaSetContextApplicationBridaliaConfigCurrentStateFamilyMonitoringEnabled(enabled ? 1 : 0);
    }

    public uint UnsetFamilyMonitoringEnabled()
    {
        return Bridalia.BridaliaUnsetContextApplicationBridaliaConfigCurrentStateFamilyMonitoringEnabled();
    }
}
}
