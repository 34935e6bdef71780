/*
 * Types for native interop: a log field struct, plus result and log level enums.
 */
using System;
using System.Runtime.InteropServices;

namespace ThreatProtectionService.Core.Models.Stick;

/// <summary>
/// Sequential layout keeps the declared field order so the struct matches a native struct giving
/// name and value each as a pointer plus a size.
/// </summary>
[StructLayout(LayoutKind.Sequential)]
public struct StickLogField
{
    public IntPtr name;
    public UIntPtr name_size;
    public IntPtr value;
    public UIntPtr value_size;
}

public enum StickResult
{
    /// <summary>
    /// Success is zero, which is also the default value; every other member names a non-success
    /// outcome.
    /// </summary>
    StickResultSuccess,
    StickResultFail,
    StickResultNotInitialized,
    StickResultBadParameters,
    StickResultClientInitializationError,
    StickResultRequestSetupError,
    StickResultCancellationError,
    StickResultInternalClientError,
    StickResultNetworkError,
    StickResultTimedOut,
    StickResultIOError,
    StickResultCancelled,
    StickResultUnknownClientError,
    StickResultHttpClientError,
    StickResultHttpBadRequest,
    StickResultHttpUnauthorized,
    StickResultHttpTooManyRequests,
    StickResultHttpServerError,
    StickResultHttpUnknown,
}

public enum StickLogLevel
{
    StickLogLevelDebug,
    StickLogLevelInformation,
    StickLogLevelWarning,
    StickLogLevelError,
}
