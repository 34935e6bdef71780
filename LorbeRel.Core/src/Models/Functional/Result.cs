namespace LorbeRel.Core.Models.Functional;

/// <summary>
/// The outcome of a call: a value, or the error text saying why there is none.
/// </summary>
public class Result
{
    protected Result(bool success, string error)
    {
        Success = success;
        Error = error;
    }

    public bool Success { get; }

    public string Error { get; }

    public static Result<T> Ok<T>(T value) => new(value, true, string.Empty);

    public static Result<T> Fail<T>(string error) => new(default!, false, error);
}

public class Result<T> : Result
{
    internal Result(T value, bool success, string error) : base(success, error)
    {
        Value = value;
    }

    public T Value { get; }
}
