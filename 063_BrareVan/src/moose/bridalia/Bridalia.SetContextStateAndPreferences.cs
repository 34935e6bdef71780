/*
 * Sends single setting values from C# to a native Rust library, one public static method per
 * setting, with the native setter names grouping them under current state and user preferences.
 * Each method lowers its one argument through the matching FfiConverter singleton, calls its own
 * native setter inside _UniffiHelpers.RustCall with a RustCallStatus passed by reference, and
 * lifts the native uint result back with FfiConverterUInt32. Most settings come as a pair: a Meta
 * setter that always takes a string, and a Value setter that takes the typed value, each reaching
 * a separate native function. The methods hold no C# state and enforce no call order, so anything
 * they share lives on the native side.
 */
namespace moose.bridalia {

public static partial class Bridalia {

    /// <summary>
    /// Although its name ends in Enabled like the bool flags below, this setter takes an int and
    /// lowers it with FfiConverterInt32, so the wrapper lets any int through, not just 0 and 1.
    /// Changing the parameter to bool would also mean switching to the Boolean converter to match
    /// the native parameter.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateFamilyMonitoringEnabled(
        int value
        ) 
        {
        // The lambda both lowers the argument and calls the native function, so the conversion
        // runs only when RustCall invokes it. The RustCallStatus the native side writes into is
        // supplied by RustCall, and the raw return reaches the next line only after that call
        // comes back.
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_family_monitoring_enabled(
        FfiConverterInt32.INSTANCE.Lower(value),
        ref _status)
);
        // The native result arrives as a raw integer and is lifted with the UInt32 converter. No
        // setter in this class inspects it, so any meaning of the number is left to whoever calls
        // the setter.
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This Meta setter takes free-form text and lowers it with FfiConverterString, without parsing
    /// or validating it. Setting Meta does not touch the matching Value setting below, because that
    /// one goes to a separate native function.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIpv6EnabledMeta(
        string value
        ) 
        {
        // Nothing is cached here. Repeating a call with the same text lowers it and sends it
        // again, and whether a repeated value changes anything is decided by the native side.
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_ipv6_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The bool is lowered to its native form by FfiConverterBoolean. The Meta partner above is a
    /// separate call, so a caller that wants both stored must make both calls, and the wrapper
    /// enforces no order between them.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIpv6EnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_ipv6_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Login state has only this bool setter and no Meta string setter, so there is no second call
    /// to pair it with. Passing false goes through exactly the same path as true.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIsLoggedIn(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_is_logged_in(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Same Meta shape as the other string setters: text in, FfiConverterString lowering, then the
    /// current-state is_on_vpn_meta native function and a lifted uint out.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIsOnVpnMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_is_on_vpn_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Example: a caller reporting an active connection passes true. FfiConverterBoolean lowers it,
    /// the current-state is_on_vpn_value native setter runs, and the lifted uint goes back to the
    /// caller without being checked here.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIsOnVpnValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_is_on_vpn_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The ASN Meta text is kept apart from the ASN value itself. Each has its own native setter,
    /// so updating one leaves the other as it was on the native side.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIspAsnMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_isp_asn_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The ASN value is taken as a string, not a number, so "AS123" and "123" both pass this
    /// wrapper without any format check. Any validation has to happen in the caller or on the
    /// native side.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIspAsnValue(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_isp_asn_value(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The ISP Meta string follows the same path as every other Meta setter, and it is independent
    /// of the ASN pair above even though both describe the network provider.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIspMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_isp_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The ISP name is lowered with the same string converter as its Meta partner, so the two
    /// methods differ only in which native function receives the text.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateIspValue(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_isp_value(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The cache date Meta is a string while its Value partner below is an int, so the two halves
    /// of this pair use different converters.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateLastCacheDateMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_last_cache_date_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The cache date is an int lowered with FfiConverterInt32, so it must fit the signed 32-bit
    /// range, -2147483648 to 2147483647. The wrapper does no unit conversion, clamping or sign
    /// check, and a long computed by the caller must be narrowed before this call.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateLastCacheDateValue(
        int value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_last_cache_date_value(
        FfiConverterInt32.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This setter takes an int like the date setters, but it has no Meta companion, and its native
    /// function name ends in neither _meta nor _value. The same 32-bit range limit applies.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateLastRemoteConfigSync(
        int value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_last_remote_config_sync(
        FfiConverterInt32.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This current-state meshnet flag goes to a different native setter from the user-preferences
    /// meshnet pair near the end. Setting one through this wrapper does not set the other.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateMeshnetEnabled(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_meshnet_enabled(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The protocol Meta is plain text, while the protocol value below is an enum, so the string
    /// here is not checked against the enum's members.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateProtocolMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_protocol_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The protocol is lowered by its own type converter, which decides the native form of each
    /// BridaliaVpnConnectionProtocolCurrent member. A member added on the C# side only works if
    /// that converter and the native enum cover it too.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateProtocolValue(
        BridaliaVpnConnectionProtocolCurrent value
        ) 
        {
        // Apart from the converter, the call and lift are identical to the string and bool
        // setters, so only the lowering step changes when the protocol type changes.
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_protocol_value(
        FfiConverterTypeBridaliaVpnConnectionProtocolCurrent.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The UUID is passed as a plain string. The wrapper never checks that it parses as a UUID, so
    /// a malformed string is lowered and sent like any other text.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateRecommendationUuid(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_recommendation_uuid(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The server location fields (city, country, domain) each have their own Meta and Value pair,
    /// and every one of the six methods takes a string.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCityMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_city_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The city value is lowered with FfiConverterString like its Meta partner, so swapping the two
    /// calls would still compile and would store the text under the other setting.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCityValue(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_city_value(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The country Meta goes to its own native function, separate from the city and domain ones
    /// around it.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCountryMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_country_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The country value is free text here. No code code or list of countries is enforced before
    /// the native call.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerCountryValue(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_country_value(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The domain Meta string has the same shape as the other server Meta setters, with its own
    /// server_domain_meta native function.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerDomainMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_domain_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The domain value is lowered as a string without any hostname check, so any text reaches the
    /// native setter.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerDomainValue(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_domain_value(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The server group Meta is a string, while its Value partner below takes the
    /// BridaliaServerGroup enum, so the two halves use different converters.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerGroupMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_group_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The server group is lowered by FfiConverterTypeBridaliaServerGroup. Whatever native form
    /// that converter produces for each member is what the native setter receives.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateServerGroupValue(
        BridaliaServerGroup value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_server_group_value(
        FfiConverterTypeBridaliaServerGroup.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The system theme Meta is the string half of this pair. Its Value partner below takes the
    /// shared BridaliaColorTheme enum.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateSystemColorThemeMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_system_color_theme_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The system color theme uses the same BridaliaColorTheme type and converter as the app color
    /// theme setter further down, but it calls a different native function. The two values are
    /// stored independently.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateSystemColorThemeValue(
        BridaliaColorTheme value
        ) 
        {
        // Because the enum is lowered inside the lambda, that conversion runs during the RustCall
        // invocation, after RustCall has set up the status it passes by reference, rather than
        // before the call starts.
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_system_color_theme_value(
        FfiConverterTypeBridaliaColorTheme.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The technology Meta is free text sent to its own native function, independent of the
    /// protocol pair above.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTechnologyMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_technology_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The technology enum has a dedicated converter, separate from the protocol converter, so the
    /// two enums can change independently as long as each converter matches its native side.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTechnologyValue(
        BridaliaVpnConnectionTechnologyCurrent value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_technology_value(
        FfiConverterTypeBridaliaVpnConnectionTechnologyCurrent.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Both halves of the test group pair are strings, so the Meta and Value setters take the same
    /// parameter type and differ only in the native function they call.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTestGroupMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_test_group_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The test group value is passed through as text with no check against any known set of
    /// groups.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTestGroupValue(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_test_group_value(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Threat Protection Lite and Threatprotection are two separate settings with separate native
    /// setters. This pair writes the Lite one, and calling the wrong pair would store the flag
    /// under the other setting.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_threat_protection_lite_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The Lite flag is lowered with FfiConverterBoolean and sent to the
    /// threat_protection_lite_enabled_value native function. The non-Lite flag below is unaffected.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatProtectionLiteEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_threat_protection_lite_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Note the spelling of Threatprotection, without an underscore in the native name, which keeps
    /// this pair distinct from the Lite pair above.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_threatprotection_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Setting this flag to true does not set the Lite flag, and false does not clear it, because
    /// each flag goes through its own native call.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateThreatprotectionEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_threatprotection_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The token renew date Meta is text, while its Value partner is an int, matching the shape of
    /// the cache date pair above.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTokenRenewDateMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_token_renew_date_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The renew date is an int lowered with FfiConverterInt32. Like the cache date, it is limited
    /// to the signed 32-bit range and is passed on without unit conversion or range check.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateTokenRenewDateValue(
        int value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_current_state_token_renew_date_value(
        FfiConverterInt32.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// From here on, the native setters belong to the user_preferences group instead of
    /// current_state. The wrapper shape stays the same, and only the native function changes.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_ad_protection_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Ad protection is a plain bool preference, lowered with FfiConverterBoolean and sent to its
    /// own native setter.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAdProtectionEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_ad_protection_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The app theme Meta string is separate from the system theme Meta above, because the two
    /// reach different native functions.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAppColorThemeMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_app_color_theme_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This is the user's chosen app theme, as opposed to the system theme under current state.
    /// Both share one enum converter, so a change to BridaliaColorTheme affects both setters.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAppColorThemeValue(
        BridaliaColorTheme value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_app_color_theme_value(
        FfiConverterTypeBridaliaColorTheme.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Auto-connect has two independent pairs of setters, one for whether it is on and one for its
    /// type. Nothing here keeps them consistent, so a type can be set while the enabled flag is
    /// false.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_auto_connect_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The enabled flag is lowered with FfiConverterBoolean. Calling it does not change the
    /// auto-connect type stored through the pair below.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_auto_connect_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The auto-connect type Meta is a string, while its Value partner takes the
    /// BridaliaVpnAutoConnectType enum.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_auto_connect_type_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The auto-connect type goes through FfiConverterTypeBridaliaVpnAutoConnectType. Adding an
    /// enum member needs a matching converter and native definition before it can be sent.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesAutoConnectTypeValue(
        BridaliaVpnAutoConnectType value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_auto_connect_type_value(
        FfiConverterTypeBridaliaVpnAutoConnectType.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The background processes Meta string uses the standard Meta path, with its own native
    /// setter.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_background_processes_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Passing false here only sends the preference to the native side. Nothing in this wrapper
    /// stops or starts any process itself.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesBackgroundProcessesEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_background_processes_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The after-quitting Meta is text, while its Value partner takes a dedicated enum type.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_connection_after_quitting_type_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// BridaliaVpnConnectionAfterQuittingType is lowered by its own converter, and the result is
    /// sent to the user-preferences after-quitting native setter.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesConnectionAfterQuittingTypeValue(
        BridaliaVpnConnectionAfterQuittingType value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_connection_after_quitting_type_value(
        FfiConverterTypeBridaliaVpnConnectionAfterQuittingType.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The connection preference is an enum with no Meta counterpart, lowered through
    /// FfiConverterTypeBridaliaConnectionPreference, so this one call is the only way to set it
    /// here.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesConnectionPreference(
        BridaliaConnectionPreference value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_connection_preference(
        FfiConverterTypeBridaliaConnectionPreference.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The consent level is an enum with no Meta counterpart here. It is lowered through
    /// FfiConverterTypeBridaliaConsentLevel and forwarded like any other preference.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesConsentLevel(
        BridaliaConsentLevel value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_consent_level(
        FfiConverterTypeBridaliaConsentLevel.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The cookie consent hiding Meta is free text with the same shape as the other user-preference
    /// Meta setters.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_cookie_consent_hiding_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This bool is forwarded through FfiConverterBoolean. It is independent of the consent level
    /// setter above, so the two can hold values that disagree.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesCookieConsentHidingEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_cookie_consent_hiding_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The custom DNS Meta string goes to its own native function, separate from the DNS filtering
    /// pair further down.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_custom_dns_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Custom DNS and DNS filtering are set through separate methods, and this wrapper does not
    /// prevent both from being true at once.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesCustomDnsEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_custom_dns_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The dark web monitor Meta is the string half of the basic monitor pair, separate from the
    /// Pro pair below.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_dark_web_monitor_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The basic monitor flag is lowered with FfiConverterBoolean and does not change the Pro flag.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_dark_web_monitor_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The Pro variant has its own pair of native setters, so in this wrapper, enabling it does not
    /// change the basic dark web monitor flag above, and the reverse is also true.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_dark_web_monitor_pro_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The Pro flag is sent to the dark_web_monitor_pro_enabled_value native function. A caller
    /// that wants both monitor flags set must call both Value setters.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDarkWebMonitorProEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_dark_web_monitor_pro_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The deep scan Meta string uses the standard Meta path with its own native function.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_deep_scan_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The deep scan flag is a plain bool preference, lowered and forwarded without any other
    /// effect in C#.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDeepScanEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_deep_scan_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The DNS filtering Meta text is stored separately from the custom DNS Meta above.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_dns_filtering_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The DNS filtering flag is lowered with FfiConverterBoolean, and the call has no link to the
    /// custom DNS flag.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesDnsFilteringEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_dns_filtering_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The file malware protection Meta string follows the same Meta path as the others.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_file_malware_protection_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This bool goes to the file_malware_protection_enabled_value native setter and does not
    /// affect ad protection or the threat protection flags.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesFileMalwareProtectionEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_file_malware_protection_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Unlike its neighbours, this bool setter has no Meta setter paired with it in this group, so
    /// its Value is the only part that can be set from here.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesHijackedSessionAlertEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_hijacked_session_alert_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The in-app notifications Meta is the string half of a standard pair.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_in_app_notifications_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The notifications flag is lowered with FfiConverterBoolean. Whether a notification appears
    /// is up to code outside this wrapper.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesInAppNotificationsEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_in_app_notifications_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The kill switch Meta string is sent to its own native function, independent of the Value
    /// below.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_kill_switch_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// Passing true here only records the preference on the native side. The wrapper itself does
    /// not block any traffic.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesKillSwitchEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_kill_switch_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The launch-on-startup Meta text uses the standard Meta path.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_launch_on_startup_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The startup flag is forwarded as a bool. This wrapper does not register the app for startup.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesLaunchOnStartupEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_launch_on_startup_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This setting's name ends in Allowed rather than Enabled, but its Meta setter has the same
    /// string shape as every other Meta setter.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_local_network_discovery_allowed_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The local network discovery flag is lowered with FfiConverterBoolean like the Enabled flags.
    /// Only the native function name differs.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesLocalNetworkDiscoveryAllowedValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_local_network_discovery_allowed_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// This user-preferences meshnet Meta goes to a different native function from the
    /// current-state meshnet flag near the top, which has no Meta setter at all.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_meshnet_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The user-preference meshnet flag and the current-state meshnet flag are written by separate
    /// calls, so a caller that needs both updated must call both.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesMeshnetEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_meshnet_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The MFA Meta string is the last Meta setter here and follows the same Meta path.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesMfaEnabledMeta(
        string value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_mfa_enabled_meta(
        FfiConverterString.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }
    /// <summary>
    /// The MFA flag is lowered with FfiConverterBoolean and sent to its own native setter. Like
    /// every other method here, it returns the lifted uint without checking it.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigUserPreferencesMfaEnabledValue(
        bool value
        ) 
        {
        var _retval = _UniffiHelpers.RustCall((ref RustCallStatus _status) =>
    UniffiLibBridalia.bridalia_fn_set_context_application_bridalia_config_user_preferences_mfa_enabled_value(
        FfiConverterBoolean.INSTANCE.Lower(value),
        ref _status)
);
        return FfiConverterUInt32.INSTANCE.Lift(_retval);
    }

}
}
