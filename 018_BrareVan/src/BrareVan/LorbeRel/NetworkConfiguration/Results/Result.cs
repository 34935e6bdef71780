/*
 * Success-or-error value used throughout network configuration, with helpers to build, relabel and
 * unwrap results. Reading Value on a failed result throws ResultException carrying its
 * ErrorMessage, and so does converting a failed Result to its value implicitly. Callers therefore
 * check IsSuccess first, or call ValidateResultOrThrow to turn a failure into an exception on
 * purpose.
 */
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.NetworkConfiguration.Utilities;

namespace BrareVan.LorbeRel.NetworkConfiguration.Results;

public struct Result<TValue>
{
    private TValue _value;
    public ErrorMessage ErrorMessage { get; internal set; }

    /// <summary>
    /// On success this calls ToString on the value itself.
    /// </summary>
    public override string ToString() => IsSuccess ? _value.ToString() : $"Error: {ErrorMessage}";

    public TValue Value
    {
        get => IsSuccess
            ? _value
            : throw new ResultException(this.ErrorMessage);
        private set => _value = value;
    }

    public bool IsSuccess { get; internal set; }

    public static Result<TValue> Ok(TValue value)
        => new() { Value = value, IsSuccess = true };

    public static Result<TValue> Error(string errorMessage, ErrorCode errorCode)
        => new() { ErrorMessage = new ErrorMessage(errorMessage, errorCode), IsSuccess = false };

    public static Result<TValue> ErrorObject(object errorMessage, ErrorCode errorCode)
            => new() { ErrorMessage = new ErrorMessage(errorMessage.ToJson(), errorCode), IsSuccess = false };

    public static Result<TValue> Error(ErrorMessage errorMessage)
        => new() { ErrorMessage = errorMessage, IsSuccess = false };

    /// <summary>
    /// Goes through Value, so converting a failed result throws.
    /// </summary>
    public static implicit operator TValue(Result<TValue> result) => result.Value;

    /// <summary>
    /// Keeps the error and changes only the value type, so a failure can be passed up from a method
    /// with another return type.
    /// </summary>
    public Result<TOtherValue> AsError<TOtherValue>() => Result<TOtherValue>.Error(this.ErrorMessage);
}

public static class ResultExtensions
{
    public static Result<T> OkResult<T>(this T value) => Result<T>.Ok(value);
    public static Result<T> AsError<T>(this (string, ErrorCode) message) => Result<T>.Error(message.Item1, message.Item2);


    public static string[] ObjectsToStrings(object[] arguments) => arguments.Select(a => a.ToString()).ToArray();

    /// <summary>
    /// Passes a successful result through and returns false. On failure it returns true, and the
    /// new error holds the method name, the stringified arguments and the original error as JSON,
    /// under the original ErrorCode.
    /// </summary>
    public static bool FailResultCall<T>(
        this Result<T> callResult,
        string methodName,
        out Result<T> invokeResult,
        params object[] arguments)
    {
        if (callResult.IsSuccess)
        {
            invokeResult = callResult;
            return false;
        }

        invokeResult = Result<T>.ErrorObject(
            new FailCallMethodError(
                methodName,
                ObjectsToStrings(arguments),
                callResult.ErrorMessage),
        callResult.ErrorMessage.ErrorCode);

        return true;
    }

    /// <summary>
    /// With context, the message becomes for example "WmiCall: not found (adapter 7)" for the
    /// prefix ("adapter", 7), because the wrapped error's ToString includes its code.
    /// </summary>
    public static T ValidateResultOrThrow<T>(this Result<T> result, params object[] contextErrorPrefix)
        => result.IsSuccess
            ? result.Value
            : contextErrorPrefix.Length > 0
                ? throw new ResultException(
                    new ErrorMessage($"{result.ErrorMessage} ({string.Join(" ", contextErrorPrefix)})",
                        result.ErrorMessage.ErrorCode))
                : throw new ResultException(result.ErrorMessage);

    public static async Task<T> ValidateResultOrThrow<T>(this Task<Result<T>> result, params object[] contextErrorPrefix)
        => ValidateResultOrThrow(await result, contextErrorPrefix);
}
