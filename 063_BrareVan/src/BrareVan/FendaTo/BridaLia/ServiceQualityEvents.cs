/*
 * Reports service-quality events to the moose.bridalia bindings: app status, login, logout,
 * registration, VPN connect and disconnect, server list requests, meshnet device links,
 * no-network, pause and install. Each public method first builds the binding's parameter objects.
 * These are usually an EventParams with a fixed status plus CastHelpers conversions of the
 * caller's values. It then appends the JSON of the automation data context read at call time from
 * the one injected provider, calls a single static send function, and hands the return value to
 * AnalyticsResultHelper.ParseResult. Overloads that take a typed exception-code enum cast it to
 * int and forward to a private int overload, so each status has one body that builds the call. The
 * provider is the only shared state, and calls are independent of each other, so no call order is
 * required.
 */
using BrareVan.FendaTo.Core;
using BrareVan.FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.FendaTo.BridaLia.Enums.ExceptionCodes;
using BrareVan.FendaTo.BridaLia.Extensions;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Internal;
using AnalyticsResultHelper = BrareVan.FendaTo.Core.AnalyticsResultHelper;
using BrareVan.FendaTo.BridaLia.Models;
using moose.bridalia;

namespace BrareVan.FendaTo.BridaLia;

/// <summary>
/// Sends each service-quality event through the Bridalia bindings and turns the returned value
/// into a BridaLiaAnalyticsResult with AnalyticsResultHelper.ParseResult. Each public method
/// fixes the event status itself, so callers pick the outcome by choosing the method, not by
/// passing a status.
/// </summary>
public class ServiceQualityEvents : IBridaLiaServiceQualityEvents
{
    /// <summary>
    /// Read on every send rather than once: each method calls GetAutomationDataContext afresh and
    /// serializes it with ToJson. The JSON therefore reflects the context as it is when the event
    /// fires, not when this object was built.
    /// </summary>
    private readonly IAutomationDataContextProvider _automationDataContextProvider;

    /// <summary>
    /// Only stores the provider; nothing is read from it here. A context that changes after
    /// construction is still picked up, because every send fetches it again.
    /// </summary>
    public ServiceQualityEvents(IAutomationDataContextProvider automationDataContextProvider)
    {
        _automationDataContextProvider = automationDataContextProvider;
    }

