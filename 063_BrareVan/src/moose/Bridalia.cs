/*
 * Exposes native event-reporting and context functions to C# as static methods of the partial
 * class Bridalia. Each method passes its arguments, in parameter order, through a matching
 * FfiConverter singleton to get their native form. It then calls the matching _UniFFILib function
 * inside _UniffiHelpers.RustCall, which supplies the UniffiRustCallStatus that the native call
 * writes into. The Send methods each report one event and end with an optional debugJson string.
 * The SetContext methods each store one current-state key, and some keys have separate meta and
 * value setters. No method keeps C# state or returns a value, and nothing here enforces an order
 * between context setters and event sends.
 */
using System.Runtime.CompilerServices;

using moose.bridalia;



namespace moose {
namespace bridalia {
    public static partial class Bridalia {
        /// <summary>
        /// Of the API-request senders, only this one takes apiEndpointName. It is lowered with the
        /// required string converter, not the optional one used for debugJson.
        /// </summary>
        public static void BridaliaSendServicequalityApirequestRequestserversrecommendations (EventParams eventParams, ApiRequestParams apiRequestParams, string apiEndpointName, string? debugJson) {
            // C# evaluates arguments left to right, so the converters run in parameter order. If
            // any Lower call throws, the native function is never reached and no event goes out.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requestserversrecommendations(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(apiEndpointName), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Takes the same EventParams and ApiRequestParams pair as the other API-request senders,
        /// but no endpoint name. debugJson is the only nullable parameter.
        /// </summary>
        public static void BridaliaSendServicequalityApirequestRequestserverstechnologyconfiguration (EventParams eventParams, ApiRequestParams apiRequestParams, string? debugJson) {
            // debugJson is the only argument declared nullable, and it is the only one lowered
            // with FfiConverterOptionalString. The two parameter objects use their own type
            // converters.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requestserverstechnologyconfiguration(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// This sender has exactly the same signature as the token-creation, token-renew and
        /// user-services senders. Calling the wrong one of them still compiles and sends the event
        /// to a different native function.
        /// </summary>
        public static void BridaliaSendServicequalityApirequestRequestservicecredentials (EventParams eventParams, ApiRequestParams apiRequestParams, string? debugJson) {
            // The status variable exists only as the lambda's ref parameter, supplied by RustCall.
            // This wrapper adds no error handling; whatever the native call reports through it is
            // left to RustCall.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requestservicecredentials(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Token creation and token renewal take identical arguments, so the caller picks the event
        /// only by which method it calls.
        /// </summary>
        public static void BridaliaSendServicequalityApirequestRequesttokencreation (EventParams eventParams, ApiRequestParams apiRequestParams, string? debugJson) {
            // ApiRequestParams is lowered with its own type converter. No field of it is checked
            // in this method; any such check sits in that converter or on the native side.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requesttokencreation(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Counterpart of the token-creation sender above, with the same parameters and the same
        /// lowering order.
        /// </summary>
        public static void BridaliaSendServicequalityApirequestRequesttokenrenew (EventParams eventParams, ApiRequestParams apiRequestParams, string? debugJson) {
            // The native function returns nothing. On the C# side the only visible outcome is
            // whether RustCall returns normally or raises an exception.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requesttokenrenew(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Last of the API-request senders. Like the others it takes EventParams first, so the
        /// shared event parameters are lowered before the request details.
        /// </summary>
        public static void BridaliaSendServicequalityApirequestRequestuserservices (EventParams eventParams, ApiRequestParams apiRequestParams, string? debugJson) {
            // Three converters run here, in order: event parameters, request parameters, then the
            // optional debugJson. After that the native user-services function is called.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_apirequest_requestuserservices(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// exceptionCode is a plain int lowered with FfiConverterInt32. This wrapper does no range
        /// check, so zero, a negative number or any other value reaches the native call unchanged.
        /// </summary>
        public static void BridaliaSendServicequalityAuthorizationLogin (EventParams eventParams, BridaliaOptBool isAlteredFlowOnMelranexAccount, int exceptionCode, BridaliaAuthorizationTrigger? authorizationTrigger, string? debugJson) {
            // A null authorizationTrigger is passed to the native function as an absent value, not
            // as a default enum member. The optional converter is what encodes that difference.
            // isAlteredFlowOnMelranexAccount is a BridaliaOptBool rather than a nullable bool, so
            // its "unset" case is whatever that type defines and not C# null.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_authorization_login(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeBridaliaOptBool.INSTANCE.Lower(isAlteredFlowOnMelranexAccount), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalTypeBridaliaAuthorizationTrigger.INSTANCE.Lower(authorizationTrigger), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Logout takes only EventParams, an exception code and debugJson. It has neither the
        /// authorization trigger nor the altered-flow flag that login and register carry.
        /// </summary>
        public static void BridaliaSendServicequalityAuthorizationLogout (EventParams eventParams, int exceptionCode, string? debugJson) {
            // Lowers EventParams, then exceptionCode as a 32-bit signed integer, then debugJson,
            // and only then calls the native logout function.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_authorization_logout(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Register has the same parameter list and converters as login, so the two differ only in
        /// the native function they call.
        /// </summary>
        public static void BridaliaSendServicequalityAuthorizationRegister (EventParams eventParams, BridaliaOptBool isAlteredFlowOnMelranexAccount, int exceptionCode, BridaliaAuthorizationTrigger? authorizationTrigger, string? debugJson) {
            // authorizationTrigger is declared nullable and so uses the optional enum converter. A
            // non-null value sends that enum member; null takes the optional converter's absent
            // form.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_authorization_register(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeBridaliaOptBool.INSTANCE.Lower(isAlteredFlowOnMelranexAccount), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalTypeBridaliaAuthorizationTrigger.INSTANCE.Lower(authorizationTrigger), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// One of the few senders that takes no EventParams. It carries only an error code and a
        /// required error name, plus the optional debugJson.
        /// </summary>
        public static void BridaliaSendServicequalityErrorhandlingCatcherror (int errorCode, string errorName, string? debugJson) {
            // errorName is declared non-nullable and uses the plain string converter, not the
            // optional one used for debugJson. errorCode goes through the same Int32 converter as
            // the exception codes elsewhere.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_errorhandling_catcherror(FfiConverterInt32.INSTANCE.Lower(errorCode), FfiConverterString.INSTANCE.Lower(errorName), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// The widest sender in this class, with eight parameters. They are four parameter objects,
        /// a BridaliaOptBool flag, an exception code, a recommendation UUID string and debugJson.
        /// </summary>
        public static void BridaliaSendServicequalityServersConnect (EventParams eventParams, TargetConnectionParams targetConnectionParams, TargetConnectionAdditionalParams targetConnectionAdditionalParams, ConnectionParams connectionParams, BridaliaOptBool threatProtectionLiteEnabled, int exceptionCode, string recommendationUuid, string? debugJson) {
            // recommendationUuid is taken as a plain string and is not format-checked here, so any
            // string is lowered and sent. threatProtectionLiteEnabled uses the BridaliaOptBool
            // converter, like the altered-flow flag on login, rather than the Boolean converter.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_servers_connect(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeTargetConnectionParams.INSTANCE.Lower(targetConnectionParams), FfiConverterTypeTargetConnectionAdditionalParams.INSTANCE.Lower(targetConnectionAdditionalParams), FfiConverterTypeConnectionParams.INSTANCE.Lower(connectionParams), FfiConverterTypeBridaliaOptBool.INSTANCE.Lower(threatProtectionLiteEnabled), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(recommendationUuid), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Takes connectionDuration along with exceptionCode. Both are ints, and this method checks
        /// neither of them.
        /// </summary>
        public static void BridaliaSendServicequalityServersConnecttomeshnetdevice (EventParams eventParams, int connectionDuration, int exceptionCode, string? debugJson) {
            // connectionDuration is lowered before exceptionCode. Both are Int32, so a call site
            // that swaps them still compiles and the mistake goes unnoticed; callers must keep the
            // order.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_servers_connecttomeshnetdevice(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterInt32.INSTANCE.Lower(connectionDuration), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Disconnect reuses TargetConnectionParams and ConnectionParams from the connect sender.
        /// It drops the additional target parameters, the threat-protection flag and the
        /// recommendation UUID, and adds connectionDuration.
        /// </summary>
        public static void BridaliaSendServicequalityServersDisconnect (EventParams eventParams, TargetConnectionParams targetConnectionParams, ConnectionParams connectionParams, int connectionDuration, int exceptionCode, string? debugJson) {
            // Six arguments are lowered in order here. The two adjacent ints, duration then
            // exception code, are the pair a caller can most easily swap without a compile error.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_servers_disconnect(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeTargetConnectionParams.INSTANCE.Lower(targetConnectionParams), FfiConverterTypeConnectionParams.INSTANCE.Lower(connectionParams), FfiConverterInt32.INSTANCE.Lower(connectionDuration), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Mirror of the meshnet connect sender: same parameter list, different native function.
        /// </summary>
        public static void BridaliaSendServicequalityServersDisconnectfrommeshnetdevice (EventParams eventParams, int connectionDuration, int exceptionCode, string? debugJson) {
            // Lowers EventParams, the two Int32 values and debugJson, then calls the
            // meshnet-disconnect native function.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_servers_disconnectfrommeshnetdevice(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterInt32.INSTANCE.Lower(connectionDuration), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Pause uses ConnectionOnPauseParams in place of the ConnectionParams taken by connect and
        /// disconnect. It has no duration argument.
        /// </summary>
        public static void BridaliaSendServicequalityServersPause (EventParams eventParams, TargetConnectionParams targetConnectionParams, ConnectionOnPauseParams connectionOnPauseParams, int exceptionCode, string? debugJson) {
            // The target parameters are lowered before the pause parameters, and the exception
            // code after both, matching the parameter list.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_servers_pause(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeTargetConnectionParams.INSTANCE.Lower(targetConnectionParams), FfiConverterTypeConnectionOnPauseParams.INSTANCE.Lower(connectionOnPauseParams), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// The only sender with three non-nullable enum parameters: trigger, start point and finish
        /// screen. Each is lowered by its own type converter after the int eventDuration.
        /// </summary>
        public static void BridaliaSendServicequalityStatusAppstart (int eventDuration, BridaliaEventTrigger eventTrigger, BridaliaStartPoint startPoint, BridaliaFinishScreen finishScreen, string? debugJson) {
            // None of the enum arguments is nullable, so every app-start event carries a trigger,
            // a start point and a finish screen. eventDuration passes through unchecked.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_status_appstart(FfiConverterInt32.INSTANCE.Lower(eventDuration), FfiConverterTypeBridaliaEventTrigger.INSTANCE.Lower(eventTrigger), FfiConverterTypeBridaliaStartPoint.INSTANCE.Lower(startPoint), FfiConverterTypeBridaliaFinishScreen.INSTANCE.Lower(finishScreen), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// The first-open, open-app and start-trial senders share the signature (int period,
        /// string? debugJson), so the native function is their only difference.
        /// </summary>
        public static void BridaliaSendServicequalityStatusFirstopenapp (int period, string? debugJson) {
            // period is lowered as a 32-bit signed integer; this method applies no unit or range
            // check.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_status_firstopenapp(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Heartbeat adds a MemoryUsageParams object to the period, lowered with its own type
        /// converter.
        /// </summary>
        public static void BridaliaSendServicequalityStatusHeartbeat (int period, MemoryUsageParams memoryUsageParams, string? debugJson) {
            // period is lowered before the memory-usage object, and debugJson last.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_status_heartbeat(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterTypeMemoryUsageParams.INSTANCE.Lower(memoryUsageParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Install carries only a BridaliaEventStatus and debugJson. Like the error sender, it
        /// takes no EventParams.
        /// </summary>
        public static void BridaliaSendServicequalityStatusInstall (BridaliaEventStatus eventStatus, string? debugJson) {
            // The event status is required, so every install event sent from here has one.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_status_install(FfiConverterTypeBridaliaEventStatus.INSTANCE.Lower(eventStatus), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// No-net reports take NoNetParams instead of EventParams, plus an exception code.
        /// </summary>
        public static void BridaliaSendServicequalityStatusNonet (NoNetParams noNetParams, int exceptionCode, string? debugJson) {
            // NoNetParams is lowered first, then the exception code, then debugJson.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_status_nonet(FfiConverterTypeNoNetParams.INSTANCE.Lower(noNetParams), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Same signature as the first-open and start-trial senders; only the target function
        /// differs.
        /// </summary>
        public static void BridaliaSendServicequalityStatusOpenapp (int period, string? debugJson) {
            // Passes period and debugJson unchanged to the native open-app function.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_status_openapp(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Same signature as the first-open and open-app senders; only the target function differs.
        /// </summary>
        public static void BridaliaSendServicequalityStatusStarttrial (int period, string? debugJson) {
            // Passes period and debugJson unchanged to the native start-trial function.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_status_starttrial(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Mixes required and optional enums. scanStatus must be given, while deletionStatus is
        /// nullable and uses the optional converter, so a scan can be reported without a deletion
        /// outcome.
        /// </summary>
        public static void BridaliaSendServicequalityTpfilescannerCheckfile (BridaliaEventTrigger eventTrigger, string fileNameHash, string scanId, BridaliaScanStatus scanStatus, BridaliaDeletionStatus? deletionStatus, string? debugJson) {
            // fileNameHash and scanId are required strings. This method neither computes nor
            // checks them, so whatever strings it is given are sent as they are.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_servicequality_tpfilescanner_checkfile(FfiConverterTypeBridaliaEventTrigger.INSTANCE.Lower(eventTrigger), FfiConverterString.INSTANCE.Lower(fileNameHash), FfiConverterString.INSTANCE.Lower(scanId), FfiConverterTypeBridaliaScanStatus.INSTANCE.Lower(scanStatus), FfiConverterOptionalTypeBridaliaDeletionStatus.INSTANCE.Lower(deletionStatus), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// The close, open and show notification senders each take only NotificationParams and
        /// debugJson. The native function called is the only difference between them.
        /// </summary>
        public static void BridaliaSendUserinterfaceNotificationsClose (NotificationParams notificationParams, string? debugJson) {
            // NotificationParams is lowered by its own type converter before debugJson.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_userinterface_notifications_close(FfiConverterTypeNotificationParams.INSTANCE.Lower(notificationParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Same parameters as the close and show notification senders.
        /// </summary>
        public static void BridaliaSendUserinterfaceNotificationsOpen (NotificationParams notificationParams, string? debugJson) {
            // Targets the native notification-open function with the same two lowered arguments.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_userinterface_notifications_open(FfiConverterTypeNotificationParams.INSTANCE.Lower(notificationParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Same parameters as the close and open notification senders.
        /// </summary>
        public static void BridaliaSendUserinterfaceNotificationsShow (NotificationParams notificationParams, string? debugJson) {
            // Targets the native notification-show function with the same two lowered arguments.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_userinterface_notifications_show(FfiConverterTypeNotificationParams.INSTANCE.Lower(notificationParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// The UI-item senders follow the notification pattern but take UiItemsParams. Click, hover
        /// and show differ only in the native function they call.
        /// </summary>
        public static void BridaliaSendUserinterfaceUiitemsClick (UiItemsParams uiItemsParams, string? debugJson) {
            // UiItemsParams is lowered first, then debugJson.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_userinterface_uiitems_click(FfiConverterTypeUiItemsParams.INSTANCE.Lower(uiItemsParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Same parameters as the click and show UI-item senders.
        /// </summary>
        public static void BridaliaSendUserinterfaceUiitemsHover (UiItemsParams uiItemsParams, string? debugJson) {
            // Targets the native hover function with the same two lowered arguments.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_userinterface_uiitems_hover(FfiConverterTypeUiItemsParams.INSTANCE.Lower(uiItemsParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /// <summary>
        /// Same parameters as the click and hover UI-item senders.
        /// </summary>
        public static void BridaliaSendUserinterfaceUiitemsShow (UiItemsParams uiItemsParams, string? debugJson) {
            // Targets the native UI-item show function with the same two lowered arguments.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_send_userinterface_uiitems_show(FfiConverterTypeUiItemsParams.INSTANCE.Lower(uiItemsParams), FfiConverterOptionalString.INSTANCE.Lower(debugJson), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.activenetworkinterface [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateActivenetworkinterfaceMeta (string value) {
            // Context setters take a single value and no debugJson. This meta half accepts any
            // string, and nothing is validated here.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_activenetworkinterface_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.activenetworkinterface [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateActivenetworkinterfaceValue (BridaliaNetworkInterfaceType value) {
            // The value half of the active-network-interface key takes a
            // BridaliaNetworkInterfaceType enum, while its meta half takes a free string.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_activenetworkinterface_value(FfiConverterTypeBridaliaNetworkInterfaceType.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.activescreen [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateActivescreenMeta (string value) {
            // The active-screen meta and value setters both take a string, so their signatures are
            // identical. Passing a value to the wrong one compiles without complaint.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_activescreen_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.activescreen [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateActivescreenValue (string value) {
            // The string is sent through the plain string converter exactly as given.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_activescreen_value(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.dedicatedserverenabled [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateDedicatedserverenabled (bool value) {
            // This key has only one setter here, and it takes a bool. This class defines no meta
            // setter for it.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_dedicatedserverenabled(FfiConverterBoolean.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.displayprotocol [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateDisplayprotocol (string value) {
            // Display protocol is a free string, separate from the enum-typed protocol value
            // setter further down. Calling one of them does nothing to the other on this side.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_displayprotocol(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.familymonitoringenabled [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateFamilymonitoringenabled (int value) {
            // Takes an int, where the other enabled flags here take a bool. The caller chooses the
            // number to send, and no range check is made.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_familymonitoringenabled(FfiConverterInt32.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.ipv6enabled [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIpv6enabledMeta (string value) {
            // Meta half of the IPv6 key, taken as any string.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_ipv6enabled_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.ipv6enabled [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIpv6enabledValue (bool value) {
            // Value half of the IPv6 key, lowered as a bool with FfiConverterBoolean.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_ipv6enabled_value(FfiConverterBoolean.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.isloggedin [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIsloggedin (bool value) {
            // Only a bool value setter exists for this key in this class.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_isloggedin(FfiConverterBoolean.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.isonvpn [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIsonvpnMeta (string value) {
            // Meta half of the on-VPN key, taken as any string.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_isonvpn_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.isonvpn [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIsonvpnValue (bool value) {
            // Value half of the on-VPN key, lowered as a bool.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_isonvpn_value(FfiConverterBoolean.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.ispasn [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIspasnMeta (string value) {
            // Meta half of this key. Both halves take strings, so the two setters have the same
            // signature.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_ispasn_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.ispasn [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIspasnValue (string value) {
            // Value half, sent as a plain string without any format check here.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_ispasn_value(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.isp [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIspMeta (string value) {
            // Meta half of the ISP key. Both halves take strings and share a signature.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_isp_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.isp [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateIspValue (string value) {
            // Value half of the ISP key, passed through unchanged.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_isp_value(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.lastcachedate [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateLastcachedateMeta (string value) {
            // Meta half of the last-cache-date key, taken as any string.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_lastcachedate_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.lastcachedate [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateLastcachedateValue (int value) {
            // The value is lowered as a 32-bit signed int, so whatever the caller encodes must fit
            // in int range before this call.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_lastcachedate_value(FfiConverterInt32.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.lastremoteconfigsync [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateLastremoteconfigsync (int value) {
            // Takes an int and has no meta counterpart in this class. It is lowered through
            // FfiConverterInt32 like the cache-date value.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_lastremoteconfigsync(FfiConverterInt32.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.meshnetenabled [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateMeshnetenabled (bool value) {
            // Single bool setter for this key; this class defines no meta half for it.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_meshnetenabled(FfiConverterBoolean.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.protocol [meta]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateProtocolMeta (string value) {
            // Meta half of the protocol key, taken as any string. The value half below takes an
            // enum instead.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_protocol_meta(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.protocol [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateProtocolValue (BridaliaVpnConnectionProtocolCurrent value) {
            // The protocol value is restricted to the BridaliaVpnConnectionProtocolCurrent enum,
            // whereas the display protocol key accepts any string.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_protocol_value(FfiConverterTypeBridaliaVpnConnectionProtocolCurrent.INSTANCE.Lower(value), ref _status));
        }

        /**
         * Set context setter method for application.bridalia.config.currentstate.treattruthysensitivedatalikefalse [value]
         */
        public static void MooseBridaliaSetContextApplicationBridaliaConfigCurrentstateTreattruthysensitivedatalikefalse (string value) {
            // Takes a string, not a bool, and sends it unchanged through the plain string
            // converter.
            _UniffiHelpers.RustCall((ref UniffiRustCallStatus _status) => _UniFFILib.uniffi_moosebridalia_fn_func_bridalia_set_context_application_bridalia_config_currentstate_treattruthysensitivedatalikefalse(FfiConverterString.INSTANCE.Lower(value), ref _status));
        }
    }
} // bridalia
} // moose
