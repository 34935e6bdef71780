namespace BrareVan.LorbeRel.Common.Results;

/// <summary>
/// Represents an operation's result.
/// Success indicates whether the operation was successful.
/// Error then contains an error message, if not - the error message is empty.
/// ErrorCode indicates the error's type.
/// </summary>
public record struct Result(bool Success, string Error, int ErrorCode, string UsedUrl)
{
    /// <summary>
    /// A failure leaves Error holding the message; the success factories always set it to the empty
    /// string.
    /// </summary>
    public static Result Fail(string errorMessage, int errorCode = 0, string usedUrl = "") =>
        new(false, errorMessage, errorCode, usedUrl);

    /// <summary>
    /// Value is default on failure and must not be read unless Success is true.
    /// </summary>
    public static Result<T> Fail<T>(string errorMessage, int errorCode = 0, string usedUrl = "") =>
        new(default!, false, errorMessage, errorCode, usedUrl);

    public static Result Ok() => new(true, string.Empty, 0, string.Empty);

    public static Result<T> Ok<T>(T value) => new(value, true, string.Empty, 0, string.Empty);
}

/// <summary>
/// Represents an operation's result, whether it succeded or not.
/// </summary>
public readonly record struct Result<T>(T Value, bool Success, string Error, int ErrorCode = default, string UsedUrl = "")
{
    public static Result<T> Ok(T value) => new(value, true, string.Empty, 0, string.Empty);

    public static Result<T> Fail(string errorMessage, int errorCode = 0, string usedUrl = "") =>
        new(default!, false, errorMessage, errorCode, usedUrl);

    /// <summary>
    /// Carries the failure details into a result of another type; meant for failed results only,
    /// since Value is dropped.
    /// </summary>
    public Result<TOut> AsError<TOut>() => new(default!, false, Error, ErrorCode, UsedUrl);
}
