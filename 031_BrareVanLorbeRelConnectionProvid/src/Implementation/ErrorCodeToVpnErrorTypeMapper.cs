/*
 * Converts network configuration error codes into CalroRio error types for reporting.
 */
using BrareVan.CalroRio.State;
using BrareVan.LorbeRel.NetworkConfiguration.Results;
using System;

namespace BrareVan.LorbeRel.Connection.Providers.CalroRio.Implementation;

public static class ErrorCodeToVpnErrorTypeMapper
{
    public static CalroRioErrorType ToVpnErrorType(this ErrorCode errorCode)
    {
        // Each of the ten listed codes yields CalroRioErrorType.None, so callers learn only that
        // an error happened, not its kind. Any ErrorCode value without an arm throws
        // ArgumentOutOfRangeException, so every code that can reach this mapper needs an arm here.
        return errorCode switch
        {
            ErrorCode.NewUserNameInvalid => CalroRioErrorType.None,
            ErrorCode.NewPasswordInvalid => CalroRioErrorType.None,
            ErrorCode.InvalidGenericUsername => CalroRioErrorType.None,
            ErrorCode.InvalidGenericPassword => CalroRioErrorType.None,
            ErrorCode.ConfigPathInvalid => CalroRioErrorType.None,
            ErrorCode.ConfigDoesNotContainsServer => CalroRioErrorType.None,
            ErrorCode.ConnectFailed => CalroRioErrorType.None,
            ErrorCode.ConfigurationOperationFailed => CalroRioErrorType.None,
            ErrorCode.WinTunDllDoesNotExist => CalroRioErrorType.None,
            ErrorCode.WinTunDllCreationFailed => CalroRioErrorType.None,
            _ => throw new ArgumentOutOfRangeException(nameof(errorCode), errorCode, null),
        };
    }
}
