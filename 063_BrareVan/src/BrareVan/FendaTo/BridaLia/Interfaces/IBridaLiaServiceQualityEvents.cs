/*
 * Declares how the app reports service-quality analytics. The events cover app lifecycle (trial,
 * heartbeat, open, start), login, logout, registration, VPN connect and disconnect, server-list
 * and recommendation requests, meshnet device connections, no-net detection, server pause and
 * install status. The login, logout, register, VPN, server-request and meshnet flows each come as
 * a family of Attempt, Success, UserInterrupt and RunTimeException/RuntimeException methods. In
 * those families the method chosen, not a parameter, carries the event status. Where one status
 * can fail for different reasons, the overloads differ only in the exception-code enum type. C#
 * then picks the overload from the static type of the argument.
 */
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using BrareVan.FendaTo.BridaLia.Models;

#nullable disable

namespace BrareVan.FendaTo.BridaLia.Interfaces;

/// <summary>
/// Contract for service-quality events. Every method returns a BridaLiaAnalyticsResult, so callers
/// can see the outcome of each report.
/// </summary>
public interface IBridaLiaServiceQualityEvents
{
    /// <summary>
    /// Reports with a single int period. OpenApp and FirstOpenApp have the same one-parameter
    /// shape, and HeartBeat adds memory usage to it.
    /// </summary>
    BridaLiaAnalyticsResult StartTrial(int period);
    /// <summary>
    /// Memory usage is passed as the native MemoryUsageParams type, so its layout is defined by the
    /// moose.bridalia side.
    /// </summary>
    BridaLiaAnalyticsResult HeartBeat(int period, moose.bridalia.MemoryUsageParams memoryUsage);
    BridaLiaAnalyticsResult OpenApp(int period);
    /// <summary>
    /// Start point and finish screen use the native enums directly, so their numeric values must
    /// stay aligned with bridalia.cs.
    /// </summary>
    BridaLiaAnalyticsResult AppStart(int durationMs, EventTrigger trigger, moose.bridalia.BridaliaStartPoint startPoint, moose.bridalia.BridaliaFinishScreen finishScreen);
    /// <summary>
    /// Has the same parameter list as OpenApp, so the first-open case is told apart only by which
    /// method is called.
    /// </summary>
    BridaLiaAnalyticsResult FirstOpenApp(int period);