    /// <summary>
    /// Passes period straight to the binding with no EventParams wrapper and no status. Only the
    /// integer and the context JSON are sent, so StartTrial(7) sends 7 plus the current context.
    /// </summary>
    public BridaLiaAnalyticsResult StartTrial(int period)
    {
        // The binding's return value goes into ParseResult unchanged; whatever ParseResult does
        // with an unexpected value is what the caller gets back.
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityStatusStartTrial(
                period,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// The only method here that sends through BridaliaTracker instead of Bridalia. memoryUsage is
    /// handed over exactly as the caller built it, with no CastHelpers conversion, between period
    /// and the context JSON.
    /// </summary>
    public BridaLiaAnalyticsResult HeartBeat(int period, MemoryUsageParams memoryUsage)
    {
        return AnalyticsResultHelper.ParseResult(
            BridaliaTracker.BridaliaSendServiceQualityStatusHeartbeat(
                period,
                memoryUsage,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Same shape as StartTrial and FirstOpenApp: a bare integer plus the context JSON, with no
    /// status and no exception code.
    /// </summary>
    public BridaLiaAnalyticsResult OpenApp(int period)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityStatusOpenApp(
                period,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Only trigger goes through CastHelpers.CastEventTrigger. startPoint and finishScreen are
    /// already binding types and pass through as they are. durationMs is sent as the first argument
    /// with no status attached, so one call reports one finished start.
    /// </summary>
    public BridaLiaAnalyticsResult AppStart(int durationMs, EventTrigger trigger, BridaliaStartPoint startPoint, BridaliaFinishScreen finishScreen)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityStatusAppStart(
                durationMs,
                CastHelpers.CastEventTrigger(trigger),
                startPoint,
                finishScreen,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Sends period and the context JSON to its own binding; the method does not check whether this
    /// is really the first open, so callers decide when to call it.
    /// </summary>
    public BridaLiaAnalyticsResult FirstOpenApp(int period)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityStatusFirstOpenApp(
                period,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// The login attempt always sends -1 in the exception-code slot, and no overload accepts a
    /// code. When authorizationTrigger is omitted it defaults to null and is passed on as null; the
    /// nullable slot is kept in the binding call rather than dropped.
    /// </summary>
    public BridaLiaAnalyticsResult LoginAttempt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        // The login binding takes, in this order, EventParams, the altered-flow flag, the
        // exception code, the authorization trigger and the context JSON. The logout binding lacks
        // the two middle account slots, so login changes cannot be copied there blindly.
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogin(
                new EventParams(
                    duration,
                    BridaliaEventStatus.Attempt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                -1,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Identical to LoginAttempt except that EventParams carries BridaliaEventStatus.Success; the
    /// exception code stays fixed at -1.
    /// </summary>
    public BridaLiaAnalyticsResult LoginSuccess(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogin(
                new EventParams(
                    duration,
                    BridaliaEventStatus.Success,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                -1,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Accepts a typed LoginAndRegisterExceptionCode and forwards its underlying integer. For
    /// example, a member whose value is 3 reaches the binding as 3 in the exception-code slot.
    /// </summary>
    public BridaLiaAnalyticsResult LoginUserInterrupt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        // The (int) cast is what makes this bind to the private int overload. Without it the call
        // would match this same public method exactly and recurse until the stack overflows.
        return LoginUserInterrupt(duration, trigger, alteredFlowOnMelranexAccount, (int)exceptionCode, authorizationTrigger);
    }

    /// <summary>
    /// The variant without a code forwards -1. A literal -1 has no implicit conversion to the enum,
    /// so the call can only bind to the private int overload.
    /// </summary>
    public BridaLiaAnalyticsResult LoginUserInterrupt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        // authorizationTrigger is passed on explicitly because the private overload has no default
        // for it; omitting it here would not compile.
        return LoginUserInterrupt(duration, trigger, alteredFlowOnMelranexAccount, -1, authorizationTrigger);
    }

    /// <summary>
    /// Shared body for both public LoginUserInterrupt overloads, and the only place that builds a
    /// login event with FailureDueToUserInterrupt. A change to this event's shape needs to be made
    /// just here.
    /// </summary>
    private BridaLiaAnalyticsResult LoginUserInterrupt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        int exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger)
    {
        // Argument order matches LoginAttempt; only the status and the forwarded exceptionCode
        // differ.
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogin(
                new EventParams(
                    duration,
                    BridaliaEventStatus.FailureDueToUserInterrupt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                exceptionCode,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// The overload without a code sends -1, the same value the Attempt and Success login methods
    /// use.
    /// </summary>
    public BridaLiaAnalyticsResult LoginRunTimeException(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        return LoginRunTimeException(duration, trigger, alteredFlowOnMelranexAccount, -1, authorizationTrigger);
    }

    /// <summary>
    /// The typed code is cast to int and sent as its numeric value; the enum type itself is not
    /// carried to the binding.
    /// </summary>
    public BridaLiaAnalyticsResult LoginRunTimeException(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        // As in LoginUserInterrupt, the (int) cast is what keeps this from calling itself
        // recursively.
        return LoginRunTimeException(duration, trigger, alteredFlowOnMelranexAccount, (int)exceptionCode, authorizationTrigger);
    }

    /// <summary>
    /// Shared body for both public LoginRunTimeException overloads; it differs from the
    /// user-interrupt body only in using BridaliaEventStatus.FailureDueToRuntimeException.
    /// </summary>
    private BridaLiaAnalyticsResult LoginRunTimeException(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        int exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogin(
                new EventParams(
                    duration,
                    BridaliaEventStatus.FailureDueToRuntimeException,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                exceptionCode,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Logout has no alteredFlowOnMelranexAccount or authorizationTrigger slot. Only the event
    /// parameters, the exception code and the context are sent.
    /// </summary>
    public BridaLiaAnalyticsResult LogoutAttempt(int duration, EventTrigger trigger)
    {
        // The attempt always sends -1 as its code, and there is no logout attempt overload that
        // takes a LogoutExceptionCode.
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogout(
                new EventParams(
                    duration,
                    BridaliaEventStatus.Attempt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Forwards -1 when no code is given. LogoutSuccess is the only logout status that can carry a
    /// LogoutExceptionCode; the other three always send -1.
    /// </summary>
    public BridaLiaAnalyticsResult LogoutSuccess(int duration, EventTrigger trigger)
    {
        return LogoutSuccess(duration, trigger, -1);
    }

    /// <summary>
    /// Casts the LogoutExceptionCode to its underlying int; the cast steers the call to the private
    /// overload instead of back to this one.
    /// </summary>
    public BridaLiaAnalyticsResult LogoutSuccess(int duration, EventTrigger trigger, LogoutExceptionCode exceptionCode)
    {
        return LogoutSuccess(duration, trigger, (int)exceptionCode);
    }

    /// <summary>
    /// Shared body for both public LogoutSuccess overloads. It builds EventParams with Success and
    /// places the code between EventParams and the context JSON, as the logout binding expects.
    /// </summary>
    private BridaLiaAnalyticsResult LogoutSuccess(int duration, EventTrigger trigger, int exceptionCode)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogout(
                new EventParams(
                    duration,
                    BridaliaEventStatus.Success,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                exceptionCode,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Sends FailureDueToUserInterrupt with a fixed -1; no overload accepts a code for this status.
    /// </summary>
    public BridaLiaAnalyticsResult LogoutUserInterrupt(int duration, EventTrigger trigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogout(
                new EventParams(
                    duration,
                    BridaliaEventStatus.FailureDueToUserInterrupt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Sends FailureDueToRuntimeException with a fixed -1; no overload accepts a code for this
    /// status.
    /// </summary>
    public BridaLiaAnalyticsResult LogoutRunTimeException(int duration, EventTrigger trigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationLogout(
                new EventParams(
                    duration,
                    BridaliaEventStatus.FailureDueToRuntimeException,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Mirrors LoginAttempt but calls the register binding: same argument order, fixed -1 code, and
    /// a nullable authorizationTrigger defaulting to null.
    /// </summary>
    public BridaLiaAnalyticsResult RegisterAttempt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationRegister(
                new EventParams(
                    duration,
                    BridaliaEventStatus.Attempt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                -1,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Mirrors LoginSuccess against the register binding; only the status differs from
    /// RegisterAttempt.
    /// </summary>
    public BridaLiaAnalyticsResult RegisterSuccess(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationRegister(
                new EventParams(
                    duration,
                    BridaliaEventStatus.Success,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                -1,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Shares LoginAndRegisterExceptionCode with the login methods, so the same numeric codes are
    /// used for both flows.
    /// </summary>
    public BridaLiaAnalyticsResult RegisterUserInterrupt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        // The (int) cast selects the private overload; dropping it would make this method call
        // itself.
        return RegisterUserInterrupt(duration, trigger, alteredFlowOnMelranexAccount, (int)exceptionCode, authorizationTrigger);
    }

    public BridaLiaAnalyticsResult RegisterUserInterrupt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        // The overload without a code sends -1, which binds to the int overload because -1 does
        // not convert implicitly to the enum.
        return RegisterUserInterrupt(duration, trigger, alteredFlowOnMelranexAccount, -1, authorizationTrigger);
    }

    /// <summary>
    /// Shared body for both public RegisterUserInterrupt overloads, built with
    /// FailureDueToUserInterrupt.
    /// </summary>
    private BridaLiaAnalyticsResult RegisterUserInterrupt(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        int exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationRegister(
                new EventParams(
                    duration,
                    BridaliaEventStatus.FailureDueToUserInterrupt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                exceptionCode,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Forwards -1 as the code, matching the other register methods that take none.
    /// </summary>
    public BridaLiaAnalyticsResult RegisterRunTimeException(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        return RegisterRunTimeException(duration, trigger, alteredFlowOnMelranexAccount, -1, authorizationTrigger);
    }

    /// <summary>
    /// Casts the typed code to int before forwarding; the numeric value is all the binding
    /// receives.
    /// </summary>
    public BridaLiaAnalyticsResult RegisterRunTimeException(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        LoginAndRegisterExceptionCode exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger = null)
    {
        return RegisterRunTimeException(duration, trigger, alteredFlowOnMelranexAccount, (int)exceptionCode, authorizationTrigger);
    }

    /// <summary>
    /// Shared body for both public RegisterRunTimeException overloads, built with
    /// FailureDueToRuntimeException.
    /// </summary>
    private BridaLiaAnalyticsResult RegisterRunTimeException(
        int duration,
        EventTrigger trigger,
        BridaliaOptBool alteredFlowOnMelranexAccount,
        int exceptionCode,
        BridaliaAuthorizationTrigger? authorizationTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityAuthorizationRegister(
                new EventParams(
                    duration,
                    BridaliaEventStatus.FailureDueToRuntimeException,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                alteredFlowOnMelranexAccount,
                exceptionCode,
                authorizationTrigger,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// The only public connect-attempt entry point, and it requires a ServerPickerExceptionCode;
    /// there is no variant that sends -1.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToVpnAttempt(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        ServerPickerExceptionCode exceptionCode,
        string recommendationUuid)
    {
        // Casting to int routes to the private overload below rather than back into this method.
        return ConnectToVpnAttempt(threatProtectionLiteEnabled, connectionFunnel, eventDuration, trigger, serverInfo, (int)exceptionCode, recommendationUuid);
    }

    /// <summary>
    /// Holds the one connect-attempt body. It is kept private so that callers must go through an
    /// enum-typed overload, which fixes which exception-code family an attempt may carry.
    /// </summary>
    private BridaLiaAnalyticsResult ConnectToVpnAttempt(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        int exceptionCode,
        string recommendationUuid)
    {
        // serverInfo is converted three times: to target connection params, to additional target
        // params, and, together with connectionFunnel, to connection params. connectionFunnel
        // reaches only that last object, and recommendationUuid is forwarded as given.
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Attempt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToTargetConnectionAdditionalParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                exceptionCode,
                recommendationUuid,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// No exception code is accepted; the connect binding receives -1 in that slot for every
    /// success.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToVpnSuccess(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int connectionDuration,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        string recommendationUuid)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Success,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToTargetConnectionAdditionalParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                -1,
                recommendationUuid,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Takes an OpenVpnExceptionCode; it is one of two public user-interrupt overloads that differ
    /// only in the enum type of the code.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToVpnUserInterrupt(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        OpenVpnExceptionCode exceptionCode,
        string recommendationUuid)
    {
        return ConnectToVpnUserInterrupt(threatProtectionLiteEnabled, connectionFunnel, eventDuration, trigger, serverInfo, (int)exceptionCode, recommendationUuid);
    }

    /// <summary>
    /// Takes a ServerSideExceptionCode instead. Both overloads reduce to an int before sending, so
    /// two codes from different families with the same numeric value reach the binding identically.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToVpnUserInterrupt(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        ServerSideExceptionCode exceptionCode,
        string recommendationUuid)
    {
        return ConnectToVpnUserInterrupt(threatProtectionLiteEnabled, connectionFunnel, eventDuration, trigger, serverInfo, (int)exceptionCode, recommendationUuid);
    }

    /// <summary>
    /// Shared body for both user-interrupt overloads, differing from the attempt body only in using
    /// FailureDueToUserInterrupt.
    /// </summary>
    private BridaLiaAnalyticsResult ConnectToVpnUserInterrupt(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        int exceptionCode,
        string recommendationUuid)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToUserInterrupt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToTargetConnectionAdditionalParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                exceptionCode,
                recommendationUuid,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// First of three runtime-exception overloads; each accepts a different exception-code enum and
    /// casts it to int.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToVpnRunTimeException(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        OpenVpnExceptionCode exceptionCode,
        string recommendationUuid)
    {
        return ConnectToVpnRunTimeException(threatProtectionLiteEnabled, connectionFunnel, eventDuration, trigger, serverInfo, (int)exceptionCode, recommendationUuid);
    }

    /// <summary>
    /// Accepts a TelioExceptionCode; the enum family is lost at the cast, so only its numeric value
    /// is reported.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToVpnRunTimeException(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        TelioExceptionCode exceptionCode,
        string recommendationUuid)
    {
        return ConnectToVpnRunTimeException(threatProtectionLiteEnabled, connectionFunnel, eventDuration, trigger, serverInfo, (int)exceptionCode, recommendationUuid);
    }

    /// <summary>
    /// Accepts a ServerSideExceptionCode; overload resolution on the enum type picks among the
    /// three public variants at compile time.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToVpnRunTimeException(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        ServerSideExceptionCode exceptionCode,
        string recommendationUuid)
    {
        return ConnectToVpnRunTimeException(threatProtectionLiteEnabled, connectionFunnel, eventDuration, trigger, serverInfo, (int)exceptionCode, recommendationUuid);
    }

    /// <summary>
    /// Shared body for the three runtime-exception overloads, built with
    /// FailureDueToRuntimeException.
    /// </summary>
    private BridaLiaAnalyticsResult ConnectToVpnRunTimeException(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        int exceptionCode,
        string recommendationUuid)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToRuntimeException,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToTargetConnectionAdditionalParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                CastHelpers.CastOptionalBool(threatProtectionLiteEnabled),
                exceptionCode,
                recommendationUuid,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Disconnect uses two of the three serverInfo conversions, leaving out the additional target
    /// params, and sends connectionDuration after the connection params. The
    /// DisconnectExceptionCode is cast inline, and every disconnect status requires one.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectToVpnAttempt(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int connectionDuration,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        DisconnectExceptionCode exceptionCode)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Attempt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                connectionDuration,
                (int)exceptionCode,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Same arguments as DisconnectToVpnAttempt; only the status is Success, and a caller-supplied
    /// code is still sent.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectToVpnSuccess(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int connectionDuration,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        DisconnectExceptionCode exceptionCode)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Success,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                connectionDuration,
                (int)exceptionCode,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Same arguments as the other disconnect methods with FailureDueToUserInterrupt.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectToVpnUserInterrupt(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int connectionDuration,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        DisconnectExceptionCode exceptionCode)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToUserInterrupt,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                connectionDuration,
                (int)exceptionCode,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Same arguments as the other disconnect methods with FailureDueToRuntimeException; the four
    /// disconnect bodies differ only in their status.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectToVpnRunTimeException(
        OptionalBool threatProtectionLiteEnabled,
        string connectionFunnel,
        int connectionDuration,
        int eventDuration,
        EventTrigger trigger,
        ServerInfo serverInfo,
        DisconnectExceptionCode exceptionCode)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnect(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToRuntimeException,
                    CastHelpers.CastEventTrigger(trigger)
                ),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                CastHelpers.ServerInfoToConnectionParams(serverInfo, connectionFunnel),
                connectionDuration,
                (int)exceptionCode,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// ToApiRequestParams merges the caller's parameters with apiHostName and dnsResolutionTime
    /// into one object. In this binding the context JSON is not the last argument; an empty string
    /// follows it.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersAttempt(
        string apiHostName,
        int dnsResolutionTime,
        int eventDuration,
        EventTrigger eventTrigger,
        ApiRequestParameters parameters
    )
    {
        // The argument order here is EventParams, API request params, context JSON, then an empty
        // string, unlike the connect and login bindings, where the context comes last.
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServers(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Attempt,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Same arguments as RequestServersAttempt, differing only in FailureDueToRuntimeException; no
    /// exception code slot exists for API request events.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersRuntimeException(
        string apiHostName,
        int dnsResolutionTime,
        int eventDuration,
        EventTrigger eventTrigger,
        ApiRequestParameters parameters)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServers(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToRuntimeException,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Same arguments as RequestServersAttempt with FailureDueToUserInterrupt.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersUserInterrupt(
        string apiHostName,
        int dnsResolutionTime,
        int eventDuration,
        EventTrigger eventTrigger,
        ApiRequestParameters parameters)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServers(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToUserInterrupt,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Same arguments as RequestServersAttempt with Success; dnsResolutionTime is always passed
    /// through ToApiRequestParams, never directly.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersSuccess(
        string apiHostName,
        int dnsResolutionTime,
        int eventDuration,
        EventTrigger eventTrigger,
        ApiRequestParameters parameters)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServers(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Success,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Uses the separate recommendations binding but the same argument list and order as the
    /// RequestServers methods.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersRecommendationsAttempt(
        string apiHostName,
        int dnsResolutionTime,
        int eventDuration,
        EventTrigger eventTrigger,
        ApiRequestParameters parameters)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServersRecommendations(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Attempt,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Recommendations request with FailureDueToRuntimeException; otherwise identical to the
    /// attempt.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersRecommendationsRuntimeException(
        string apiHostName,
        int dnsResolutionTime,
        int eventDuration,
        EventTrigger eventTrigger,
        ApiRequestParameters parameters)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServersRecommendations(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToRuntimeException,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Recommendations request with FailureDueToUserInterrupt.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersRecommendationsUserInterrupt(
        string apiHostName,
        int dnsResolutionTime,
        int eventDuration,
        EventTrigger eventTrigger,
        ApiRequestParameters parameters
    )
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServersRecommendations(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.FailureDueToUserInterrupt,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Recommendations request with Success; the four recommendation methods differ only in the
    /// status they fix.
    /// </summary>
    public BridaLiaAnalyticsResult RequestServersRecommendationsSuccess(
            string apiHostName,
            int dnsResolutionTime,
            int eventDuration,
            EventTrigger eventTrigger,
            ApiRequestParameters parameters
        )
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityApiRequestRequestServersRecommendations(
                new EventParams(
                    eventDuration,
                    BridaliaEventStatus.Success,
                    CastHelpers.CastEventTrigger(eventTrigger)
                ),
                CastHelpers.ToApiRequestParams(parameters, apiHostName, dnsResolutionTime),
                _automationDataContextProvider.GetAutomationDataContext().ToJson(),
                ""
            )
        );
    }

    /// <summary>
    /// Meshnet connect passes EventParams, then connectionDuration, then a fixed -1, then the
    /// context JSON. None of the four meshnet connect statuses accepts a code.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToMeshnetDeviceAttempt(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnectToMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.Attempt, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Identical to the meshnet connect attempt except for Success.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToMeshnetDeviceSuccess(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnectToMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.Success, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Identical to the meshnet connect attempt except for FailureDueToUserInterrupt.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToMeshnetDeviceUserInterrupt(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnectToMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.FailureDueToUserInterrupt, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Identical to the meshnet connect attempt except for FailureDueToRuntimeException.
    /// </summary>
    public BridaLiaAnalyticsResult ConnectToMeshnetDeviceRuntimeException(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersConnectToMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.FailureDueToRuntimeException, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Meshnet disconnect uses its own binding with the same argument order as meshnet connect and
    /// a fixed -1.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceAttempt(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnectFromMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.Attempt, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Meshnet disconnect with Success.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceSuccess(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnectFromMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.Success, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Meshnet disconnect with FailureDueToUserInterrupt.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceUserInterrupt(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnectFromMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.FailureDueToUserInterrupt, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Meshnet disconnect with FailureDueToRuntimeException; the four bodies differ only in the
    /// status.
    /// </summary>
    public BridaLiaAnalyticsResult DisconnectFromMeshnetDeviceRuntimeException(int connectionDuration, int eventDuration, EventTrigger eventTrigger)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersDisconnectFromMeshnetDevice(
                new EventParams(eventDuration, BridaliaEventStatus.FailureDueToRuntimeException, CastHelpers.CastEventTrigger(eventTrigger)),
                connectionDuration,
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson()
            )
        );
    }

    /// <summary>
    /// Unlike the methods above, this one takes its status from noNetContext.Status rather than
    /// fixing it, and it builds NoNetParams instead of EventParams. The exception code also comes
    /// from the context object, passed beside NoNetParams rather than inside it.
    /// </summary>
    public BridaLiaAnalyticsResult SendServiceQualityStatusNoNet(SendServiceQualityStatusNoNetContext noNetContext)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityStatusNoNet(new NoNetParams(
                noNetContext.EventDuration,
                noNetContext.NetworkSignalStrength,
                noNetContext.DetectionMethod,
                noNetContext.DetectionType,
                noNetContext.Status), noNetContext.ExceptionCode,
           _automationDataContextProvider.GetAutomationDataContext().ToJson()));
    }

    /// <summary>
    /// Always reports FailureDueToUserInterrupt, whatever the caller's situation.
    /// ConnectionOnPauseParams is built from connectionFunnel and serverInfo.ConnectionTrigger, so
    /// serverInfo is dereferenced directly and a null serverInfo throws before anything is sent.
    /// The code slot is fixed at -1.
    /// </summary>
    public BridaLiaAnalyticsResult SendServiceQualityServersPause(int eventDuration, ServerInfo serverInfo, EventTrigger trigger, OptionalBool threatProtectionLiteEnabled, int connectionDuration, string connectionFunnel)
    {
        return AnalyticsResultHelper.ParseResult(
            Bridalia.BridaliaSendServiceQualityServersPause(new EventParams(
                eventDuration,
                BridaliaEventStatus.FailureDueToUserInterrupt,
                CastHelpers.CastEventTrigger(trigger)),
                CastHelpers.ServerInfoToTargetConnectionParams(serverInfo),
                new ConnectionOnPauseParams(connectionFunnel, CastHelpers.CastConnectionTrigger(serverInfo.ConnectionTrigger)),
                -1,
                _automationDataContextProvider.GetAutomationDataContext().ToJson())
            );
    }

    /// <summary>
    /// The status is caller-supplied and converted with CastEventStatus. This is the only event
    /// that sends no automation context; debugJson defaults to null and is passed on as null.
    /// </summary>
    public BridaLiaAnalyticsResult SendServiceQualityStatusInstall(EventStatus eventStatus, string? debugJson = null)
    {
        return AnalyticsResultHelper.ParseResult(Bridalia.BridaliaSendServiceQualityStatusInstall(
                CastHelpers.CastEventStatus(eventStatus),
                debugJson));
    }
}
