/*
 * Forwards application, device and user-preference values from C# into a native library reached
 * through _UniFFILib, one static setter per native function. Each method first turns its argument
 * into native form with a matching converter: FfiConverterString, FfiConverterBoolean,
 * FfiConverterUInt32, or a per-type converter for enums and callbacks. It then calls the native
 * function inside a lambda passed to Main.Execute, which supplies the UniffiRustCallStatus that
 * the native call receives by reference. Most preferences come in pairs: a _meta setter that takes
 * a string and a _value setter that takes the typed value, each a separate native call with
 * nothing here linking the two. init and the two batching setters follow the same pattern, and
 * every method returns void and keeps no C# state.
 */
using System.Text.Json;
using BrareVan.FendaTo.Core;
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo;

#pragma warning disable 1591

namespace moose.bridalia
{
    public static partial class Bridalia
    {
        /// <summary>
        /// Sends the string metadata that goes with the app color theme. The theme itself is sent
        /// by the _value setter below, in its own native call, and nothing here sets one when the
        /// other is set.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_appcolortheme_meta(string value)
        {
            // The lambda does not create the status. Main.Execute supplies it, and the lambda
            // passes it by reference so the native function can write its outcome into it. What
            // happens with that outcome after the call is up to Main.Execute.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_appcolortheme_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The enum is lowered through its own converter, FfiConverterTypeBridaliaColorTheme. Adding
        /// a theme member means updating that converter as well.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_appcolortheme_value(BridaliaColorTheme value)
        {
            // The native function receives the converter's lowered form rather than the enum value
            // itself. Both sides have to agree on how each theme member is encoded.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_appcolortheme_value(
                    FfiConverterTypeBridaliaColorTheme.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the auto-connect switch, paired with the bool setter that follows
        /// it.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_autoconnectenabled_meta(string value)
        {
            // Each string setter here has the same three steps: lower the string, call the native
            // function, and leave the status to Main.Execute. No trimming, length check or
            // empty-string check happens on the C# side.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnectenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// A C# bool is not passed directly. FfiConverterBoolean lowers it, so that converter
        /// decides how the bool is represented natively.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_autoconnectenabled_value(bool value)
        {
            // The native function's name is the C# method name with the
            // uniffi_moosebridalia_fn_func_ prefix, and that correspondence holds for every
            // wrapper below. Renaming a C# setter does not require renaming the native symbol, but
            // the two must still refer to the same preference.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnectenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// String metadata for the auto-connect type. The enum value itself goes through the next
        /// setter.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_autoconnecttype_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnecttype_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The auto-connect type crosses as whatever
        /// FfiConverterTypeBridaliaVpnAutoConnectType.Lower produces. A new member in
        /// BridaliaVpnAutoConnectType needs that converter to handle it before this call can carry
        /// it.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_autoconnecttype_value(BridaliaVpnAutoConnectType value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_autoconnecttype_value(
                    FfiConverterTypeBridaliaVpnAutoConnectType.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata for the background-processes switch, sent independently of its bool value.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for background processes. Calling this without the _meta setter, or the other
        /// way round, is not prevented here.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_backgroundprocessesenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// String metadata for the connection-after-quitting setting.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Lowered through FfiConverterTypeBridaliaVpnConnectionAfterQuittingType, which has to
        /// stay in step with that enum's members.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_value(BridaliaVpnConnectionAfterQuittingType value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionafterquittingtype_value(
                    FfiConverterTypeBridaliaVpnConnectionAfterQuittingType.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Connection preference has no _meta setter in this class, so only the typed value is
        /// sent.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_connectionpreference(BridaliaConnectionPreference value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_connectionpreference(
                    FfiConverterTypeBridaliaConnectionPreference.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Consent level is likewise a single typed setter with no string metadata companion. The
        /// enum is lowered through FfiConverterTypeBridaliaConsentLevel.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_consentlevel(BridaliaConsentLevel value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_consentlevel(
                    FfiConverterTypeBridaliaConsentLevel.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for cookie-consent hiding.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for cookie-consent hiding, lowered the same way as every other bool here.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_cookieconsenthidingenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the custom DNS switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_customdnsenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_customdnsenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Sends only whether custom DNS is on. No DNS addresses pass through this class.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_customdnsenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_customdnsenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the dark web monitor switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool for the dark web monitor. It is a separate native setting from the pro variant
        /// below, and setting one leaves the other unchanged here.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the pro dark web monitor switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool for the pro dark web monitor, sent on its own native call.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_darkwebmonitorproenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the deep-scan switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_deepscanenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_deepscanenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for deep scan.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_deepscanenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_deepscanenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for DNS filtering.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for DNS filtering, independent of the custom DNS setter above.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_dnsfilteringenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for file malware protection.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for file malware protection. Web malware protection is a separate pair near
        /// the end of the class.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_filemalwareprotectionenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The hijacked-session alert has only a _value setter in this class. There is no string
        /// metadata call to pair with it, unlike most of its neighbours.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_hijackedsessionalertenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_hijackedsessionalertenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for in-app notifications.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for in-app notifications.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_inappnotificationsenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the kill switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_killswitchenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_killswitchenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for the kill switch. Like every setter here, it only records the value
        /// through the native call and does nothing else on the C# side.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_killswitchenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_killswitchenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for launch-on-startup. Its bool counterpart comes after init, further
        /// down.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_launchonstartupenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_launchonstartupenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Starts the native side with four arguments, lowered in parameter order: eventPath as a
        /// string, prod as a bool, then the init and error callbacks through
        /// FfiConverterTypeInitCallback and FfiConverterTypeErrorListener. Those two converters
        /// decide how the native side can later reach the C# callback objects.
        /// </summary>
        public static void init(string eventPath, bool prod, InitCallback init, ErrorListener error)
        {
            // The arguments appear in the native call in the same order as the C# parameters. The
            // status comes last, as it does in every other wrapper.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_init(
                    FfiConverterString.INSTANCE.Lower(eventPath),
                    FfiConverterBoolean.INSTANCE.Lower(prod),
                    FfiConverterTypeInitCallback.INSTANCE.Lower(init),
                    FfiConverterTypeErrorListener.INSTANCE.Lower(error), ref _status
        ));
        }
        /// <summary>
        /// Bool value for launch-on-startup, paired with the _meta setter above init.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_launchonstartupenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_launchonstartupenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for local network discovery.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for whether local network discovery is allowed.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_localnetworkdiscoveryallowed_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the meshnet switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_meshnetenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_meshnetenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for meshnet.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_meshnetenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_meshnetenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the MFA switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_mfaenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_mfaenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for MFA.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_mfaenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_mfaenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the post-quantum switch.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_postquantumenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_postquantumenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for post-quantum.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_postquantumenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_postquantumenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for preemptive scanning.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for preemptive scanning.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_preemptivescanningenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the connection protocol. It is the string half of the protocol pair.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_protocol_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_protocol_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The protocol value goes through FfiConverterTypeBridaliaVpnConnectionProtocol. The
        /// protocol_meta string is set separately.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_protocol_value(BridaliaVpnConnectionProtocol value)
        {
            // The enum is lowered first, and the native function only ever sees the converted
            // value.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_protocol_value(
                    FfiConverterTypeBridaliaVpnConnectionProtocol.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for remote access.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_remoteaccessenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_remoteaccessenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for remote access.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_remoteaccessenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_remoteaccessenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The server city is sent as a free string, with no enum and no metadata setter. Nothing
        /// here checks it against a list of known cities.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_servercity(string value)
        {
            // A string that does not name a real city still crosses unchanged in content. Any
            // rejection would have to come from the native side through the status.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_servercity(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The server country is also a free string with no validation on the C# side.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_servercountry(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_servercountry(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Unlike city and country, the server group is a typed enum lowered by
        /// FfiConverterTypeBridaliaServerGroup. It has no _meta setter.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_servergroup(BridaliaServerGroup value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_servergroup(
                    FfiConverterTypeBridaliaServerGroup.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for split tunneling.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_splittunnelingenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_splittunnelingenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for split tunneling.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_splittunnelingenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_splittunnelingenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Sets a batching count limit on the native side. Because limit is a uint, negative counts
        /// cannot be passed. For example, 50 is lowered by FfiConverterUInt32 and sent with the
        /// same value, and the largest possible limit is 4294967295. What a limit of 0 means is
        /// decided natively, not here.
        /// </summary>
        public static void set_batching_count_limit(uint limit)
        {
            // This is the native function's only argument apart from the status, and it is not
            // range-checked before the call.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_batching_count_limit(
                    FfiConverterUInt32.INSTANCE.Lower(limit), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the connection technology.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_technology_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_technology_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The technology enum crosses through FfiConverterTypeBridaliaVpnConnectionTechnology. It
        /// is set independently of the protocol, and nothing here checks that the two form a valid
        /// combination.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_technology_value(BridaliaVpnConnectionTechnology value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_technology_value(
                    FfiConverterTypeBridaliaVpnConnectionTechnology.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the lite variant of threat protection.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for lite threat protection. It is a different native setting from the full
        /// threat protection pair below.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionliteenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for full threat protection.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_threatprotectionenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for full threat protection.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_threatprotectionenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_threatprotectionenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for trackers protection.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for trackers protection.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_trackersprotectionenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for the UI language.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_uilanguage_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_uilanguage_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// The UI language is a typed enum lowered through FfiConverterTypeBridaliaUiLanguage.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_uilanguage_value(BridaliaUiLanguage value)
        {
            // The language crosses as the converter's lowered value, so a language added to
            // BridaliaUiLanguage also needs converter support.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_uilanguage_value(
                    FfiConverterTypeBridaliaUiLanguage.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Sets the batching interval, which the native function's name gives in milliseconds.
        /// Taking it that way, 1000 asks for one second, and the uint ceiling of 4294967295 works
        /// out to about 49.7 days. Zero is passed through unchanged, and its effect is decided
        /// natively.
        /// </summary>
        public static void set_batching_interval_millis(uint interval)
        {
            // Lowered by FfiConverterUInt32 just like the count limit, so the two batching setters
            // differ only in which native function they reach.
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_moose_bridalia_set_batching_interval_millis(
                    FfiConverterUInt32.INSTANCE.Lower(interval), ref _status
        ));
        }
        /// <summary>
        /// Metadata string for web malware protection.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_meta(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_meta(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Bool value for web malware protection, separate from the file malware pair.
        /// </summary>
        public static void set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_value(bool value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_userpreferences_webmalwareprotectionenabled_value(
                    FfiConverterBoolean.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Application name is top-level application context rather than a user preference, and it
        /// is sent as a plain string.
        /// </summary>
        public static void set_context_application_bridalia_name(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_name(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Application version is sent as a plain string. No version format is checked or parsed
        /// here, so for example "1.2" and "v1.2" both cross unchanged.
        /// </summary>
        public static void set_context_application_bridalia_version(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_version(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// Device-level context: the brand string is forwarded as given.
        /// </summary>
        public static void set_context_device_brand(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_brand(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
        /// <summary>
        /// CPU architecture is also a free string. Nothing here maps it from a runtime value or
        /// restricts it to known architectures.
        /// </summary>
        public static void set_context_device_cpu_architecture(string value)
        {
            Main.Execute((ref UniffiRustCallStatus _status) =>
                _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_device_cpu_architecture(
                    FfiConverterString.INSTANCE.Lower(value), ref _status
        ));
        }
    }
}
#pragma warning restore 1591