    // Login
    BridaLiaAnalyticsResult LoginAttempt(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    /// <summary>
    /// alteredFlowOnMelranexAccount is a three-state BridaliaOptBool rather than bool, so None can
    /// be reported when the flow is unknown.
    /// </summary>
    BridaLiaAnalyticsResult LoginSuccess(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    /// <summary>
    /// Has two overloads: this one carries no exception code, and the next adds a
    /// LoginAndRegisterExceptionCode. In both, authorizationTrigger is optional and last. A call
    /// with three arguments binds here, while a call whose fourth argument is a
    /// LoginAndRegisterExceptionCode binds to the other.
    /// </summary>
    BridaLiaAnalyticsResult LoginUserInterrupt(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    BridaLiaAnalyticsResult LoginUserInterrupt(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode, moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    /// <summary>
    /// Pairs its overloads the same way as LoginUserInterrupt: this one omits the exception code
    /// and the one below takes it.
    /// </summary>
    BridaLiaAnalyticsResult LoginRunTimeException(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    BridaLiaAnalyticsResult LoginRunTimeException(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode, moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);

    // Logout
    BridaLiaAnalyticsResult LogoutAttempt(int duration, EventTrigger trigger);
    /// <summary>
    /// Logout methods take only duration and trigger. They have none of the
    /// alteredFlowOnMelranexAccount flag or authorization trigger that login and register carry.
    /// </summary>
    BridaLiaAnalyticsResult LogoutSuccess(int duration, EventTrigger trigger);
    /// <summary>
    /// This overload also takes a LogoutExceptionCode, and it is the only logout method that
    /// carries an exception code.
    /// </summary>
    BridaLiaAnalyticsResult LogoutSuccess(int duration, EventTrigger trigger, LogoutExceptionCode exceptionCode);
    BridaLiaAnalyticsResult LogoutUserInterrupt(int duration, EventTrigger trigger);
    BridaLiaAnalyticsResult LogoutRunTimeException(int duration, EventTrigger trigger);

    // REGISTER
    BridaLiaAnalyticsResult RegisterAttempt(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    /// <summary>
    /// RegisterAttempt and RegisterSuccess have one overload each. Only the interrupt and
    /// runtime-exception variants below gain a LoginAndRegisterExceptionCode overload.
    /// </summary>
    BridaLiaAnalyticsResult RegisterSuccess(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    /// <summary>
    /// Register reuses LoginAndRegisterExceptionCode, so any code added to that enum for login is
    /// accepted here too.
    /// </summary>
    BridaLiaAnalyticsResult RegisterUserInterrupt(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    BridaLiaAnalyticsResult RegisterUserInterrupt(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode, moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    BridaLiaAnalyticsResult RegisterRunTimeException(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);
    BridaLiaAnalyticsResult RegisterRunTimeException(int duration, EventTrigger trigger, moose.bridalia.BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode, moose.bridalia.BridaliaAuthorizationTrigger? authorizationTrigger = null);

    // VPN
    BridaLiaAnalyticsResult ConnectToVpnAttempt(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int eventDuration,
        EventTrigger trigger, ServerInfo serverInfo, ServerPickerExceptionCode exceptionCode, string recommendationUuid);
    /// <summary>
    /// Unlike the other connect variants, success reports a connectionDuration alongside
    /// eventDuration and takes no exception code.
    /// </summary>
    BridaLiaAnalyticsResult ConnectToVpnSuccess(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int connectionDuration,
        int eventDuration, EventTrigger trigger, ServerInfo serverInfo, string recommendationUuid);
    /// <summary>
    /// Overloaded on the exception-code enum type. Passing an OpenVpnExceptionCode binds here, and
    /// a ServerSideExceptionCode binds to the next overload.
    /// </summary>
    BridaLiaAnalyticsResult ConnectToVpnUserInterrupt(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int eventDuration,
        EventTrigger trigger, ServerInfo serverInfo, OpenVpnExceptionCode exceptionCode, string recommendationUuid);
    BridaLiaAnalyticsResult ConnectToVpnUserInterrupt(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int eventDuration,
        EventTrigger trigger, ServerInfo serverInfo, ServerSideExceptionCode exceptionCode, string recommendationUuid);
    /// <summary>
    /// RunTimeException has three overloads that differ only in the code type: TelioExceptionCode,
    /// OpenVpnExceptionCode or ServerSideExceptionCode. A literal 0 converts implicitly to every
    /// enum, so passing 0 makes the call ambiguous.
    /// </summary>
    BridaLiaAnalyticsResult ConnectToVpnRunTimeException(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int eventDuration,
        EventTrigger trigger, ServerInfo serverInfo, TelioExceptionCode exceptionCode, string recommendationUuid);
    BridaLiaAnalyticsResult ConnectToVpnRunTimeException(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int eventDuration,
        EventTrigger trigger, ServerInfo serverInfo, OpenVpnExceptionCode exceptionCode, string recommendationUuid);
    BridaLiaAnalyticsResult ConnectToVpnRunTimeException(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int eventDuration,
        EventTrigger trigger, ServerInfo serverInfo, ServerSideExceptionCode exceptionCode, string recommendationUuid);

    // VPN disconnect
    BridaLiaAnalyticsResult DisconnectToVpnAttempt(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int connectionDuration,
        int eventDuration, EventTrigger trigger, ServerInfo serverInfo, DisconnectExceptionCode exceptionCode);
    /// <summary>
    /// All four disconnect variants share one parameter list, including connectionDuration and a
    /// DisconnectExceptionCode even on Attempt and Success. Only the method name conveys the
    /// status.
    /// </summary>
    BridaLiaAnalyticsResult DisconnectToVpnSuccess(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int connectionDuration,
        int eventDuration, EventTrigger trigger, ServerInfo serverInfo, DisconnectExceptionCode exceptionCode);
    BridaLiaAnalyticsResult DisconnectToVpnUserInterrupt(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int connectionDuration,
        int eventDuration, EventTrigger trigger, ServerInfo serverInfo, DisconnectExceptionCode exceptionCode);
    BridaLiaAnalyticsResult DisconnectToVpnRunTimeException(OptionalBool threatProtectionLiteEnabled, string connectionFunnel, int connectionDuration,
        int eventDuration, EventTrigger trigger, ServerInfo serverInfo, DisconnectExceptionCode exceptionCode);

    // Request servers
    BridaLiaAnalyticsResult RequestServersAttempt(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);
    /// <summary>
    /// Request-server events report dnsResolutionTime separately from eventDuration and take the
    /// same ApiRequestParameters in all four variants. The names here spell RuntimeException, while
    /// the login, logout, register and VPN methods spell RunTimeException.
    /// </summary>
    BridaLiaAnalyticsResult RequestServersRuntimeException(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);
    BridaLiaAnalyticsResult RequestServersUserInterrupt(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);
    BridaLiaAnalyticsResult RequestServersSuccess(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);

    // Request servers recommendation
    BridaLiaAnalyticsResult RequestServersRecommendationsAttempt(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);
    /// <summary>
    /// Uses the same parameters as the request-servers family, so only the method name separates a
    /// recommendations request from a plain server-list request.
    /// </summary>
    BridaLiaAnalyticsResult RequestServersRecommendationsRuntimeException(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);
    BridaLiaAnalyticsResult RequestServersRecommendationsUserInterrupt(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);
    BridaLiaAnalyticsResult RequestServersRecommendationsSuccess(string apiHostName, int dnsResolutionTime, int eventDuration,
        EventTrigger eventTrigger, ApiRequestParameters parameters);

    // Connect to meshnet device
    BridaLiaAnalyticsResult ConnectToMeshnetDeviceAttempt(int connectionDuration, int eventDuration, EventTrigger eventTrigger);
    /// <summary>
    /// Meshnet device events carry connection and event durations and a trigger, with no server
    /// info or exception code, for both connect and disconnect.
    /// </summary>
    BridaLiaAnalyticsResult ConnectToMeshnetDeviceSuccess(int connectionDuration, int eventDuration, EventTrigger eventTrigger);
    BridaLiaAnalyticsResult ConnectToMeshnetDeviceUserInterrupt(int connectionDuration, int eventDuration, EventTrigger eventTrigger);
    BridaLiaAnalyticsResult ConnectToMeshnetDeviceRuntimeException(int connectionDuration, int eventDuration, EventTrigger eventTrigger);

    // Disconnect from meshnet device
    BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceAttempt(int connectionDuration, int eventDuration, EventTrigger eventTrigger);
    BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceSuccess(int connectionDuration, int eventDuration, EventTrigger eventTrigger);
    BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceUserInterrupt(int connectionDuration, int eventDuration, EventTrigger eventTrigger);
    BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceRuntimeException(int connectionDuration, int eventDuration, EventTrigger eventTrigger);

    //Connectivity Check
    BridaLiaAnalyticsResult SendServiceQualityStatusNoNet(SendServiceQualityStatusNoNetContext noNetContext);

    //Servers Pause
    BridaLiaAnalyticsResult SendServiceQualityServersPause(int eventDuration, ServerInfo serverInfo, EventTrigger trigger,
        OptionalBool threatProtectionLiteEnabled, int connectionDuration, string connectionFunnel);

    // Install
    BridaLiaAnalyticsResult SendServiceQualityStatusInstall(EventStatus eventStatus, string debugJson = null);
}
