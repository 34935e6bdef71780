/*
 * Exposes a set of native functions to C# as static methods on the partial class Bridalia, each
 * forwarding to one native entry point. Each method lowers its arguments with the matching
 * FfiConverter singleton and calls the native function inside a lambda given to
 * _UniffiHelpers.RustCall, along with a RustCallStatus passed by reference. Methods that return a
 * value then lift the raw result with the converter for their return type. The methods hold no
 * state of their own, so enabled state, queued items, context values, histories and batching
 * settings live behind the native calls and are shared by all callers. The groups cover lifecycle
 * and configuration, reading and writing context values, and sending typed events.
 */
using System.Collections.Generic;
namespace moose.bridalia {
public static partial class Bridalia {
    /// <summary>
    /// Takes no arguments, so the lambda lowers nothing. The native result is lifted by the UInt32
    /// converter and returned as is, and this code never inspects or branches on it.
    /// </summary>
    public static uint MooseBridaliaDeinit() {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaDeinit(ref status)));
    }
    /// <summary>
    /// Disable and Enable below have the same shape and give the caller only the lifted uint. Any
    /// error reported through the status struct is left to RustCall, not handled here.
    /// </summary>
    public static uint MooseBridaliaDisable() {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaDisable(ref status)));
    }
    /// <summary>
    /// The only wrapper here that returns a collection: FfiConverterSequenceString lifts the native
    /// result into a List&lt;string&gt;, which is why this file imports System.Collections.Generic.
    /// </summary>
    public static List<string> MooseBridaliaDrainQueue() {
            return FfiConverterSequenceString.INSTANCE.Lift(_UniffiHelpers.RustCall(/*List<string>*/ (ref RustCallStatus status) => UniffiMooseBridaliaDrainQueue(ref status)));
    }
    /// <summary>
    /// Has the same shape as Disable, with no argument and the uint result lifted unchanged, so
    /// callers that need the outcome must read the returned value themselves.
    /// </summary>
    public static uint MooseBridaliaEnable() {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaEnable(ref status)));
    }
    /// <summary>
    /// The six FetchContext methods differ only in the native function called and the converter
    /// used to lift the result, and the converter decides the C# return type. Here the path is
    /// lowered as a string and the result is lifted as a bool.
    /// </summary>
    public static bool MooseBridaliaFetchContextBoolean(string path) {
            return FfiConverterBoolean.INSTANCE.Lift(_UniffiHelpers.RustCall(/*bool*/ (ref RustCallStatus status) => UniffiMooseBridaliaFetchContextBoolean(FfiConverterString.INSTANCE.Lower(path), ref status)));
    }
    /// <summary>
    /// Lowers path and enumName in that order, matching the native parameter order. The result is
    /// lifted with the string converter, so the caller receives a name string, not a C# enum value,
    /// and must map it itself if needed.
    /// </summary>
    public static string MooseBridaliaFetchContextEnum(string path, string enumName) {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall(/*string*/ (ref RustCallStatus status) => UniffiMooseBridaliaFetchContextEnum(FfiConverterString.INSTANCE.Lower(path), FfiConverterString.INSTANCE.Lower(enumName), ref status)));
    }
    /// <summary>
    /// Lifts the result with FfiConverterFloat, so the value comes back as a single-precision
    /// float, not a double.
    /// </summary>
    public static float MooseBridaliaFetchContextFloat(string path) {
            return FfiConverterFloat.INSTANCE.Lift(_UniffiHelpers.RustCall(/*float*/ (ref RustCallStatus status) => UniffiMooseBridaliaFetchContextFloat(FfiConverterString.INSTANCE.Lower(path), ref status)));
    }
    /// <summary>
    /// The Int32 and Int64 fetches call different native functions, so choosing between them
    /// selects a different native call, not just a wider C# type. A value read here is lifted as 32
    /// bits.
    /// </summary>
    public static int MooseBridaliaFetchContextInteger(string path) {
            return FfiConverterInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*int*/ (ref RustCallStatus status) => UniffiMooseBridaliaFetchContextInteger(FfiConverterString.INSTANCE.Lower(path), ref status)));
    }
    /// <summary>
    /// Lifts the native result with FfiConverterInt64 and returns it as a long. Use this one, not
    /// the Integer fetch, when the stored value needs 64 bits.
    /// </summary>
    public static long MooseBridaliaFetchContextLong(string path) {
            return FfiConverterInt64.INSTANCE.Lift(_UniffiHelpers.RustCall(/*long*/ (ref RustCallStatus status) => UniffiMooseBridaliaFetchContextLong(FfiConverterString.INSTANCE.Lower(path), ref status)));
    }
    /// <summary>
    /// Lowers the path and lifts the result, both with the string converter.
    /// </summary>
    public static string MooseBridaliaFetchContextString(string path) {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall(/*string*/ (ref RustCallStatus status) => UniffiMooseBridaliaFetchContextString(FfiConverterString.INSTANCE.Lower(path), ref status)));
    }
    /// <summary>
    /// Takes no arguments, and its uint result is passed back unchecked, like the other lifecycle
    /// calls.
    /// </summary>
    public static uint MooseBridaliaFlushChanges() {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaFlushChanges(ref status)));
    }
    /// <summary>
    /// Returns the consent level as a plain int through the Int32 converter, while SetConsentLevel
    /// below takes a UserConsent through its own type converter. The getter and setter therefore
    /// don't share a C# type, and comparing them needs a mapping outside this file.
    /// </summary>
    public static int MooseBridaliaGetConsentLevel() {
            return FfiConverterInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*int*/ (ref RustCallStatus status) => UniffiMooseBridaliaGetConsentLevel(ref status)));
    }
    /// <summary>
    /// Takes no arguments and lifts the native result as a string.
    /// </summary>
    public static string MooseBridaliaGetDeveloperContextKey() {
            return FfiConverterString.INSTANCE.Lift(_UniffiHelpers.RustCall(/*string*/ (ref RustCallStatus status) => UniffiMooseBridaliaGetDeveloperContextKey(ref status)));
    }
    /// <summary>
    /// Lowers its four arguments in declaration order: the event path string, the prod flag through
    /// the boolean converter, and the two callback objects. The callbacks go through their own
    /// callback converters, not the plain type converters, so native code can later reach back into
    /// these C# objects. No other method in this file takes callbacks.
    /// </summary>
    public static uint MooseBridaliaInit(string eventPath, bool prod, InitCallback init, ErrorListener error) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaInit(FfiConverterString.INSTANCE.Lower(eventPath), FfiConverterBoolean.INSTANCE.Lower(prod), FfiConverterCallbackInitCallback.INSTANCE.Lower(init), FfiConverterCallbackErrorListener.INSTANCE.Lower(error), ref status)));
    }
    /// <summary>
    /// Has no parameters, unlike SuspendPersistence below, which takes a queueSize. The uint result
    /// is lifted and returned unchanged.
    /// </summary>
    public static uint MooseBridaliaResumePersistence() {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaResumePersistence(ref status)));
    }
    /// <summary>
    /// The limit is a uint, so a negative count can't be passed from C#, and the range is 0 to
    /// 4294967295. What zero means is left to the native side.
    /// </summary>
    public static uint MooseBridaliaSetBatchingCountLimit(uint limit) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaSetBatchingCountLimit(FfiConverterUInt32.INSTANCE.Lower(limit), ref status)));
    }
    /// <summary>
    /// The interval is an unsigned 32-bit count of milliseconds, so the largest value, 4294967295
    /// ms, is about 4294967 seconds, or roughly 49.7 days.
    /// </summary>
    public static uint MooseBridaliaSetBatchingIntervalMillis(uint interval) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaSetBatchingIntervalMillis(FfiConverterUInt32.INSTANCE.Lower(interval), ref status)));
    }
    /// <summary>
    /// The JSON text is lowered as an ordinary string and is not parsed or checked on the C# side.
    /// Malformed input is only seen by the native function, and any failure reaches the caller
    /// through RustCall or the returned uint.
    /// </summary>
    public static uint MooseBridaliaSetConfig(string json) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaSetConfig(FfiConverterString.INSTANCE.Lower(json), ref status)));
    }
    /// <summary>
    /// The UserConsent value is lowered by FfiConverterTypeUserConsent, so the enum's mapping to
    /// native form is set by that converter, not by the enum's numeric value in this file.
    /// </summary>
    public static uint MooseBridaliaSetConsentLevel(UserConsent consentLevel) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaSetConsentLevel(FfiConverterTypeUserConsent.INSTANCE.Lower(consentLevel), ref status)));
    }
    /// <summary>
    /// One of six methods here that return void. RustCall is used without Lift, so the caller gets
    /// no status code, unlike the uint-returning context setters further down. A failure can only
    /// surface through RustCall's handling of the status struct.
    /// </summary>
    public static void MooseBridaliaSetDeveloperEventContextBool(string path, bool value) {
            _UniffiHelpers.RustCall((ref RustCallStatus status) => UniffiMooseBridaliaSetDeveloperEventContextBool(FfiConverterString.INSTANCE.Lower(path), FfiConverterBoolean.INSTANCE.Lower(value), ref status));
    }
    /// <summary>
    /// Same shape as the Bool setter. The value is lowered with FfiConverterFloat after the path,
    /// so argument order matters for the native call.
    /// </summary>
    public static void MooseBridaliaSetDeveloperEventContextFloat(string path, float value) {
            _UniffiHelpers.RustCall((ref RustCallStatus status) => UniffiMooseBridaliaSetDeveloperEventContextFloat(FfiConverterString.INSTANCE.Lower(path), FfiConverterFloat.INSTANCE.Lower(value), ref status));
    }
    /// <summary>
    /// Lowers the value with the Int32 converter. Use the Long variant below for values outside the
    /// 32-bit range, because this overload takes an int and can't carry them.
    /// </summary>
    public static void MooseBridaliaSetDeveloperEventContextInt(string path, int value) {
            _UniffiHelpers.RustCall((ref RustCallStatus status) => UniffiMooseBridaliaSetDeveloperEventContextInt(FfiConverterString.INSTANCE.Lower(path), FfiConverterInt32.INSTANCE.Lower(value), ref status));
    }
    /// <summary>
    /// Lowers the value with FfiConverterInt64, which makes it the 64-bit counterpart of the Int
    /// setter above.
    /// </summary>
    public static void MooseBridaliaSetDeveloperEventContextLong(string path, long value) {
            _UniffiHelpers.RustCall((ref RustCallStatus status) => UniffiMooseBridaliaSetDeveloperEventContextLong(FfiConverterString.INSTANCE.Lower(path), FfiConverterInt64.INSTANCE.Lower(value), ref status));
    }
    /// <summary>
    /// Both path and value are strings, so swapping them compiles without error and only changes
    /// what the native side receives.
    /// </summary>
    public static void MooseBridaliaSetDeveloperEventContextString(string path, string value) {
            _UniffiHelpers.RustCall((ref RustCallStatus status) => UniffiMooseBridaliaSetDeveloperEventContextString(FfiConverterString.INSTANCE.Lower(path), FfiConverterString.INSTANCE.Lower(value), ref status));
    }
    /// <summary>
    /// Forwards the directory path as a string and returns nothing. This code does not check
    /// whether the directory exists.
    /// </summary>
    public static void MooseBridaliaSetTemporaryFileDirectory(string path) {
            _UniffiHelpers.RustCall((ref RustCallStatus status) => UniffiMooseBridaliaSetTemporaryFileDirectory(FfiConverterString.INSTANCE.Lower(path), ref status));
    }
    /// <summary>
    /// The queueSize is lowered as a uint and is the only argument. ResumePersistence takes none,
    /// so nothing on the C# side connects the two calls.
    /// </summary>
    public static uint MooseBridaliaSuspendPersistence(uint queueSize) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaSuspendPersistence(FfiConverterUInt32.INSTANCE.Lower(queueSize), ref status)));
    }
    /// <summary>
    /// The interval here is a ulong lowered by FfiConverterUInt64, wider than the uint used by
    /// SetBatchingIntervalMillis, so the two can't share a variable without a conversion.
    /// </summary>
    public static uint MooseBridaliaTestOnlySetSelfAnalyticsInterval(ulong interval) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiMooseBridaliaTestOnlySetSelfAnalyticsInterval(FfiConverterUInt64.INSTANCE.Lower(interval), ref status)));
    }
    /// <summary>
    /// This method and the two after it act on the history kept for the active-screen context
    /// value, which is set by
    /// BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveScreenValue.
    /// </summary>
    public static uint BridaliaHistoryClearContextApplicationBridaliaConfigCurrentStateActiveScreenValue() {
            // Takes no arguments, so it acts on the whole stored history, not on one entry.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaHistoryClearContextApplicationBridaliaConfigCurrentStateActiveScreenValue(ref status)));
    }
    /// <summary>
    /// Capacity is a ulong lowered by FfiConverterUInt64, so a negative capacity can't be passed
    /// from C#.
    /// </summary>
    public static uint BridaliaHistorySetCapacityContextApplicationBridaliaConfigCurrentStateActiveScreenValue(ulong capacity) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaHistorySetCapacityContextApplicationBridaliaConfigCurrentStateActiveScreenValue(FfiConverterUInt64.INSTANCE.Lower(capacity), ref status)));
    }
    /// <summary>
    /// Unlike capacity above, the squash length is a signed long lowered by FfiConverterInt64, so
    /// negative values reach the native side unchanged. The two can't be swapped without an
    /// explicit cast.
    /// </summary>
    public static uint BridaliaHistorySetSquashLenContextApplicationBridaliaConfigCurrentStateActiveScreenValue(long len) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaHistorySetSquashLenContextApplicationBridaliaConfigCurrentStateActiveScreenValue(FfiConverterInt64.INSTANCE.Lower(len), ref status)));
    }
    /// <summary>
    /// The JSON value and debugJson are lowered as raw strings, and the developer context paths as
    /// a sequence of strings. When debugJson is omitted, the default is lowered like any other
    /// string rather than skipped.
    /// </summary>
    public static uint BridaliaSendDebuggerExceptionHandlingCatchException(string arbitraryJsonValue, List<string> developerContextPaths, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendDebuggerExceptionHandlingCatchException(FfiConverterString.INSTANCE.Lower(arbitraryJsonValue), FfiConverterSequenceString.INSTANCE.Lower(developerContextPaths), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Takes the same three parameters in the same order as the exception method above, and calls a
    /// different native function.
    /// </summary>
    public static uint BridaliaSendDebuggerLoggingLog(string arbitraryJsonValue, List<string> developerContextPaths, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendDebuggerLoggingLog(FfiConverterString.INSTANCE.Lower(arbitraryJsonValue), FfiConverterSequenceString.INSTANCE.Lower(developerContextPaths), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Takes no endpoint name, so a third positional string binds to debugJson. Passing an endpoint
    /// name here by mistake compiles and is sent as debug JSON.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestCurrentUser(EventParams eventParams, ApiRequestParams apiRequestParams, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestCurrentUser(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Adds apiEndpointName between the two parameter records and debugJson, so here a third
    /// positional string is the endpoint name and debugJson keeps its default.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestServers(EventParams eventParams, ApiRequestParams apiRequestParams, string apiEndpointName, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestServers(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(apiEndpointName), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Takes the same parameters as the Servers request above, endpoint name included, but calls a
    /// different native function.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestServersRecommendations(EventParams eventParams, ApiRequestParams apiRequestParams, string apiEndpointName, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestServersRecommendations(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(apiEndpointName), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Has no endpoint name, like CurrentUser, so the third string argument is debugJson.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestServersTechnologyConfiguration(EventParams eventParams, ApiRequestParams apiRequestParams, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestServersTechnologyConfiguration(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Has the same three-parameter shape as the other request methods that take no endpoint name,
    /// and differs from them only in the native function it calls.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestServiceCredentials(EventParams eventParams, ApiRequestParams apiRequestParams, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestServiceCredentials(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Has the same argument shape as the credentials request. The EventParams and ApiRequestParams
    /// records are lowered by their own type converters.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestTokenCreation(EventParams eventParams, ApiRequestParams apiRequestParams, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestTokenCreation(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Has the same shape as the token creation request. Only the native entry point changes.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestTokenRenew(EventParams eventParams, ApiRequestParams apiRequestParams, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestTokenRenew(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Takes the same two records and optional debugJson as the other request methods without an
    /// endpoint name.
    /// </summary>
    public static uint BridaliaSendServiceQualityApiRequestRequestUserServices(EventParams eventParams, ApiRequestParams apiRequestParams, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityApiRequestRequestUserServices(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeApiRequestParams.INSTANCE.Lower(apiRequestParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// The BridaliaOptBool parameter goes through its own type converter, not the boolean one, so it
    /// can carry more than two states. The nullable authorizationTrigger goes through the optional
    /// converter, so null is sent as an absent value rather than rejected.
    /// </summary>
    public static uint BridaliaSendServiceQualityAuthorizationLogin(EventParams eventParams, BridaliaOptBool isAlteredFlowOnMelranexAccount, int exceptionCode, BridaliaAuthorizationTrigger? authorizationTrigger, string debugJson = "") {
            // The int exceptionCode is lowered after the flag and before the optional trigger, and
            // this positional order has to match the native signature.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityAuthorizationLogin(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeBridaliaOptBool.INSTANCE.Lower(isAlteredFlowOnMelranexAccount), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalTypeBridaliaAuthorizationTrigger.INSTANCE.Lower(authorizationTrigger), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityAuthorizationLogout(EventParams eventParams, int exceptionCode, string debugJson = "") {
            // Has no BridaliaOptBool flag and no trigger, only the event record, an int exception
            // code and debugJson.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityAuthorizationLogout(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// Registration takes the same argument shapes as login. Both pass the optional trigger and the
    /// BridaliaOptBool flag the same way.
    /// </summary>
    public static uint BridaliaSendServiceQualityAuthorizationRegister(EventParams eventParams, BridaliaOptBool isAlteredFlowOnMelranexAccount, int exceptionCode, BridaliaAuthorizationTrigger? authorizationTrigger, string debugJson = "") {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityAuthorizationRegister(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeBridaliaOptBool.INSTANCE.Lower(isAlteredFlowOnMelranexAccount), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterOptionalTypeBridaliaAuthorizationTrigger.INSTANCE.Lower(authorizationTrigger), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityErrorHandlingCatchError(int errorCode, string errorName, string debugJson = "") {
            // The only service-quality method here without EventParams. It sends an int code and a
            // free-text name, both lowered directly.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityErrorHandlingCatchError(FfiConverterInt32.INSTANCE.Lower(errorCode), FfiConverterString.INSTANCE.Lower(errorName), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityServersConnect(EventParams eventParams, TargetConnectionParams targetConnectionParams, TargetConnectionAdditionalParams targetConnectionAdditionalParams, ConnectionParams connectionParams, BridaliaOptBool threatProtectionLiteEnabled, int exceptionCode, string recommendationUuid, string debugJson = "") {
            // Takes eight parameters, the most of any wrapper here, each lowered in declaration
            // order by its own converter. exceptionCode, recommendationUuid and debugJson come
            // last, and the UUID is passed as a plain string with no format check on the C# side.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityServersConnect(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeTargetConnectionParams.INSTANCE.Lower(targetConnectionParams), FfiConverterTypeTargetConnectionAdditionalParams.INSTANCE.Lower(targetConnectionAdditionalParams), FfiConverterTypeConnectionParams.INSTANCE.Lower(connectionParams), FfiConverterTypeBridaliaOptBool.INSTANCE.Lower(threatProtectionLiteEnabled), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(recommendationUuid), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityServersConnectToMeshnetDevice(EventParams eventParams, int connectionDuration, int exceptionCode, string debugJson = "") {
            // connectionDuration and exceptionCode are adjacent ints, so swapping them compiles
            // silently and sends the wrong values. The duration unit is not set by this code.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityServersConnectToMeshnetDevice(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterInt32.INSTANCE.Lower(connectionDuration), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityServersDisconnect(EventParams eventParams, TargetConnectionParams targetConnectionParams, ConnectionParams connectionParams, int connectionDuration, int exceptionCode, string debugJson = "") {
            // Unlike Connect, takes no additional-params record and no threat-protection flag, but
            // adds connectionDuration. The two adjacent ints have the same swap risk as the
            // meshnet methods.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityServersDisconnect(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeTargetConnectionParams.INSTANCE.Lower(targetConnectionParams), FfiConverterTypeConnectionParams.INSTANCE.Lower(connectionParams), FfiConverterInt32.INSTANCE.Lower(connectionDuration), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityServersDisconnectFromMeshnetDevice(EventParams eventParams, int connectionDuration, int exceptionCode, string debugJson = "") {
            // Has the same signature as the meshnet connect method above, and calls its own native
            // function.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityServersDisconnectFromMeshnetDevice(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterInt32.INSTANCE.Lower(connectionDuration), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityServersPause(EventParams eventParams, TargetConnectionParams targetConnectionParams, ConnectionOnPauseParams connectionOnPauseParams, int exceptionCode, string debugJson = "") {
            // Uses ConnectionOnPauseParams in place of ConnectionParams, with its own converter,
            // so the two records are not interchangeable here.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityServersPause(FfiConverterTypeEventParams.INSTANCE.Lower(eventParams), FfiConverterTypeTargetConnectionParams.INSTANCE.Lower(targetConnectionParams), FfiConverterTypeConnectionOnPauseParams.INSTANCE.Lower(connectionOnPauseParams), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityStatusAppStart(int eventDuration, BridaliaEventTrigger eventTrigger, BridaliaStartPoint startPoint, BridaliaFinishScreen finishScreen, string debugJson = "") {
            // Takes no EventParams. An int duration is followed by three enum values, each lowered
            // by its own type converter in declaration order.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityStatusAppStart(FfiConverterInt32.INSTANCE.Lower(eventDuration), FfiConverterTypeBridaliaEventTrigger.INSTANCE.Lower(eventTrigger), FfiConverterTypeBridaliaStartPoint.INSTANCE.Lower(startPoint), FfiConverterTypeBridaliaFinishScreen.INSTANCE.Lower(finishScreen), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityStatusFirstOpenApp(int period, string debugJson = "") {
            // Takes a single int period and debugJson. OpenApp and StartTrial below have this same
            // signature and differ only in the native function.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityStatusFirstOpenApp(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityStatusHeartbeat(int period, MemoryUsageParams memoryUsageParams, string debugJson = "") {
            // Adds a MemoryUsageParams record after the period, lowered by its type converter.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityStatusHeartbeat(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterTypeMemoryUsageParams.INSTANCE.Lower(memoryUsageParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityStatusInstall(BridaliaEventStatus eventStatus, string debugJson = "") {
            // Sends only an event status enum, lowered by FfiConverterTypeBridaliaEventStatus,
            // plus debugJson.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityStatusInstall(FfiConverterTypeBridaliaEventStatus.INSTANCE.Lower(eventStatus), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityStatusNoNet(NoNetParams noNetParams, int exceptionCode, string debugJson = "") {
            // Takes a NoNetParams record in place of EventParams, followed by the int exception
            // code.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityStatusNoNet(FfiConverterTypeNoNetParams.INSTANCE.Lower(noNetParams), FfiConverterInt32.INSTANCE.Lower(exceptionCode), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityStatusOpenApp(int period, string debugJson = "") {
            // Has the same shape as FirstOpenApp, an int period and debugJson.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityStatusOpenApp(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityStatusStartTrial(int period, string debugJson = "") {
            // Has the same shape as the other period-only status methods.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityStatusStartTrial(FfiConverterInt32.INSTANCE.Lower(period), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendServiceQualityTpFileScannerCheckFile(BridaliaEventTrigger eventTrigger, string fileNameHash, string scanId, BridaliaScanStatus scanStatus, BridaliaDeletionStatus? deletionStatus, string debugJson = "") {
            // scanStatus is required, but deletionStatus is nullable and goes through the optional
            // converter, so null is sent as an absent value. The file name hash and scan id are
            // adjacent strings with no format check, so swapping them compiles.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendServiceQualityTpFileScannerCheckFile(FfiConverterTypeBridaliaEventTrigger.INSTANCE.Lower(eventTrigger), FfiConverterString.INSTANCE.Lower(fileNameHash), FfiConverterString.INSTANCE.Lower(scanId), FfiConverterTypeBridaliaScanStatus.INSTANCE.Lower(scanStatus), FfiConverterOptionalTypeBridaliaDeletionStatus.INSTANCE.Lower(deletionStatus), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendUserInterfaceNotificationsClose(NotificationParams notificationParams, string debugJson = "") {
            // The three notification methods share one shape, a NotificationParams record plus
            // debugJson, and differ only in the native function called.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendUserInterfaceNotificationsClose(FfiConverterTypeNotificationParams.INSTANCE.Lower(notificationParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendUserInterfaceNotificationsOpen(NotificationParams notificationParams, string debugJson = "") {
            // Has the same shape as the close notification, and the record is lowered by
            // FfiConverterTypeNotificationParams.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendUserInterfaceNotificationsOpen(FfiConverterTypeNotificationParams.INSTANCE.Lower(notificationParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendUserInterfaceNotificationsShow(NotificationParams notificationParams, string debugJson = "") {
            // Has the same shape as the other notification methods.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendUserInterfaceNotificationsShow(FfiConverterTypeNotificationParams.INSTANCE.Lower(notificationParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendUserInterfaceUiItemsClick(UiItemsParams uiItemsParams, string debugJson = "") {
            // The three UI item methods each take a UiItemsParams record and debugJson, and differ
            // only in the native function called.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendUserInterfaceUiItemsClick(FfiConverterTypeUiItemsParams.INSTANCE.Lower(uiItemsParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendUserInterfaceUiItemsHover(UiItemsParams uiItemsParams, string debugJson = "") {
            // Has the same shape as the click method above.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendUserInterfaceUiItemsHover(FfiConverterTypeUiItemsParams.INSTANCE.Lower(uiItemsParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    public static uint BridaliaSendUserInterfaceUiItemsShow(UiItemsParams uiItemsParams, string debugJson = "") {
            // Has the same shape as the other UI item methods.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSendUserInterfaceUiItemsShow(FfiConverterTypeUiItemsParams.INSTANCE.Lower(uiItemsParams), FfiConverterString.INSTANCE.Lower(debugJson), ref status)));
    }
    /// <summary>
    /// The Meta setters take free text, while the matching Value setter for the network interface
    /// takes a typed BridaliaNetworkInterfaceType.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceMeta(string value) {
            // The value is lowered unchanged with the string converter, so this code does not
            // constrain its content.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceMeta(FfiConverterString.INSTANCE.Lower(value), ref status)));
    }
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceValue(BridaliaNetworkInterfaceType value) {
            // The typed value is lowered by FfiConverterTypeBridaliaNetworkInterfaceType, so only
            // values of that enum type can be passed.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSetContextApplicationBridaliaConfigCurrentStateActiveNetworkInterfaceValue(FfiConverterTypeBridaliaNetworkInterfaceType.INSTANCE.Lower(value), ref status)));
    }
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveScreenMeta(string value) {
            // Sets the free-text meta companion of the active-screen value, lowered as a string.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSetContextApplicationBridaliaConfigCurrentStateActiveScreenMeta(FfiConverterString.INSTANCE.Lower(value), ref status)));
    }
    /// <summary>
    /// The active-screen value is a plain string, and it is the value whose history the
    /// BridaliaHistory methods manage.
    /// </summary>
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateActiveScreenValue(string value) {
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSetContextApplicationBridaliaConfigCurrentStateActiveScreenValue(FfiConverterString.INSTANCE.Lower(value), ref status)));
    }
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateDedicatedServerEnabled(bool value) {
            // A plain bool lowered by FfiConverterBoolean. The uint result is lifted and returned
            // like the other context setters, unlike the void developer context setters.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSetContextApplicationBridaliaConfigCurrentStateDedicatedServerEnabled(FfiConverterBoolean.INSTANCE.Lower(value), ref status)));
    }
    public static uint BridaliaSetContextApplicationBridaliaConfigCurrentStateDisplayProtocol(string value) {
            // Takes the protocol as a free string, not an enum type like the network interface
            // value, so no set of allowed values is enforced on the C# side.
            return FfiConverterUInt32.INSTANCE.Lift(_UniffiHelpers.RustCall(/*uint*/ (ref RustCallStatus status) => UniffiBridaliaSetContextApplicationBridaliaConfigCurrentStateDisplayProtocol(FfiConverterString.INSTANCE.Lower(value), ref status)));
    }
} // Bridalia
} // moose.bridalia
