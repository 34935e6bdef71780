/*
 * After an attempt, decides whether domain rotation should move on to the next domain, and carries
 * the attempt's error type along with that decision.
 */
namespace BrareVan.LorbeRel.Infrastructure.Http.Pipeline.Resiliency;

using Models.Commands;
using Models.Request.State;
using Models.Result;
using System.Net.Http;

internal sealed record RotationEvaluation(bool TryNextDomain, ErrorType ErrorType = ErrorType.Undefined)
{
    public static RotationEvaluation Abort(HttpRequestState state) => new(false, state.ErrorType);

    public static RotationEvaluation TryNext(HttpRequestState state) => new(true, state.ErrorType);
}

internal static class RotationEvaluator
{
    public static RotationEvaluation Evaluate(HttpRequestCommand request)
    {
        var state = request.State;
        // Success, or rotation being disabled, always stops rotation before any error type is
        // looked at.
        if (state.IsSuccess || !request.DomainRotationSettings.Enabled)
        {
            return RotationEvaluation.Abort(state);
        }

        if (IsRetryable(state.ErrorType))
        {
            return RotationEvaluation.TryNext(state);
        }

        if (IsNotRetryable(state.ErrorType))
        {
            return RotationEvaluation.Abort(state);
        }

        // Error types in neither list reach here, for example NonSuccessResponse: it rotates if
        // the settings name its status code, otherwise only when the exception is an
        // HttpRequestException.
        if (request.DomainRotationSettings.ShouldRotateOnStatusCode(request.State.StatusCode))
        {
            return RotationEvaluation.TryNext(request.State);
        }

        return state.Exception is HttpRequestException
            ? RotationEvaluation.TryNext(state)
            : RotationEvaluation.Abort(state);
    }

    private static bool IsRetryable(ErrorType errorType) =>
        errorType is ErrorType.Timeout or ErrorType.UnexpectedResponseType
            or ErrorType.InvalidCertificate or ErrorType.ConnectionError;
    private static bool IsNotRetryable(ErrorType errorType) =>
        errorType is ErrorType.NoInternet or ErrorType.VpnConnectionStateChanged;
}
