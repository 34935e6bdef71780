/*
 * Extension methods that check Meshnet call results and throw MeshnetException for failures,
 * carrying the error code into the exception, plus the used URL for Result<T>. The Result,
 * Result<T> and MeshnetReturnStatusWithError overloads first consult a fixed code list: a listed
 * code sends a developer analytics event and suppresses the throw, while any other failing code
 * throws. The plain MeshnetReturnStatus overload has no such list and throws for every Error.
 */
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.Core.Interfaces;
using BrareVan.LorbeRel.Common.Results;
using BrareVan.LorbeRel.Meshnet.Contracts.Errors;
using BrareVan.LorbeRel.Meshnet.Contracts.Models;
using LorbeRel.Shared;

namespace BrareVan.LorbeRel.Meshnet.App.Validations;

internal static class MeshnetValidatedExecution
{
    /// <summary>
    /// Failures with these codes become analytics events instead of exceptions. 101108 and 101116
    /// also appear in the discarded list in MeshnetServiceInvites.
    /// </summary>
    private static readonly int[] _errorCodesForAnalytics =
    [
        101120,
        100104,
        101112,
        101111,
        101108,
        101116,
        101118,
        101101
    ];

    public static MeshnetReturnStatus ExecuteWithValidate(this MeshnetReturnStatus returnStatus,
        MeshnetExceptionType exceptionType, string exceptionMessage)
    {
        if (returnStatus == MeshnetReturnStatus.Error)
        {
            throw new MeshnetException(
                exceptionType,
                $"{exceptionMessage}. Type: {exceptionType}"
            );
        }

        return returnStatus;
    }

    public static void ExecuteWithValidate(this Result result, MeshnetExceptionType exceptionType, string exceptionMessage, IDeveloperAnalytics analytics)
    {
        if (result.Success)
        {
            return;
        }

        if (ThrowExceptionOrSendAnalytic(result.ErrorCode, result.Error, analytics))
        {
            throw new MeshnetException(
                exceptionType,
                $"{exceptionMessage}. Type: {exceptionType}. Error message: {result.Error}. Error code: {result.ErrorCode}",
                errorCode: result.ErrorCode
            );
        }
    }

    /// <summary>
    /// The in modifier passes the Result&lt;T&gt; struct by read-only reference. Returns true on
    /// success and false when a listed error code was absorbed.
    /// </summary>
    public static bool ExecuteWithValidate<T>(this in Result<T> result, MeshnetExceptionType exceptionType, string exceptionMessage, IDeveloperAnalytics analytics)
    {
        if (result.Success)
        {
            return true;
        }

        if (ThrowExceptionOrSendAnalytic(result.ErrorCode, result.Error, analytics))
        {
            throw new MeshnetException(
                exceptionType,
                $"{exceptionMessage}. Type: {exceptionType}. Error message: {result.Error}. Error code: {result.ErrorCode}",
                errorCode: result.ErrorCode,
                usedUrl: result.UsedUrl
            );
        }

        return false;
    }

    public static MeshnetReturnStatusWithError ExecuteWithValidate(
        this MeshnetReturnStatusWithError returnStatus,
        MeshnetExceptionType exceptionType, IDeveloperAnalytics analytics)
    {
        // A non-Error status is returned untouched even if it carries an error code. An Error with
        // a listed code such as 101120 sends analytics and is also returned as is.
        if (returnStatus.Status == MeshnetReturnStatus.Error &&
            ThrowExceptionOrSendAnalytic(returnStatus.ErrorCode, returnStatus.Error, analytics))
        {
            throw new MeshnetException(
                exceptionType,
                $"{returnStatus.Error}. Error code: {returnStatus.ErrorCode}",
                errorCode: returnStatus.ErrorCode
            );
        }

        return returnStatus;
    }

    private static bool ThrowExceptionOrSendAnalytic(int errorCode, string errorMessage, IDeveloperAnalytics analytics)
    {
        // Returns true to mean the caller should throw. The analytics event is sent only for codes
        // that ContainsInArray finds in the list.
        if (_errorCodesForAnalytics.ContainsInArray(errorCode))
        {
            analytics.SendDeveloperAnalyticsEvent($"Meshnet error: {errorMessage} with code: {errorCode}", LogLevel.Error);

            return false;
        }

        return true;
    }
}
